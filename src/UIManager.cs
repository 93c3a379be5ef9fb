/*
 * Owns every View on the main canvas. OnInit indexes loaded View prefabs by their exact type, and
 * views are then created from those prefabs on demand. Shown views are tracked in _views, and
 * HideView moves them to _cache so they can be reused instead of instantiated again. Sorting goes
 * by layer first, then by a canvas sorting order that ReorderViews rewrites to each view's index
 * in the sorted list. Typed lookups match exact types, so a subclass never answers for its base
 * view type.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using System.Threading.Tasks;
namespace MilkTea
{
    public class UIManager : Manager<UIManager>
    {
        private const string AtlasPath = "Assets/Sprites/ui.spriteatlas";
        public Canvas canvas { get; private set; }
        /// <summary>
        /// Keyed by the component's runtime type; a later prefab of the same type replaces an
        /// earlier one.
        /// </summary>
        private Dictionary<Type, View> _prefabs = new Dictionary<Type, View>();
        private List<View> _views = new List< View>();
        private List<View> _cache = new List<View>();


        public List<View> views => _views;

        protected override async Task OnInit()
        {
            canvas = GameObject.Find("Canvas").GetComponent<Canvas>();

            foreach (GameObject gameObject in Assets.LoadAssets<GameObject>("View"))
            {
                var view= gameObject.GetComponent<View>();
                if (view != null)
                {
                    _prefabs[view.GetType()] = view;
                }
            }
        }

        /// <summary>
        /// Makes sure a hidden instance of T sits in the cache, creating one if none is cached,
        /// without showing it.
        /// </summary>
        public T Preload<T>() where T : View
        {
            View view = _cache.Find(IsTypeOf<T>);
            if (view != null)
            {
                return (T)view;
            }

            view = CreateView<T>();
            CacheView(view);
            return (T)view;
        }
        bool IsTypeOf<T>(View view) where T : View
        {
            return view.GetType() == typeof(T);
        }


        public T ShowNewView<T>() where T : View
        {
            T view = GetViewFromCache<T>() ?? CreateView<T>();
            ShowView(view);
            return view;
        }
        /// <summary>
        /// Reuses a visible view first; the predicate only filters visible views, and when nothing
        /// matches, a cached or new view is shown without applying it.
        /// </summary>
        public T ShowView<T>(Predicate<T> match = null) where T : View
        {
            T view = (match != null) ? FindView(match) : FindView<T>();
            if (view != null)
            {
                ShowView(view);
                return view;
            }
            return ShowNewView<T>();
        }
        private void ReorderViews()
        {
            // After sorting, indices become the new orders, so a view given 29999 by ShowView
            // lands on top of its layer; orders 0 and 1 in one layer plus the new view become 0, 1
            // and 2.
            _views.Sort(ViewOrderComparer.comparer);
            for (int i = 0; i < _views.Count; i++)
            {
                ((IView)_views[i]).viewOrder = i;
            }
        }

        public void ShowView(View view)
        {
            if (view == null)
            {
                throw new ArgumentNullException(nameof(view));
            }
            // Showing an already visible view only raises it to the top of its layer.
            if (((IView)view).isVisible)
            {
                ((IView)view).viewOrder = 29999;
                ReorderViews();
                return;
            }
            _views.Add(view);
            ((IView)view).viewOrder = 29999;
            ReorderViews();
            ((IView)view).isVisible = true;
            view.name = view.GetType().Name;
            ((IView)view).Show();
        }

        public void HideView(View view)
        {
            if (view == null)
            {
                throw new ArgumentNullException(nameof(view));
            }

            if (!((IView)view).isVisible)
            {
                return;
            }
            int index = _views.IndexOf(view);
            if (index < 0)
            {
                throw new Exception(string.Format("View does not exist in list. View: {0}", view));
            }
            // 把元素后移就不用整体移位了
            _views[index] = _views[_views.Count - 1];
            // Swap-removal changes list order, which does no harm because ReorderViews sorts
            // before any order is assigned again.
            _views.RemoveAt(_views.Count - 1);
            
            // The hidden view goes to the cache, where ShowNewView and Preload can pick it up
            // again.
            CacheView(view);
            ((IView)view).isVisible = false;
            view.name = view.GetType().Name+"(CACHE)";
            ((IView)view).Hide();
        }
        private void CacheView(View view)
        {
            _cache.Add(view);
        }

        public void HideViews(Layer layer)
        {
            // FindAll copies the matches first, so HideView can change _views during the ForEach.
            _views.FindAll(i => i.layer == layer)
                .ForEach(i => HideView(i));
        }
        public void HideViews<T>() where T : View
        {
            _views.FindAll(IsTypeOf<T>)
                .ForEach(i => HideView(i));
        }

        public T FindView<T>() where T : View
        {
            return (T)_views.Find(IsTypeOf<T>);
        }
        public T FindView<T>(Predicate<T> match) where T : View
        {
            return (T)_views.Find(i => i.GetType() == typeof(T) && match((T)i));
        }
        public View FindView(Predicate<View> match)
        {
            return _views.Find(match);
        }

        public IEnumerable<T> FindViews<T>() where T : View
        {
            return _views.OfType<T>().Where(IsTypeOf<T>);
        }
        public IEnumerable<View> FindViews(Predicate<View> match)
        {
            return _views.FindAll(match);
        }

        private T GetViewFromCache<T>() where T : View
        {
            int index = _cache.FindIndex(IsTypeOf<T>);
            if (index < 0)
            {
                return null;
            }
            View result = _cache[index];
            // 把元素后移就不用整体移位了
            _cache[index] = _cache[_cache.Count - 1];
            _cache.RemoveAt(_cache.Count - 1);
            return (T)result;
        }
        /// <summary>
        /// Instantiates under the canvas without keeping world position, runs Initialize and starts
        /// hidden; a type with no prefab throws.
        /// </summary>
        private T CreateView<T>() where T : View
        {
            Type viewType = typeof(T);
            if (_prefabs.TryGetValue(viewType, out View viewPrefab))
            {
                View view = UnityEngine.Object.Instantiate(viewPrefab);
                view.transform.SetParent(canvas.transform, false);
                view.transform.localScale = Vector3.one;

                view.Initialize();
                ((IView)view).isVisible = false;
                return view as T;
            }

            throw new Exception($"View not found. View type: {viewType}");
        }

        class ViewOrderComparer : IComparer<View>
        {
            public static readonly ViewOrderComparer comparer = new ViewOrderComparer();
            /// <summary>
            /// Layer difference decides first, so a view in a higher layer sorts above every view
            /// in a lower one whatever their orders.
            /// </summary>
            public int Compare(View x, View y)
            {
                if (x.layer == y.layer)
                {
                    return ((IView)x).viewOrder - ((IView)y).viewOrder;
                }
                return x.layer - y.layer;
            }
        }
    }

}
