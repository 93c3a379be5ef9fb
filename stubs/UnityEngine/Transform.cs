// Stand-in for Unity's Transform and RectTransform: a parent/child tree with local position, scale
// and rotation; world position is the parent's world position plus the local position.
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Unlike Unity, a parent's rotation and scale never affect a child's world position. A root
    /// object's sibling index is always 0 here, rather than its place among the scene's roots.
    /// </summary>
    public class Transform : Component
    {
        internal readonly List<Transform> children = new List<Transform>();
        private Transform _parent;

        public Vector3 localPosition { get; set; }
        public Vector3 localScale { get; set; } = Vector3.one;
        public Quaternion rotation { get; set; } = Quaternion.identity;

        public Vector3 position
        {
            get => _parent is null ? localPosition : _parent.position + localPosition;
            set => localPosition = _parent is null ? value : value - _parent.position;
        }

        public Transform parent
        {
            get => _parent;
            set => SetParent(value, true);
        }

        public int childCount => children.Count;

        public void SetParent(Transform p, bool worldPositionStays)
        {
            var world = position;
            bool wasActive = gameObject.activeInHierarchy;
            _parent?.children.Remove(this);
            _parent = p;
            p?.children.Add(this);
            if (worldPositionStays) position = world;
            Engine.HierarchyChanged(gameObject, wasActive);
        }

        public Transform GetChild(int index) => children[index];
        public int GetSiblingIndex() => _parent is null ? 0 : _parent.children.IndexOf(this);

        public void SetAsFirstSibling()
        {
            if (_parent is null) return;
            _parent.children.Remove(this);
            _parent.children.Insert(0, this);
        }

        public void SetAsLastSibling()
        {
            if (_parent is null) return;
            _parent.children.Remove(this);
            _parent.children.Add(this);
        }

        /// <summary>Finds a descendant by a slash-separated path of names, inactive ones included.</summary>
        public Transform Find(string path)
        {
            Transform current = this;
            foreach (var part in path.Split('/'))
            {
                current = current.children.Find(c => c.gameObject.name == part);
                if (current is null) return null;
            }
            return current;
        }
    }

    public class RectTransform : Transform { }
}
