// Stand-in only, no Unity name: the scene, the lifecycle messages, Instantiate's serialized copy,
// deferred Destroy, coroutines and the frame loop of the Unity player, in plain C#.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// A plain C# scene: objects and components register in static lists, LoadScene builds a scene
    /// with messages held back by the building flag and then wakes it, and each Step sends Start,
    /// FixedUpdate and Update by reflection before resuming coroutines and ending the frame. Send
    /// looks up each message method once per type and name and caches the result, including a null
    /// one. Instantiate clones the tree and copies serialized fields, with references inside the
    /// copy remapped to the copy. It sends Awake and OnEnable only after the root is placed.
    /// Destroy only queues objects, and EndFrame destroys them, repeating while destroy messages
    /// queue more.
    /// </summary>
    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal IEnumerator routine;
        internal MonoBehaviour owner;
        internal bool done;
        internal int resumeFrame;
        internal double resumeTime = double.MinValue;
        internal Coroutine waitFor;
    }

    public static partial class Engine
    {
        /// <summary>Game time of one frame of the player.</summary>
        public const float FrameTime = 0.05f;

        static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<Component> sceneComponents = new List<Component>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<Object> pendingDestroy = new List<Object>();
        static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();
        static bool building;
        internal static bool creatingAsset;
        internal static double time;
        internal static int frameCount;

        /// <summary>Where the player's output and the speaker go.</summary>
        public static TextWriter Output { get; set; } = Console.Out;

        /// <summary>Exceptions that reached the engine from the game's code (Unity logs them and goes on).</summary>
        public static readonly List<Exception> Exceptions = new List<Exception>();

        internal static IEnumerable<GameObject> SceneObjects() => objects.ToList();
        internal static IEnumerable<Component> SceneComponents() => sceneComponents.ToList();

        internal static void Register(GameObject go)
        {
            if (creatingAsset) go.isAsset = true;
            else objects.Add(go);
        }

        /// <summary>
        /// Loads a scene: objects made while <paramref name="build"/> runs are the scene file and get no
        /// message until it returns; then Awake/OnEnable, then OnApplicationPause(false) and
        /// OnApplicationFocus(true), for every active component in creation order.
        /// </summary>
        public static void LoadScene(Action build)
        {
            building = true;
            try { build(); }
            finally { building = false; }
            foreach (var c in SceneComponents())
                if (!c.destroyed && c.gameObject.activeInHierarchy) Wake(c);
            foreach (var b in SceneComponents().OfType<MonoBehaviour>().Where(b => !b.destroyed && b.isActiveAndEnabled).ToList())
            {
                Send(b, "OnApplicationPause", false);
                Send(b, "OnApplicationFocus", true);
            }
            EndFrame();
        }

        /// <summary>Destroys the scene and clears the static state of the stand-in.</summary>
        public static void Reset()
        {
            foreach (var go in objects) go.destroyed = true;
            foreach (var c in sceneComponents) c.destroyed = true;
            objects.Clear();
            sceneComponents.Clear();
            coroutines.Clear();
            pendingDestroy.Clear();
            Exceptions.Clear();
            time = 0;
            frameCount = 0;
            Time.deltaTime = 0;
            Time.timeScale = 1;
            Input.Clear();
            PlayerPrefs.Clear();
            Resources.Clear();
            EventSystems.EventSystem.current = null;
            Debug.unityLogger.filterLogType = LogType.Log;
            Output = Console.Out;
        }

        /// <summary>Runs one frame: Start, FixedUpdate, Update, coroutines, then deferred destroys.</summary>
        public static void Step(float dt = FrameTime, Action beforeUpdate = null)
        {
            frameCount++;
            Time.deltaTime = dt * Time.timeScale;
            time += Time.deltaTime;
            foreach (var b in Live())
                if (!b.started) { b.started = true; Send(b, "Start"); }
            beforeUpdate?.Invoke();
            // FixedUpdate runs exactly once per Step with the frame's deltaTime, while Unity runs
            // it zero or more times per frame on its own fixed timestep.
            foreach (var b in Live()) if (b.started) Send(b, "FixedUpdate");
            foreach (var b in Live()) if (b.started) Send(b, "Update");
            foreach (var co in coroutines.ToList())
            {
                if (co.done || co.owner.destroyed || !co.owner.gameObject.activeInHierarchy) continue;
                bool ready = co.waitFor != null ? co.waitFor.done
                    : frameCount >= co.resumeFrame && time >= co.resumeTime - 1e-6;
                if (ready) Advance(co);
            }
            EndFrame();
        }

        static List<MonoBehaviour> Live() =>
            sceneComponents.OfType<MonoBehaviour>().Where(b => !b.destroyed && b.isActiveAndEnabled).ToList();

        /// <summary>Ends the frame: deferred destroys are carried out.</summary>
        public static void EndFrame()
        {
            while (pendingDestroy.Count > 0)
            {
                var batch = pendingDestroy.ToList();
                pendingDestroy.Clear();
                foreach (var obj in batch) DestroyNow(obj);
            }
        }

        // ---- messages -------------------------------------------------------------------------

        internal static void Send(Component c, string message, params object[] args)
        {
            if (c is not MonoBehaviour) return;
            var type = c.GetType();
            if (!messages.TryGetValue((type, message), out var method))
            {
                for (var t = type; t != null && t != typeof(MonoBehaviour) && method == null; t = t.BaseType)
                    method = t.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly,
                        null, args.Select(a => a.GetType()).ToArray(), null);
                messages[(type, message)] = method;
            }
            if (method == null) return;
            try { method.Invoke(c, args); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
        }

        /// <summary>Sends a message with arguments to every active behaviour of the scene.</summary>
        public static void Broadcast(string message, params object[] args)
        {
            foreach (var b in Live()) Send(b, message, args);
        }

        static void Wake(Component c)
        {
            if (!c.awoken) { c.awoken = true; Send(c, "Awake"); }
            if (c is Behaviour b && b.m_Enabled && !c.enableSent && !c.destroyed && c.gameObject.activeInHierarchy)
            {
                c.enableSent = true;
                Send(c, "OnEnable");
            }
        }

        static void Activate(GameObject go)
        {
            foreach (var c in go.components.ToList())
                if (!c.destroyed && go.activeInHierarchy) Wake(c);
            foreach (var child in go.transform.children.ToList())
                if (child.gameObject.active && go.activeInHierarchy) Activate(child.gameObject);
        }

        static void Deactivate(GameObject go)
        {
            foreach (var c in go.components.ToList())
            {
                if (c is MonoBehaviour mb) StopAllCoroutines(mb);
                if (c.enableSent) { c.enableSent = false; Send(c, "OnDisable"); }
            }
            foreach (var child in go.transform.children.ToList())
                if (child.gameObject.active) Deactivate(child.gameObject);
        }

        static bool Messaging(GameObject go) => !go.isAsset && !building && !go.destroyed;

        internal static void SetActive(GameObject go, bool value)
        {
            if (go.active == value) return;
            bool was = go.activeInHierarchy;
            go.active = value;
            if (!Messaging(go)) return;
            if (value && go.activeInHierarchy) Activate(go);
            else if (!value && was) Deactivate(go);
        }

        internal static void HierarchyChanged(GameObject go, bool wasActive)
        {
            if (!Messaging(go)) return;
            if (!wasActive && go.activeInHierarchy) Activate(go);
            else if (wasActive && !go.activeInHierarchy) Deactivate(go);
        }

        internal static void EnabledChanged(Behaviour b)
        {
            if (b.gameObject is null || !Messaging(b.gameObject) || !b.gameObject.activeInHierarchy || !b.awoken) return;
            if (b.m_Enabled && !b.enableSent) { b.enableSent = true; Send(b, "OnEnable"); }
            else if (!b.m_Enabled && b.enableSent) { b.enableSent = false; Send(b, "OnDisable"); }
        }

        internal static Component AddComponent(GameObject go, Type type)
        {
            var c = NewComponent(go, type);
            if (Messaging(go) && go.activeInHierarchy) Wake(c);
            return c;
        }

        static Component NewComponent(GameObject go, Type type)
        {
            var c = (Component)Activator.CreateInstance(type, true);
            c.gameObject = go;
            go.components.Add(c);
            if (!go.isAsset) sceneComponents.Add(c);
            return c;
        }

        // ---- Instantiate ----------------------------------------------------------------------

        internal static Object Instantiate(Object original, Transform parent, bool worldPositionStays, (Vector3, Quaternion)? place)
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            var sourceRoot = original is GameObject g ? g : ((Component)original).gameObject;
            var map = new Dictionary<object, object>();
            var pairs = new List<(Component, Component)>();
            bool wasBuilding = building;
            building = true; // no message until the whole copy is made and placed
            GameObject root;
            try
            {
                root = CloneTree(sourceRoot, map, pairs);
                foreach (var (src, dst) in pairs) CopyFields(src, dst, src.GetType(), map, typeof(Component));
                if (place is { } p) root.transform.rotation = p.Item2;
                if (parent != null) root.transform.SetParent(parent, worldPositionStays && place == null);
                if (place is { } q) root.transform.position = q.Item1;
            }
            finally { building = wasBuilding; }
            if (Messaging(root) && root.activeInHierarchy) Activate(root);
            return (Object)map[original];
        }

        static GameObject CloneTree(GameObject src, Dictionary<object, object> map, List<(Component, Component)> pairs)
        {
            // Every copy keeps its source's name, the root included, while Unity's Instantiate
            // appends (Clone) to the root's name.
            var go = new GameObject(src.name) { active = src.active, layer = src.layer, tag = src.tag };
            go.transform.localPosition = src.transform.localPosition;
            go.transform.localScale = src.transform.localScale;
            go.transform.rotation = src.transform.rotation;
            map[src] = go;
            map[src.transform] = go.transform;
            foreach (var c in src.components.Where(c => c is not Transform))
            {
                var copy = NewComponent(go, c.GetType());
                map[c] = copy;
                pairs.Add((c, copy));
            }
            foreach (var child in src.transform.children.ToList())
                CloneTree(child.gameObject, map, pairs).transform.SetParent(go.transform, false);
            return go;
        }

        /// <summary>
        /// Copies what Unity serializes: public and [SerializeField] fields, not [NonSerialized],
        /// static, const or readonly ones, nor delegates or dictionaries; references inside the copied
        /// hierarchy point at the copy.
        /// </summary>
        static void CopyFields(object src, object dst, Type type, Dictionary<object, object> map, Type stop)
        {
            for (var t = type; t != null && t != stop && t != typeof(object); t = t.BaseType)
            {
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly || f.IsNotSerialized || !(f.IsPublic || f.IsDefined(typeof(SerializeField)))) continue;
                    if (typeof(Delegate).IsAssignableFrom(f.FieldType) || IsDictionary(f.FieldType)) continue;
                    f.SetValue(dst, CopyValue(f.GetValue(src), map));
                }
            }
            if (src is Behaviour sb && dst is Behaviour db) db.m_Enabled = sb.m_Enabled;
        }

        static bool IsDictionary(Type t) => t.IsGenericType && t.GetGenericTypeDefinition() == typeof(Dictionary<,>);

        static object CopyValue(object value, Dictionary<object, object> map)
        {
            switch (value)
            {
                case null: return null;
                case Object o: return map.TryGetValue(o, out var m) ? m : o;
                case string: return value;
                case Array a:
                {
                    var copy = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                    for (int i = 0; i < a.Length; i++) copy.SetValue(CopyValue(a.GetValue(i), map), i);
                    return copy;
                }
                case IList list when value.GetType().IsGenericType && value.GetType().GetGenericTypeDefinition() == typeof(List<>):
                {
                    var copy = (IList)Activator.CreateInstance(value.GetType());
                    foreach (var item in list) copy.Add(CopyValue(item, map));
                    return copy;
                }
            }
            var type = value.GetType();
            // A reference to a class that is not [Serializable], or has no parameterless
            // constructor, is shared with the copy here, while Unity does not serialize such a
            // field and leaves the clone's own initial value.
            if (type.IsValueType || !type.IsSerializable || type.GetConstructor(Type.EmptyTypes) == null) return value;
            var clone = Activator.CreateInstance(type);
            CopyFields(value, clone, type, map, typeof(object));
            return clone;
        }

        // ---- Destroy --------------------------------------------------------------------------

        internal static void Destroy(Object obj)
        {
            if (obj == null || pendingDestroy.Contains(obj)) return;
            if (obj is GameObject g && g.isAsset || obj is Component c && c.gameObject.isAsset)
                throw new InvalidOperationException("Destroying assets is not permitted.");
            pendingDestroy.Add(obj);
        }

        static void DestroyNow(Object obj)
        {
            if (obj.destroyed) return;
            if (obj is GameObject go)
            {
                if (go.activeInHierarchy) Deactivate(go);
                var all = go.GetComponentsInChildren<Component>(true);
                foreach (var c in all) if (c.awoken) Send(c, "OnDestroy");
                go.transform.parent?.children.Remove(go.transform);
                foreach (var t in go.GetComponentsInChildren<Transform>(true)) t.gameObject.destroyed = true;
                foreach (var c in all)
                {
                    c.destroyed = true;
                    sceneComponents.Remove(c);
                }
                objects.RemoveAll(o => o.destroyed);
                coroutines.RemoveAll(co => co.owner.destroyed);
            }
            else if (obj is Component comp)
            {
                if (comp is MonoBehaviour mb) StopAllCoroutines(mb);
                if (comp.enableSent) { comp.enableSent = false; Send(comp, "OnDisable"); }
                if (comp.awoken) Send(comp, "OnDestroy");
                comp.gameObject.components.Remove(comp);
                sceneComponents.Remove(comp);
                comp.destroyed = true;
            }
            else obj.destroyed = true;
        }

        // ---- coroutines -----------------------------------------------------------------------

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine == null) throw new NullReferenceException("routine is null");
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError($"Coroutine couldn't be started because the the game object '{owner.name}' is inactive!");
                return null;
            }
            var co = new Coroutine { routine = routine, owner = owner };
            coroutines.Add(co);
            Advance(co);
            return co;
        }

        static void Advance(Coroutine co)
        {
            co.waitFor = null;
            bool more;
            try { more = co.routine.MoveNext(); }
            catch (Exception e) { Debug.LogException(e); more = false; }
            if (!more || co.done)
            {
                co.done = true;
                coroutines.Remove(co);
                return;
            }
            co.resumeFrame = frameCount + 1;
            co.resumeTime = double.MinValue;
            switch (co.routine.Current)
            {
                case WaitForSeconds w:
                    co.resumeFrame = frameCount;
                    co.resumeTime = time + w.seconds;
                    break;
                case Coroutine other:
                    co.waitFor = other;
                    break;
                case IEnumerator nested:
                    co.waitFor = StartCoroutine(co.owner, nested);
                    break;
            }
        }

        internal static void StopCoroutine(Coroutine co)
        {
            if (co == null) return;
            co.done = true;
            coroutines.Remove(co);
        }

        internal static void StopAllCoroutines(MonoBehaviour owner)
        {
            foreach (var co in coroutines.Where(c => c.owner == owner).ToList()) StopCoroutine(co);
        }
    }
}
