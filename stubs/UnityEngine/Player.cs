// Stand-in only, no Unity name: the player, standing in for the device's screen and touch. It reads
// typed commands (one a line; frames are 0.05 s of game time) and prints what is drawn.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UnityEngine
{
    public static partial class Engine
    {
        /// <summary>Reads commands until `quit` or the end of input (which counts as `quit`).</summary>
        public static void Run(TextReader input, TextWriter output)
        {
            Output = output;
            string line;
            while ((line = input.ReadLine()) != null && Execute(line)) { }
            Broadcast("OnApplicationQuit");
            EndFrame();
        }

        /// <summary>Carries out one command line; false for `quit`. The frame ends after it.</summary>
        public static bool Execute(string line)
        {
            var args = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (args.Length == 0 || args[0].StartsWith("#")) return true;
            if (args[0] == "quit") return false;
            try { Command(args[0], string.Join(" ", args.Skip(1)), args); }
            catch (Exception e) { Output.WriteLine($"error: {e.Message}"); }
            EndFrame();
            return true;
        }

        static void Command(string verb, string rest, string[] args)
        {
            switch (verb)
            {
                case "wait":
                    Wait(Number(args, 1));
                    break;
                case "click":
                    Click(FindUI(rest));
                    break;
                case "press":
                    PointerOn(FindUI(rest), (h, e) => (h as IPointerDownHandler)?.OnPointerDown(e), true);
                    break;
                case "release":
                    PointerOn(FindUI(rest), (h, e) => (h as IPointerUpHandler)?.OnPointerUp(e));
                    break;
                case "tap":
                    Tap(GameObject.Find(rest) ?? throw new ArgumentException($"no active object named {rest}"));
                    break;
                case "drag":
                    Drag(Number(args, 1), Number(args, 2));
                    break;
                case "key":
                    var key = Enum.Parse<KeyCode>(args[1]);
                    Input.SetKey(key, true);
                    try { Wait(Number(args, 2)); }
                    finally { Input.SetKey(key, false); }
                    break;
                case "pause":
                    Broadcast("OnApplicationPause", true);
                    break;
                case "resume":
                    Broadcast("OnApplicationPause", false);
                    break;
                case "screen":
                    Screen(Output);
                    break;
                default:
                    throw new ArgumentException($"unknown command {verb}");
            }
        }

        static float Number(string[] args, int i) => float.Parse(args[i], CultureInfo.InvariantCulture);

        /// <summary>Runs frames for <paramref name="seconds"/> of game time.</summary>
        public static void Wait(float seconds)
        {
            for (int n = (int)Math.Round(seconds / FrameTime); n > 0; n--) Step();
        }

        /// <summary>An object under the Canvas by `ViewName/child/...`, the visible view first.</summary>
        public static GameObject FindUI(string path)
        {
            var parts = path.Split('/', 2);
            var canvas = GameObject.Find("Canvas")?.transform;
            var roots = canvas == null ? new List<Transform>()
                : canvas.children.Where(t => t.gameObject.name == parts[0] && t.gameObject.activeInHierarchy)
                    .OrderByDescending(t => t.GetComponent<Canvas>() is { enabled: true }).ToList();
            if (roots.Count == 0 && GameObject.Find(parts[0]) is { } scene) roots.Add(scene.transform);
            foreach (var root in roots)
            {
                var found = parts.Length == 1 ? root : Descendant(root, parts[1]);
                if (found != null) return found.gameObject;
            }
            throw new ArgumentException($"no object at {path}");
        }

        /// <summary>Like Transform.Find; a segment `Name[n]` is the n-th (from 0) child of that name.</summary>
        static Transform Descendant(Transform root, string path)
        {
            foreach (var part in path.Split('/'))
            {
                int open = part.LastIndexOf('[');
                string name = open > 0 && part.EndsWith("]") ? part.Substring(0, open) : part;
                int index = name == part ? 0 : int.Parse(part.Substring(open + 1, part.Length - open - 2));
                root = root?.children.Where(c => c.gameObject.name == name).ElementAtOrDefault(index);
            }
            return root;
        }

        /// <summary>
        /// Runs one frame with the pointer over <paramref name="target"/> (a UI touch ending there, and the
        /// mouse pressed there, as Unity simulates it from touches); after a press the mouse stays held.
        /// </summary>
        static void UIFrame(GameObject target, Action action, bool held = false)
        {
            if (!target.activeInHierarchy) throw new InvalidOperationException($"{target.name} is not active");
            EventSystem.pointerOver = target;
            if (EventSystem.current != null) EventSystem.current.currentSelectedGameObject = target;
            var screen = Camera.main?.WorldToScreenPoint(target.transform.position) ?? Vector3.zero;
            Input.SetTouch(new Touch { phase = TouchPhase.Ended, position = screen, deltaTime = FrameTime });
            Input.mousePosition = screen;
            Input.SetMouse(true, !Input.GetMouseButton(0));
            try { Step(FrameTime, action); }
            finally
            {
                EventSystem.pointerOver = null;
                Input.SetTouch(null);
                Input.SetMouse(held, false);
            }
        }

        static void Click(GameObject target) => UIFrame(target, () =>
        {
            if (target.GetComponent<Button>() is { } button)
            {
                if (button.interactable && button.isActiveAndEnabled) Handle(button.onClick.Invoke);
            }
            else if (target.GetComponent<Toggle>() is { } toggle)
            {
                if (toggle.interactable && toggle.isActiveAndEnabled && !(toggle.isOn && toggle.group != null)) Handle(() => toggle.isOn = !toggle.isOn);
            }
            else throw new InvalidOperationException($"{target.name} has no Button or Toggle");
        });

        static void PointerOn(GameObject target, Action<object, PointerEventData> call, bool held = false) => UIFrame(target, () =>
        {
            var data = new PointerEventData(EventSystem.current) { position = Input.GetTouch(0).position };
            foreach (var handler in target.GetComponents<IEventSystemHandler>()) Handle(() => call(handler, data));
        }, held);

        /// <summary>Runs a UI handler as Unity's event system does: an exception is logged and the frame goes on.</summary>
        static void Handle(Action handler)
        {
            try { handler(); }
            catch (Exception e) { Debug.LogException(e); }
        }

        /// <summary>A one-frame world touch ending at the object's screen point, and OnMouseUpAsButton on its collider.</summary>
        static void Tap(GameObject target)
        {
            var collider = target.GetComponentInChildren<BoxCollider2D>();
            Vector2 world = collider != null ? collider.bounds.center : target.transform.position;
            var screen = Camera.main.WorldToScreenPoint(world);
            Input.SetTouch(new Touch { phase = TouchPhase.Ended, position = screen, deltaTime = FrameTime });
            try
            {
                Step(FrameTime, () =>
                {
                    foreach (var b in Live())
                        if (b.GetComponentsInChildren<BoxCollider2D>().Any(c => c.OverlapPoint(world))) Send(b, "OnMouseUpAsButton");
                });
            }
            finally { Input.SetTouch(null); }
        }

        /// <summary>The mouse held down on the world and moved by dx, dy screen pixels over 10 frames.</summary>
        static void Drag(float dx, float dy)
        {
            var start = new Vector3(Camera.Width / 2, Camera.Height / 2, 0);
            Input.mousePosition = start;
            Input.SetMouse(true, true);
            Step();
            Input.SetMouse(true, false);
            for (int i = 1; i <= 10; i++)
            {
                Input.mousePosition = start + new Vector3(dx * i / 10, dy * i / 10, 0);
                Step();
            }
            Input.SetMouse(false, false);
            Step();
        }

        /// <summary>
        /// Prints what is drawn: where the main camera looks, the progress bars' values, then each Canvas
        /// child whose own Canvas is enabled (or that has none and is active), by sorting order, then a
        /// line per active descendant with a text, toggle, slider, button or image (a button's or image's
        /// sprite by name when it has one).
        /// </summary>
        public static void Screen(TextWriter output)
        {
            if (Camera.main is { } camera)
                output.WriteLine(FormattableString.Invariant($"camera: {camera.transform.position.x:0.##}, {camera.transform.position.y:0.##}"));
            foreach (var bar in Object.FindObjectsOfType<ProgressBar>())
                output.WriteLine(FormattableString.Invariant($"{bar.gameObject.name}/ProgressBar: {bar.BarValue:0.##}"));
            foreach (var bar in Object.FindObjectsOfType<ProgressBarCircle>())
                output.WriteLine(FormattableString.Invariant($"{bar.gameObject.name}/ProgressBarCircle: {bar.BarValue:0.##}"));
            var canvas = GameObject.Find("Canvas");
            if (canvas == null) return;
            var drawn = canvas.transform.children
                .Where(t => t.gameObject.activeInHierarchy && t.GetComponent<Canvas>() is not { enabled: false })
                .OrderBy(t => t.GetComponent<Canvas>()?.sortingOrder ?? 0);
            foreach (var view in drawn)
            {
                output.WriteLine($"[{view.gameObject.name}]");
                foreach (var t in view.GetComponentsInChildren<Transform>().Skip(1))
                {
                    var line = Describe(t.gameObject);
                    if (line != null) output.WriteLine($"  {PathOf(t, view)}: {line}");
                }
            }
        }

        static string Describe(GameObject go)
        {
            if (go.GetComponent<Text>() is { } text) return text.text.Replace("\r", "").Replace("\n", " / ");
            if (go.GetComponent<Toggle>() is { } toggle) return toggle.isOn ? "on" : "off";
            if (go.GetComponent<Slider>() is { } slider)
                return $"{slider.value.ToString("0.##", CultureInfo.InvariantCulture)}/{slider.maxValue.ToString("0.##", CultureInfo.InvariantCulture)}";
            var image = go.GetComponent<Image>();
            var sprite = image is { sprite: { } s } ? " " + s.name : "";
            if (go.GetComponent<Button>() is { } button) return (button.interactable ? "button" : "button (disabled)") + sprite;
            if (image is { enabled: true }) return "image" + sprite;
            return null;
        }

        static string PathOf(Transform t, Transform root)
        {
            var names = new List<string>();
            for (; t != root && t != null; t = t.parent) names.Insert(0, t.gameObject.name);
            return string.Join("/", names);
        }
    }
}
