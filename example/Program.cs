// The host's part: it builds the three scenes as the saved scenes hold them,
// registers the resources (blank placeholders), and sends the Android app's messages, taps and the
// gyro into the view, one command a line, one frame after each.
using System;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.XR.iOS;

public static partial class Host
{
    public static string whitelistUrl = "http://127.0.0.1:8089/whitelist/ARFoxSay.txt";
    static GameObject card, label, dot, arrow, plane;

    public static void Main(string[] args)
    {
        for (int i = 0; i < args.Length; i++)
        {
            if (args[i] == "--whitelist") whitelistUrl = args[++i];
            if (args[i] == "--no-gyro") SystemInfo.supportsGyroscope = false;
        }
        Start();
        string line;
        while (!AndroidApp.viewClosed && (line = Console.ReadLine()) != null && line.Trim() != "quit")
        {
            try
            {
                Run(line);
            }
            catch (Exception e)
            {
                Console.WriteLine("error: " + (e.InnerException ?? e).Message);
            }
        }
    }

    /// Starts the view as the app does: the Android platform, a 1080x1920 screen, scene ARCommentary.
    public static void Start()
    {
        Application.platform = RuntimePlatform.Android;
        Screen.width = 1080;
        Screen.height = 1920;
        ARKitDevice.planes.Clear();
        if (card == null)
        {
            SceneManager.AddScene("ARCommentary", BuildCommentary);
            SceneManager.AddScene("ARGyro", BuildGyro);
            SceneManager.AddScene("ARNormal", BuildNormal);
            RegisterAssets();
        }
        SceneManager.LoadScene("ARCommentary");
        Engine.Frame();
        AndroidApp.calls.Clear();
        AndroidApp.viewClosed = false;
        Engine.Frame();
        Engine.Frame();
    }

    /// One command, then one frame (N frames for "frames N").
    public static void Run(string line)
    {
        var w = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        int frames = 1;
        if (w.Length == 0) return;
        Func<int, float> f = i => float.Parse(w[i], System.Globalization.CultureInfo.InvariantCulture);
        switch (w[0])
        {
            case "tap": Input.Tap(f(1), f(2), w.Length > 3 && w[3] == "ui"); break;
            case "click": Input.Click(f(1), f(2), w.Length > 3 && w[3] == "ui"); break;
            case "drag": Input.Drag(f(1), f(2), f(3), f(4)); break;
            case "gyro": Input.gyro.attitude = new Quaternion(f(1), f(2), f(3), f(4)); break;
            case "plane": ARKitDevice.FoundPlane(new Vector3(f(1), f(2), f(3)), w.Length > 5 ? new Vector3(f(4), 0, f(5)) : new Vector3(1, 0, 1)); break;
            case "frames": frames = (int)f(1); break;
            case "screen": Console.Write(ScreenText()); break;
            default: Send(w); break;
        }
        for (int i = 0; i < frames; i++) Engine.Frame();
    }

    // "<object> <method> [argument]": the object's name may hold spaces ("Main Camera").
    static void Send(string[] w)
    {
        for (int k = w.Length - 1; k > 0; k--)
        {
            var target = GameObject.Find(string.Join(" ", w.Take(k)));
            if (target != null)
            {
                target.SendMessage(w[k], k + 1 < w.Length ? string.Join(" ", w.Skip(k + 1)) : null);
                return;
            }
        }
        Console.WriteLine("no active object for: " + string.Join(" ", w));
    }

    /// What the active scene shows: its active objects, their texts, pictures and renderers, and the GUI.
    public static string ScreenText()
    {
        var sb = new StringBuilder("scene " + SceneManager.GetActiveScene().name + "\n");
        foreach (var root in SceneManager.GetActiveScene().GetRootGameObjects()) Describe(root.transform, 0, sb);
        GUI.drawn.ForEach(d => sb.Append("GUI ").Append(d).Append('\n'));
        return sb.ToString();
    }

    static void Describe(Transform t, int depth, StringBuilder sb)
    {
        if (!t.gameObject.activeSelf) return;
        sb.Append(' ', depth * 2).Append(t.name).Append(" at ").Append(t.position).Append(" turned ").Append(t.eulerAngles);
        foreach (var c in t.gameObject.GetComponents<Component>())
        {
            if (c is Text text) sb.Append(" text \"" + text.text + "\"");
            if (c is Image img) sb.Append(" image " + (img.sprite == null ? "none" : img.sprite.name) + (img.material == null ? "" : " material " + img.material.name + " " + img.material.mainTexture?.name));
            if (c is Renderer r) sb.Append(" renderer " + (r.enabled ? "on " : "off ") + r.material.color + " " + r.material.mainTexture?.name);
        }
        sb.Append('\n');
        foreach (Transform child in t) Describe(child, depth + 1, sb);
    }
}
