// The stand-in player: the host's part of the engine. It loads a scene by name and reads one
// command a line on standard input (see README), printing the game's log.
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

static class Program
{
    /// <summary>
    /// Every frame advances by a fixed 1/30 second unless the frames command gives a step. The
    /// Unity player uses the real elapsed time per frame.
    /// </summary>
    const float FrameTime = 1 / 30f;

    static int Main(string[] args)
    {
        if (args.Length != 1)
        {
            Console.Error.WriteLine("usage: dotnet run --project stubs/Player -- SCENE  (Game, PromoDemo, WheelExample, VoxelModel)");
            return 2;
        }
        Scenes.Load(args[0]);
        string line;
        while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
        {
            try
            {
                Run(line.Trim());
            }
            catch (Exception e) when (e is FormatException || e is ArgumentException || e is IndexOutOfRangeException)
            {
                Console.WriteLine("error: " + e.Message);
            }
        }
        Host.Broadcast("OnApplicationQuit");
        return 0;
    }

    static void Run(string line)
    {
        string[] w = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (w.Length == 0) return;
        string rest = Unquote(line.Substring(w[0].Length).Trim());
        switch (w[0])
        {
            case "frames":
                float dt = w.Length > 2 ? Number(w[2]) : FrameTime;
                for (int i = int.Parse(w[1]); i > 0; i--) Host.Frame(dt);
                break;
            case "click":
                if (!Host.Click(Find(rest))) Console.WriteLine(rest + " does not take a click now");
                break;
            case "gui":
                Host.ClickGui(rest);
                Host.Frame(FrameTime);
                break;
            case "drag":
                Host.Drag(Find(Unquote(string.Join(" ", w.Skip(1).Take(w.Length - 3)))), new Vector2(Number(w[^2]), Number(w[^1])));
                Host.Frame(FrameTime);
                break;
            case "pinch":
                Host.Pinch(Number(w[1]));
                Host.Frame(FrameTime);
                break;
            case "key":
                Host.HoldKey(Enum.Parse<KeyCode>(w[1]), int.Parse(w[2]));
                for (int i = int.Parse(w[2]); i > 0; i--) Host.Frame(FrameTime);
                break;
            case "send":
                string[] s = line.Split(' ', 4, StringSplitOptions.RemoveEmptyEntries);
                Find(s[1]).SendMessage(s[2], s.Length > 3 ? s[3] : null);
                break;
            case "screen":
                Screen();
                break;
            case "inspect":
                Inspect(Find(rest));
                break;
            case "pause":
            case "resume":
                // This only broadcasts OnApplicationPause, and frames still run on command. The
                // Unity player stops updating while it is paused.
                Host.Broadcast("OnApplicationPause", w[0] == "pause");
                break;
            default:
                Console.WriteLine("unknown command: " + w[0]);
                break;
        }
    }

    static float Number(string s) => float.Parse(s, CultureInfo.InvariantCulture);

    static string Unquote(string s) => s.Length > 1 && s[0] == '"' && s[^1] == '"' ? s.Substring(1, s.Length - 2) : s;

    static string PathOf(GameObject go) => go.transform.parent == null ? go.name : PathOf(go.transform.parent.gameObject) + "/" + go.name;

    // An active object by name, by its path, or by the end of its path ("Pens/Button").
    static GameObject Find(string name)
    {
        GameObject go = Host.Objects.FirstOrDefault(o => o.activeInHierarchy && o.name == name)
            ?? Host.Objects.FirstOrDefault(o => o.activeInHierarchy && (PathOf(o) == name || PathOf(o).EndsWith("/" + name)));
        if (go == null) throw new ArgumentException("no active object " + name);
        return go;
    }

    static void Screen()
    {
        foreach (GameObject go in Host.Objects.Where(o => o.activeInHierarchy).ToList())
        {
            if (go.GetComponent<Text>() is Text text)
                Console.WriteLine("Text {0}: {1}", PathOf(go), text.text.Replace("\n", "\\n"));
            if (go.GetComponent<Button>() is Button button)
                Console.WriteLine("Button {0}: {1}", PathOf(go), button.interactable ? "interactable" : "not interactable");
            else if (go.GetComponent<Image>() is Image image)
                Console.WriteLine("Image {0}: sprite={1} fill={2:0.##}", PathOf(go), image.sprite ? image.sprite.name : "none", image.fillAmount);
        }
    }

    static void Inspect(GameObject go)
    {
        Console.WriteLine("{0} active={1} position={2} rotation={3}", PathOf(go), go.activeSelf, go.transform.position, go.transform.rotation.eulerAngles);
        foreach (Component c in go.GetComponents<Component>().Skip(1))
        {
            Console.WriteLine(c.GetType().Name);
            for (Type t = c.GetType(); t != typeof(Component); t = t.BaseType)
            {
                const BindingFlags flags = BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly;
                foreach (FieldInfo f in t.GetFields(flags))
                    Console.WriteLine("  {0} = {1}", f.Name, f.GetValue(c));
                foreach (PropertyInfo p in t.GetProperties(flags).Where(p => p.CanRead && p.GetIndexParameters().Length == 0))
                    Console.WriteLine("  {0} = {1}", p.Name, p.GetValue(c));
            }
        }
    }
}
