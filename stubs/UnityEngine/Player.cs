// Stand-in of the Unity engine (UnityEngine): the player, the host's part of the engine. It makes the root object
// with the given MonoBehaviour, runs frames on the one clock and reads typed commands, one a line:
//   click PATH | press PATH | release PATH | type PATH TEXT | toggle PATH | frames N | wait SECONDS | dump [PATH] | quit
// (press and release: the pointer-down and the pointer-up of a click, apart, for a hold)
// PATH: object names from a scene root (the root's own name first) joined with '/'; NAME#N is the N-th of the
// siblings so named (the plain name the first).
// dump prints the active hierarchy, one object a line, indented two spaces a level (NAME#N past the first of a name):
//   name [Text "..."] [InputField "..."] [Toggle on|off] [Slider 0.5] [Button | Button (disabled)]
// then, under "GUI" (also "dump GUI"), what the behaviours' OnGUI draws (IMGUI windows, buttons, labels);
// "click GUI/WINDOW/BUTTON" presses such a button.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UnityEngine
{
    public class Player
    {
        public static Player Current { get; private set; }
        public GameObject Root { get; private set; }

        public Player(Type rootBehaviour, string persistentDataPath = null)
        {
            Engine.Reset();
            Current = this;
            Application.SetPersistentDataPath(persistentDataPath);
            Root = new GameObject(rootBehaviour.Name);
            Root.AddComponent(rootBehaviour);
            Frames(1);
        }

        public void Frames(int n) { for (int i = 0; i < n; i++) Engine.Frame(); }

        public void Settle()
        {
            var clock = Stopwatch.StartNew();
            while (true)
            {
                while (InFlight() && clock.ElapsedMilliseconds < 15000)
                {
                    foreach (var w in Engine.web.ToArray()) if (!w.isDone) w.Wait(15000 - (int)clock.ElapsedMilliseconds);
                    Frames(1);
                }
                Frames(5);
                if (!InFlight() || clock.ElapsedMilliseconds >= 15000) return;
            }
        }
        static bool InFlight() { Engine.web.RemoveAll(w => w.isDone); return Engine.web.Any(w => !w.isDone); }

        public string Command(string line)
        {
            string result;
            try { result = Execute(line.Trim()); }
            catch (Exception e) { result = "error: " + e.GetType().Name + ": " + e.Message; }
            Settle();
            return result;
        }

        public void Run(TextReader input, TextWriter output)
        {
            string line;
            while ((line = input.ReadLine()) != null)
            {
                var l = line.Trim();
                if (l.Length == 0) continue;
                if (l == "quit") break;
                var r = Command(l);
                if (r.Length > 0) output.WriteLine(r.TrimEnd('\n'));
                output.Flush();
                if (Application.quitRequested) break;
            }
            Engine.Quit();
        }

        string Execute(string line)
        {
            var sp = line.IndexOf(' ');
            var cmd = sp < 0 ? line : line.Substring(0, sp);
            var arg = sp < 0 ? "" : line.Substring(sp + 1).Trim();
            switch (cmd)
            {
                case "frames": Frames(int.Parse(arg)); return "";
                case "wait":
                    var until = Time.unscaledTime + float.Parse(arg, System.Globalization.CultureInfo.InvariantCulture);
                    while (Time.unscaledTime < until - 1e-4f) Frames(1);
                    return "";
                case "dump":
                    var sb = new StringBuilder();
                    if (arg == "GUI") return ("GUI\n" + Gui(null)).TrimEnd('\n');
                    if (arg.Length > 0) { var g = Resolve(arg); if (g == null) return "error: not found: " + arg; Dump(g, 0, sb); }
                    else { var seen = new Dictionary<string, int>(); foreach (var r in Engine.SceneObjects().Where(o => o.transform.parent == null)) Dump(r, 0, sb, seen); }
                    if (arg.Length == 0) { var gui = Gui(null); if (gui.Length > 0) sb.Append("GUI\n").Append(gui); }
                    return sb.ToString().TrimEnd('\n');
                case "click": case "press": case "release": return Click(arg, cmd);
                case "toggle":
                {
                    var g = Resolve(arg);
                    if (g == null || !g.activeInHierarchy) return "error: " + (g == null ? "not found: " : "inactive: ") + arg;
                    var t = (Toggle)g.FindComponent(typeof(Toggle));
                    if (t == null) return "error: no Toggle at " + arg;
                    t.isOn = !t.isOn;
                    return "";
                }
                case "type":
                {
                    var g = null as GameObject;
                    var text = "";
                    // the path is the longest prefix of the argument that names an object
                    var parts = arg.Split(' ');
                    for (int i = parts.Length; i >= 1 && g == null; i--)
                    {
                        g = Resolve(string.Join(" ", parts.Take(i)));
                        if (g != null) text = string.Join(" ", parts.Skip(i));
                    }
                    if (g == null || !g.activeInHierarchy) return "error: " + (g == null ? "not found: " : "inactive: ") + arg;
                    var f = (InputField)g.FindComponent(typeof(InputField));
                    if (f == null) return "error: no InputField at " + arg;
                    f.text = text;
                    f.onEndEdit.Invoke(f.text);
                    return "";
                }
                default: return "error: unknown command: " + cmd;
            }
        }

        string Click(string path, string cmd)
        {
            if (path.StartsWith("GUI/")) { Gui(path.Substring(4)); return GUI.clicked ? "" : "error: nothing to click at " + path; }
            var g = Resolve(path);
            if (g == null) return "error: not found: " + path;
            if (!g.activeInHierarchy) return "error: inactive: " + path;
            var b = (Selectable)g.FindComponent(typeof(Selectable));
            if (b != null && !b.IsInteractable()) return "error: not interactable: " + path;
            if (cmd != "press") Input.clickUpFrame = Time.frameCount + 1;
            var data = new PointerEventData(EventSystem.current) { pointerPress = g, clickCount = 1 };
            bool any = cmd != "release" && Dispatch<IPointerDownHandler>(g, h => h.OnPointerDown(data));
            any |= cmd != "press" && Dispatch<IPointerUpHandler>(g, h => h.OnPointerUp(data));
            any |= cmd == "click" && Dispatch<IPointerClickHandler>(g, h => h.OnPointerClick(data));
            return any ? "" : "error: nothing to click at " + path;
        }
        // as EventSystems' ExecuteHierarchy: the nearest object up the parents that handles the event gets it
        static bool Dispatch<T>(GameObject g, Action<T> call) where T : class
        {
            for (var t = g.transform; t != null; t = t.parent)
            {
                var hs = t.gameObject.components.Where(c => c is T && !c.destroyed && (!(c is Behaviour bh) || bh.isActiveAndEnabled)).ToArray();
                if (hs.Length == 0) continue;
                foreach (var h in hs) call(h as T);
                return true;
            }
            return false;
        }

        static GameObject Resolve(string path)
        {
            path = path.Trim('/');
            var first = path.Split('/')[0];
            var rest = path.Substring(first.Length).TrimStart('/');
            GameObject inactive = null;
            IEnumerable<GameObject> roots = Engine.SceneObjects().Where(o => o.name == first).OrderBy(o => o.transform.parent == null ? 0 : 1);
            var n = Nth(ref first);
            if (n > 0) roots = Engine.SceneObjects().Where(o => o.name == first && o.transform.parent == null).Skip(n - 1).Take(1);
            foreach (var r in roots)
            {
                var t = r.transform;
                foreach (var seg in rest.Split('/'))
                {
                    if (seg.Length == 0 || t == null) continue;
                    var name = seg;
                    var i = Math.Max(Nth(ref name), 1);
                    t = t.children.Where(c => c.gameObject.name == name && !c.destroyed).Skip(i - 1).FirstOrDefault();
                }
                if (t == null) continue;
                if (t.gameObject.activeInHierarchy) return t.gameObject;
                inactive = inactive ?? t.gameObject;
            }
            return inactive;
        }

        // NAME#N: N, the name left without "#N"; else 0
        static int Nth(ref string seg)
        {
            var h = seg.LastIndexOf('#');
            if (h < 0 || !int.TryParse(seg.Substring(h + 1), out var n) || n < 1) return 0;
            seg = seg.Substring(0, h);
            return n;
        }

        // IMGUI: each active behaviour's OnGUI once, its windows, buttons and labels written as lines; "click" names a button to press
        static string Gui(string click)
        {
            GUI.output = new StringBuilder(); GUI.depth = 1; GUI.click = click; GUI.clicked = false;
            try
            {
                foreach (var g in Engine.SceneObjects().Where(o => o.activeInHierarchy))
                    foreach (var c in g.components.ToArray())
                        if (c is MonoBehaviour mb && mb.enabledState && !mb.destroyed && Engine.Method(mb.GetType(), "OnGUI") != null) Engine.Call(mb, "OnGUI");
                return GUI.output.ToString();
            }
            finally { GUI.output = null; GUI.click = null; }
        }

        static void Dump(GameObject g, int depth, StringBuilder sb, Dictionary<string, int> seen = null)
        {
            int n = 1;
            if (seen != null) seen[g.name] = n = seen.TryGetValue(g.name, out var k) ? k + 1 : 1; // its number among the same-named siblings
            if (!g.activeInHierarchy || (g.hideFlags & HideFlags.HideInHierarchy) != 0) return;
            sb.Append(' ', depth * 2).Append(g.name);
            if (n > 1) sb.Append('#').Append(n);
            foreach (var c in g.components)
            {
                switch (c)
                {
                    case Text t: sb.Append(" Text \"").Append(Esc(t.text)).Append('"'); break;
                    case InputField f: sb.Append(" InputField \"").Append(Esc(f.text)).Append('"'); break;
                    case Toggle t: sb.Append(" Toggle ").Append(t.isOn ? "on" : "off"); break;
                    case Slider s: sb.Append(" Slider ").Append(s.value.ToString(System.Globalization.CultureInfo.InvariantCulture)); break;
                    case Button b: sb.Append(b.IsInteractable() ? " Button" : " Button (disabled)"); break;
                }
            }
            sb.Append('\n');
            var names = new Dictionary<string, int>();
            foreach (var ch in g.transform.children.ToArray()) if (!ch.destroyed) Dump(ch.gameObject, depth + 1, sb, names);
        }
        static string Esc(string s) { return (s ?? "").Replace("\\", "\\\\").Replace("\n", "\\n").Replace("\"", "\\\""); }
    }
}
