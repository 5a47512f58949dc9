// The start's host: plays Unity's part for the game. It builds the scene (Scene.cs), runs the frames, takes the typed
// commands and prints what the screen would show.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Drives the game without an engine: the constructor resets the shared state and builds the scene,
/// Run turns each command line into clicks, field edits, stick input or application messages, and
/// Show prints what the active UI holds.
/// </summary>
public class Host
{
    /// <summary>
    /// Each simulated frame advances the clock by this step, and "wait" turns seconds into frames
    /// with it, rounding up: "wait 0.01" is 0.6 of a frame, so it runs one whole frame.
    /// </summary>
    public const float FrameTime = 1 / 60f;
    /// <summary>
    /// Shared by every Host in the process and started only by the first constructor, so later
    /// hosts reuse the same server and its root URL.
    /// </summary>
    static CrossPromotionServer server;

    /// <summary>Starts the replacement cross-promotion server once, points PlayerPrefs at prefsPath and builds the scene.</summary>
    public Host(string prefsPath, int seed = 1)
    {
        // The null check keeps the server start and the direction listener to one per process; a
        // second Host would otherwise start another server and print each direction click twice.
        if (server == null)
        {
            server = new CrossPromotionServer();
            server.Start();
            MimeMex.UIEventManager.OnDirectionButtonClick += direction => Console.WriteLine("direction " + direction);
        }
        // The scene builder reads this URL while it builds, so it has to be set before LoadScene
        // below.
        Scene.crossPromotionUrl = server.RootUrl;
        PlayerPrefs.path = prefsPath;
        // A fixed seed makes the random spawns, names and colours repeat from run to run, so the
        // same command file gives the same output.
        UnityEngine.Random.InitState(seed);
        AdManager.nextAd = "none";
        Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        // The scene builder is installed before LoadScene calls it, and one frame is run at once
        // so the first command meets a scene that has already stepped.
        Runtime.ResetClock();
        Runtime.sceneBuilder = Scene.Build;
        Runtime.LoadScene();
        Runtime.Frame(FrameTime);
    }

    public static CrossPromotionServer Server { get { return server; } }

    /// <summary>
    /// Only objects active in the hierarchy count, so Find and Show skip hidden canvases and
    /// popups.
    /// </summary>
    static IEnumerable<GameObject> Active { get { return Runtime.SceneObjects.Where(g => g.activeInHierarchy); } }

    /// <summary>
    /// Returns the first active object with that name that carries a T. Names repeat, such as
    /// "Play" on both the first canvas and the single-play panel, so which one is found depends on
    /// which is active and then on scene order.
    /// </summary>
    public static T Find<T>(string name) where T : Component
    {
        return Active.Where(g => g.name == name).Select(g => g.GetComponent<T>()).FirstOrDefault(c => c != null);
    }

    public void Frames(int n) { for (int i = 0; i < n; i++) Runtime.Frame(FrameTime); }

    /// <summary>Runs one command line; false after quit.</summary>
    public bool Run(string line)
    {
        // At most three parts, so the third keeps its spaces: "type PlayerName Big Fleet" gives
        // arg "PlayerName" and rest "Big Fleet". Runs of spaces between words are dropped.
        var parts = line.Trim().Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
        // Blank lines and lines that start with # do nothing and keep the loop going.
        if (parts.Length == 0 || parts[0].StartsWith("#")) return true;
        string arg = parts.Length > 1 ? parts[1] : "", rest = parts.Length > 2 ? parts[2] : "";
        switch (parts[0])
        {
            case "frames": Frames(int.Parse(arg)); break;
            case "wait": Frames((int)Math.Ceiling(float.Parse(arg, CultureInfo.InvariantCulture) / FrameTime)); break;
            case "click":
                var button = Find<Button>(arg);
                // Invoking onClick calls the listeners directly, without going through pointer
                // events or the button's interactable state.
                if (button != null) button.onClick.Invoke(); else Console.WriteLine("no active button " + arg);
                break;
            case "toggle":
                var toggle = Find<Toggle>(arg);
                if (toggle != null) toggle.isOn = !toggle.isOn; else Console.WriteLine("no active toggle " + arg);
                break;
            case "type":
                var input = Find<InputField>(arg);
                // The text is set first, and then onEndEdit fires as if the user had finished
                // typing. For PlayerName, that listener stores the name in GameManager.
                if (input != null) { input.text = rest; input.onEndEdit.Invoke(rest); } else Console.WriteLine("no active input " + arg);
                break;
            case "stick":
                var axes = new Vector2(float.Parse(arg, CultureInfo.InvariantCulture), float.Parse(rest, CultureInfo.InvariantCulture));
                // The axes are captured in the closure and queued on the runtime's pending input,
                // not applied at once; "release" is queued the same way, so the two keep their
                // order.
                Runtime.pendingInput += () => Stick(axes);
                break;
            case "release": Runtime.pendingInput += Release; break;
            case "ads": AdManager.nextAd = arg; Console.WriteLine("next ad: " + arg); break;
            // Any argument other than "off" turns the network back on.
            case "net": Application.internetReachability = arg == "off" ? NetworkReachability.NotReachable : NetworkReachability.ReachableViaLocalAreaNetwork; break;
            case "banner": GameManager.instance.playerFleet.IsBannerAdPlaced(int.Parse(arg)); break;
            case "pause": Runtime.SendMessageToAll("OnApplicationPause", true); break;
            // With no argument, "resume" counts zero seconds away.
            case "resume": Resume(float.Parse(arg == "" ? "0" : arg, CultureInfo.InvariantCulture)); break;
            case "show": Show(); break;
            // Returning false ends the caller's command loop.
            case "quit": Runtime.SendMessageToAll("OnApplicationQuit"); return false;
            default: Console.WriteLine("unknown command " + parts[0]); break;
        }
        return true;
    }

    /// <summary>The app was away for the given seconds: the wall clock that Utils reads moves back by them.</summary>
    static void Resume(float seconds)
    {
        // pauseTime is a private instance field of Utils, reached by reflection. If it holds T,
        // "resume 60" sets it to T minus 60 seconds before the unpause message goes out, so the
        // handler sees the app as away for a minute.
        var field = typeof(Utils).GetField("pauseTime", BindingFlags.Instance | BindingFlags.NonPublic);
        field.SetValue(Utils.instance, ((DateTime)field.GetValue(Utils.instance)).AddSeconds(-seconds));
        Runtime.SendMessageToAll("OnApplicationPause", false);
    }

    static AnalogController Pad()
    {
        var gm = GameManager.instance;
        // Uses the static pad while its object is active and the dynamic pad otherwise. Either
        // way, the controller is found among that object's children.
        return (gm.StaticPad.activeInHierarchy ? gm.StaticPad : gm.DynamicPad).GetComponentInChildren<AnalogController>();
    }

    static void Stick(Vector2 axes)
    {
        var pad = Pad();
        if (pad == null) { Console.WriteLine("no active pad"); return; }
        var field = pad.GetComponentInParent<AnalogField>();
        var start = new PointerEventData(null) { position = pad.origin };
        // A new touch starts at the pad origin only when the pad is not already held, through the
        // field's enter handler for the dynamic pad or a pointer-down otherwise. Repeated "stick"
        // commands only drag.
        if (!pad.analogData.isActive)
        {
            if (field != null) field.OnPointerEnter(start); else pad.OnPointerDown(start);
        }
        // The drag point is the origin plus the axes scaled by the radius, so "stick 0.5 0" drags
        // half a radius to the right.
        pad.OnDrag(new PointerEventData(null) { position = pad.origin + axes * pad.radius });
    }

    static void Release()
    {
        var pad = Pad();
        if (pad == null) Console.WriteLine("no active pad"); else pad.OnPointerUp(new PointerEventData(null));
    }

    /// <summary>
    /// Longer texts are cut to 97 characters plus "...", which keeps the result at 100 characters.
    /// </summary>
    static string Short(string text) { return text.Length > 100 ? text.Substring(0, 97) + "..." : text; }

    public static void Show()
    {
        var ui = UICanvasController.instance;
        Console.WriteLine("canvas: " + ui.CurrentCanvasType);
        // Screen texts are the UI TextMeshPro labels and legacy Text components. World-space
        // TextMeshPro, such as the fleets' score plates, is left out, and empty texts are skipped.
        var texts = Active.SelectMany(g => g.GetComponents<Component>())
            .Select(c => c is TMP_Text t && !(c is TextMeshPro) ? new { c.name, t.text } : c is Text x ? new { c.name, x.text } : null)
            .Where(t => t != null && !string.IsNullOrEmpty(t.text)).Select(t => t.name + "=" + Short(t.text.Replace("\n", " ")));
        Console.WriteLine("texts: " + string.Join(" | ", texts));
        Console.WriteLine("buttons: " + string.Join(", ", Active.Where(g => g.GetComponent<Button>() != null).Select(g => g.name)));
        Console.WriteLine("toggles: " + string.Join(", ", Active.Select(g => g.GetComponent<Toggle>()).Where(t => t != null).Select(t => t.name + (t.isOn ? " on" : " off"))));
        var p = GameManager.instance.playerFleet;
        // The player line is printed only while the player fleet is alive.
        if (!p.isDead)
            Console.WriteLine(string.Format(CultureInfo.InvariantCulture, "player: {0} at {1} ships {2} pending {3} score {4} kills {5} rank {6}{7}",
                p.name, (Vector2)p.fh.transform.position, p.fh.shipsList.Count, p.HowManyShipsICanGet(), p.score, p.killCount, p.rankNo, p.ghostMode ? " ghost" : ""));
        // Ranking lists the active fleets without a dead player, in rankNo order, capped at five.
        var fleets = Active.Select(g => g.GetComponent<Fleet>()).Where(f => f != null && (!(f is PlayerFleet pf) || !pf.isDead)).OrderBy(f => f.rankNo).Take(5);
        Console.WriteLine("ranking: " + string.Join(", ", fleets.Select(f => f.rankNo + "." + f.name + " " + f.score)));
        // What the code slides or moves: the screenshot and cross-promotion buttons, and the game canvas's banner layout.
        var moved = new List<Transform> { GameManager.instance.screenshotButton, Runtime.SceneObjects.First(g => g.name == "CrossPromo").transform };
        // The toggles, cooldown bar and notifier panels exist only on the game canvas, so they are
        // added only while that canvas is current.
        if (ui.CurrentCanvasType == UICanvasType.Game)
        {
            var n = p.notifier.GetComponent<UINotifier>();
            moved.AddRange(new[] { p.autoShootToggle.transform, p.autoAddToggle.transform, p.coolDownBar.transform,
                n.normalMessage.title.transform.parent, n.warningMessage.title.transform.parent, n.dangerMessage.title.transform.parent });
        }
        // Every listed transform was created under a parent by Scene.Go, which gives it a
        // RectTransform, so the cast holds.
        Console.WriteLine("positions: " + string.Join(", ", moved.Select(r => r.name + " " + ((RectTransform)r).anchoredPosition)));
    }
}
