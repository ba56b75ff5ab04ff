// The start: builds the scene, runs its frames and reads the player's commands from standard
// input, one a line: click NAME, press NAME, release NAME, key escape, pinch FROM TO,
// wait SECONDS, show, quit.
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class Host
{
    public const float FrameTime = 1 / 60f;
    public readonly Scene scene;

    public Host()
    {
        scene = Scene.Build();
        Engine.Frame(FrameTime);
    }

    public static void Main()
    {
        var host = new Host();
        string line;
        // Stops on application quit, at end of input, or on a line that reads quit once trimmed.
        while (!Application.quitting && (line = Console.ReadLine()) != null && line.Trim() != "quit")
            host.Do(line);
    }

    public void Do(string line)
    {
        // Empty words are dropped, so a blank line switches on null and falls to default; a bare
        // click, press, release, key, pinch or wait throws on the missing second word.
        var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        switch (words.FirstOrDefault())
        {
            case "click":
                Send<IPointerClickHandler>(words[1], (h, e) => h.OnPointerClick((PointerEventData)e));
                break;
            case "press":
                Send<IPointerDownHandler>(words[1], (h, e) => h.OnPointerDown((PointerEventData)e));
                break;
            case "release":
                Send<IPointerUpHandler>(words[1], (h, e) => h.OnPointerUp((PointerEventData)e));
                break;
            // A key line naming any other key is reported as unknown.
            case "key" when words[1] == "escape":
                Input.PressKey(KeyCode.Escape);
                break;
            case "pinch":
                Pinch(float.Parse(words[1], CultureInfo.InvariantCulture), float.Parse(words[2], CultureInfo.InvariantCulture));
                break;
            case "wait":
                Wait(float.Parse(words[1], CultureInfo.InvariantCulture));
                // Wait, show and unknown lines return here without the closing frame; wait runs
                // its own frames.
                return;
            case "show":
                Show();
                return;
            default:
                Console.WriteLine("unknown command: " + line);
                return;
        }
        Engine.Frame(FrameTime);
    }

    public void Wait(float seconds)
    {
        // Taking half a frame off the end makes the count round to the nearest frame despite float
        // drift: wait 0.1 lets t run 0, 1/60 … 5/60, six frames; anything up to 1/120 runs none.
        for (float t = 0; t < seconds - FrameTime / 2; t += FrameTime) Engine.Frame(FrameTime);
    }

    /// <summary>
    /// The first object in FindObjectsOfType's order whose name matches and that has a T handler
    /// gets the event; without data a fresh PointerEventData is sent.
    /// </summary>
    static void Send<T>(string name, ExecuteEvents.EventFunction<T> function, PointerEventData data = null) where T : IEventSystemHandler
    {
        // The tap lands on the active object of that name that takes it (a part's button, not the part itself).
        var target = UnityEngine.Object.FindObjectsOfType<Transform>().Select(t => t.gameObject)
            .FirstOrDefault(g => g.name == name && g.GetComponent<T>() != null);
        // A missing target is only printed, and Do still runs its frame.
        if (target == null) Console.WriteLine("no active object " + name);
        else ExecuteEvents.Execute(target, data ?? new PointerEventData(), function);
    }

    /// <summary>Two fingers on the screen, FROM pixels apart, then TO pixels apart, then lifted.</summary>
    void Pinch(float from, float to)
    {
        // Scene puts a PointerRelay on this button, so the final release reaches FireMode's
        // btnUpShot.
        var screen = scene.fire.screenBtn.name;
        Input.touchCount = 2;
        // Finger 0 stays at x 100 while finger 1 goes to 100 + FROM, then to 100 + TO, all at y
        // 100: pinch 200 50 drags to x 100, then 300, then 150.
        foreach (var (id, x) in new[] { (0, 100f), (1, 100 + from), (1, 100 + to) })
            Send<IDragHandler>(screen, (h, e) => h.OnDrag((PointerEventData)e), new PointerEventData { pointerId = id, position = new Vector2(x, 100) });
        Input.touchCount = 0;
        Send<IPointerUpHandler>(screen, (h, e) => h.OnPointerUp((PointerEventData)e));
    }

    /// <summary>Prints the active objects with what they show.</summary>
    public static void Show()
    {
        Console.WriteLine("time scale " + Time.timeScale.ToString("0.##"));
        // Roots whose names start with [ are left out, such as the [DOTween] object the tween
        // runner creates.
        foreach (var root in UnityEngine.Object.FindObjectsOfType<Transform>().Where(t => t.parent == null && !t.name.StartsWith("["))) Print(root, "");
    }

    static void Print(Transform t, string indent)
    {
        var sound = t.GetComponent<AudioSource>();
        // Inactive objects and silent AudioSources are skipped together with their children, so
        // the AudioSource case below meets only playing ones.
        if (!t.gameObject.activeSelf || sound != null && !sound.isPlaying) return;
        var line = indent + t.name;
        foreach (var c in t.GetComponents<Component>())
        {
            // A Transform adds its position and rotation only where they are not zero; components
            // not listed add nothing.
            line += c switch
            {
                Text text => " \"" + text.text + "\"",
                Image image => " [" + image.sprite + "]" + (image.enabled ? "" : " hidden"),
                Button button => button.interactable ? "" : " off",
                VButton v => " state " + v.state.Value,
                CanvasGroup g => " alpha " + g.alpha.ToString("0.##"),
                SpriteRenderer r => " [" + r.sprite + "]",
                Camera cam => " size " + cam.orthographicSize.ToString("0.##"),
                Scrollbar s => " value " + s.value.ToString("0.##"),
                Slider s => " value " + s.value.ToString("0.##"),
                AudioSource => " playing",
                ParticleSystem p when p.isPlaying => " playing",
                Transform x => (x.localPosition != Vector3.zero ? " at " + x.localPosition : "") + (x.localEulerAngles != Vector3.zero ? " rotation " + x.localEulerAngles : ""),
                _ => "",
            };
        }
        Console.WriteLine(line);
        for (int i = 0; i < t.childCount; i++) Print(t.GetChild(i), indent + "  ");
    }
}
