// Stand-in for Unity's UnityEngine.Pool: ObjectPool<T> and CollectionPool as Unity documents them.
using System;
using System.Collections.Generic;

namespace UnityEngine.Pool
{
    public class ObjectPool<T> where T : class
    {
        readonly Stack<T> _inactive = new Stack<T>();
        readonly Func<T> _create;
        readonly Action<T> _onGet, _onRelease, _onDestroy;
        readonly int _maxSize;

        public ObjectPool(Func<T> createFunc, Action<T> actionOnGet = null, Action<T> actionOnRelease = null,
            Action<T> actionOnDestroy = null, bool collectionCheck = true, int defaultCapacity = 10, int maxSize = 10000)
        {
            _create = createFunc ?? throw new ArgumentNullException(nameof(createFunc));
            _onGet = actionOnGet;
            _onRelease = actionOnRelease;
            _onDestroy = actionOnDestroy;
            // maxSize is not checked: Unity throws ArgumentException when it is 0 or less, while
            // here such a pool keeps nothing and Release destroys every element.
            _maxSize = maxSize;
        }

        public int CountAll { get; private set; }
        public int CountInactive => _inactive.Count;
        public int CountActive => CountAll - CountInactive;

        public T Get()
        {
            T item;
            if (_inactive.Count == 0)
            {
                item = _create();
                CountAll++;
            }
            else item = _inactive.Pop();
            _onGet?.Invoke(item);
            return item;
        }

        public void Release(T element)
        {
            // This check runs even when collectionCheck is false, unlike Unity, which skips it
            // then.
            if (_inactive.Contains(element))
                throw new InvalidOperationException("Trying to release an object that has already been released to the pool.");
            _onRelease?.Invoke(element);
            if (_inactive.Count < _maxSize) _inactive.Push(element);
            else
            {
                CountAll--;
                _onDestroy?.Invoke(element);
            }
        }
    }

    public struct PooledObject<T> : IDisposable where T : class
    {
        readonly T _value;
        readonly Action<T> _release;
        internal PooledObject(T value, Action<T> release) { _value = value; _release = release; }
        public void Dispose() => _release(_value);
    }

    public static class CollectionPool<TCollection, TItem> where TCollection : class, ICollection<TItem>, new()
    {
        static readonly Stack<TCollection> pool = new Stack<TCollection>();

        public static TCollection Get() => pool.Count > 0 ? pool.Pop() : new TCollection();

        public static PooledObject<TCollection> Get(out TCollection value)
        {
            value = Get();
            return new PooledObject<TCollection>(value, Release);
        }

        public static void Release(TCollection toRelease)
        {
            toRelease.Clear();
            pool.Push(toRelease);
        }
    }
}
