// The host of the game: builds the scenes, runs frames in simulated time, reads one command a line
// from stdin and prints the screen after each.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Text;
using UnityEngine;

public static class Program
{
    /// <summary>
    /// Printed by the help command. Each usage here must match a guarded case in Command, because a
    /// known word with the wrong number of arguments falls through to the unknown-command error.
    /// </summary>
    const string Help = @"commands (slots are MoveRule's: 0-3 sites, 4 empty, 5 draw, 6 deck, 7-13 anchors):
  tap SLOT [N]       tap card N of the slot (0 = bottom card; default the top one), the slot when empty
  drag SLOT N TO     drag card N of SLOT (with the cards above it) onto slot TO and let go
  click NAME         click an active object by name or path (uiOptionBtn, uiGameTipBox/uiNewGameBtn)
  key escape         the back key
  turn portrait|landscape|portrait-upside-down|landscape-left|landscape-right
  pause | resume     the app goes to the background and back
  wait SECONDS       let simulated time pass
  show | help | quit";

    /// <summary>
    /// Names accepted by turn. "landscape" is a second name for LandscapeLeft, the same orientation
    /// that --landscape starts in.
    /// </summary>
    static readonly Dictionary<string, DeviceOrientation> turns = new Dictionary<string, DeviceOrientation> {
        { "portrait", DeviceOrientation.Portrait }, { "portrait-upside-down", DeviceOrientation.PortraitUpsideDown },
        { "landscape", DeviceOrientation.LandscapeLeft }, { "landscape-left", DeviceOrientation.LandscapeLeft },
        { "landscape-right", DeviceOrientation.LandscapeRight } };

    /// <summary>
    /// Set only by the quit command. It ends the read loop, stops the screen from printing for that
    /// line, and keeps Main from calling Engine.Quit a second time.
    /// </summary>
    static bool quit;
    /// <summary>
    /// How many entries of Engine.Errors Show has already printed. Show advances it, so each error
    /// is printed once, under the next screen.
    /// </summary>
    static int errors;

    public static int Main(string[] args)
    {
        string data = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".solitaire");
        string selfAd = null;
        // Device settings are collected as actions and run only after AndroidDevice.Reset, so they
        // apply on top of the reset. --param and --installed may repeat, and each use adds one
        // action.
        var device = new List<Action>();
        DeviceOrientation start = DeviceOrientation.Portrait;
        // Flags take no value, and the four value options consume the next argument. Any other
        // word, including a stray value, exits with code 2 before anything is set up.
        for (int i = 0; i < args.Length; i++)
        {
            string a = args[i];
            bool flag = a == "--signed-in" || a == "--portrait" || a == "--landscape";
            if (!flag && Array.IndexOf(new[] { "--data", "--self-ad", "--param", "--installed" }, a) < 0) return Usage("unknown option " + a);
            // A value option given as the last argument leaves v null, so "--data" alone gives
            // "--data needs a value".
            string v = flag || i + 1 == args.Length ? null : args[++i];
            if (!flag && v == null) return Usage(a + " needs a value");
            switch (a)
            {
                case "--data": data = v; break;
                case "--self-ad": selfAd = v; break;
                case "--signed-in": device.Add(() => AndroidDevice.signedIn = 1); break;
                case "--param":
                    // Splits at the first '=', so "a=b=c" sets key "a" to "b=c". eq < 1 rejects
                    // both a missing '=' and an empty key such as "=x".
                    int eq = v.IndexOf('=');
                    if (eq < 1) return Usage("--param needs KEY=VALUE");
                    device.Add(() => AndroidDevice.onlineParams[v.Substring(0, eq)] = v.Substring(eq + 1));
                    break;
                case "--installed": device.Add(() => AndroidDevice.installedPackages.Add(v)); break;
                case "--portrait": start = DeviceOrientation.Portrait; break;
                case "--landscape": start = DeviceOrientation.LandscapeLeft; break;
            }
        }
        Engine.Reset(data);
        AndroidDevice.Reset();
        foreach (Action set in device) set();
        // HttpClient.DefaultProxy is the proxy used by HttpClient instances that are given none of
        // their own. Here it points at the local port that SelfAdServer.Start returns for the
        // given folder.
        if (selfAd != null) HttpClient.DefaultProxy = new WebProxy("http://127.0.0.1:" + SelfAdServer.Start(selfAd));
        Input.deviceOrientation = start;
        Scenes.Register();
        // On failure the error is printed, but the command loop still runs.
        if (!Scenes.Start()) Engine.Out.WriteLine("error: scene 1 did not deal a game");
        Engine.Out.Write(Show());
        string line;
        // Stops on the quit command, when the game asks to quit (Engine.quitRequested), or at the
        // end of stdin.
        while (!quit && !Engine.quitRequested && (line = Console.ReadLine()) != null)
        {
            line = line.Trim();
            // Blank lines and lines starting with '#' are skipped without an echo, so command
            // scripts can carry comments.
            if (line.Length == 0 || line.StartsWith("#")) continue;
            Engine.Out.WriteLine("> " + line);
            // The trimmed line is not empty, so the split yields at least one word and Command may
            // read w[0]. Repeated spaces produce no empty words.
            string error = Command(line.Split(' ', StringSplitOptions.RemoveEmptyEntries));
            if (error != null) Engine.Out.WriteLine("error: " + error);
            else if (!quit && !Engine.quitRequested && line != "help") Engine.Out.Write(Show());
        }
        // Application.Quit: the scripts hear OnApplicationQuit, as in Unity.
        if (Engine.quitRequested && !quit) Engine.Quit();
        // Exit code is 0 even when commands fail; only option errors return 2, through Usage.
        return 0;
    }

    static int Usage(string error)
    {
        Console.Error.WriteLine(error + "\nusage: player [--data DIR] [--self-ad DIR] [--signed-in] [--param KEY=VALUE]... [--installed PKG]... [--portrait|--landscape]");
        return 2;
    }

    // Runs one command and the frames after it; returns an error line or null.
    public static string Command(string[] w)
    {
        int n = w.Length;
        // Each case is guarded by its word count. Cases that break run Settle afterwards; cases
        // that return skip it.
        switch (w[0])
        {
            case "tap" when n == 2 || n == 3:
            {
                CardSlot slot = Slot(w[1]);
                if (slot == null) return "no slot " + w[1];
                // An empty slot is tapped as the slot object itself. Naming a card in an empty
                // slot, such as "tap 4 0", is an error.
                if (slot.Count() == 0) { if (n == 3) return "slot " + w[1] + " is empty"; slot.gameObject.SendMessage("OnClick"); }
                else
                {
                    CardBase card = Card(slot, n == 3 ? w[2] : null);
                    if (card == null) return "no card " + w[2] + " in slot " + w[1];
                    card.gameObject.SendMessage("OnClick");
                }
                break;
            }
            case "drag" when n == 4:
            {
                CardSlot slot = Slot(w[1]), to = Slot(w[3]);
                if (slot == null || to == null) return "no slot " + (slot == null ? w[1] : w[3]);
                CardBase card = Card(slot, w[2]);
                if (card == null) return "no card " + w[2] + " in slot " + w[1];
                // The card moves from its own position to the point Drop gives for the target. The
                // whole move is sent as one OnDrag delta, and one frame runs before the release.
                Vector3 delta = Drop(to) - card.GetPosition();
                card.gameObject.SendMessage("OnDragStart");
                card.gameObject.SendMessage("OnDrag", new Vector2(delta.x, delta.y));
                Engine.Frame();
                card.gameObject.SendMessage("OnDragEnd");
                break;
            }
            case "click" when n == 2:
            {
                GameObject go = Find(w[1]);
                if (go == null) return "no active object " + w[1];
                go.SendMessage("OnClick");
                break;
            }
            case "key" when n == 2 && w[1] == "escape": Engine.PressKey(KeyCode.Escape); break;
            case "turn" when n == 2:
                if (!turns.ContainsKey(w[1])) return "turn portrait|landscape|portrait-upside-down|landscape-left|landscape-right";
                Input.deviceOrientation = turns[w[1]];
                break;
            case "pause" when n == 1: Engine.Pause(true); break;
            case "resume" when n == 1: Engine.Pause(false); break;
            // Returns before Settle, so no frames run after quit. The flag also keeps Main from
            // printing the screen or quitting again.
            case "quit" when n == 1: Engine.Quit(); quit = true; return null;
            case "wait" when n == 2:
                float s;
                // Invariant culture makes "0.5" parse the same in any locale. Negative values and
                // non-numbers return the usage text.
                if (!float.TryParse(w[1], System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out s) || s < 0) return "wait SECONDS";
                // Runs plain simulated time instead of Settle, so hints shown while waiting are
                // not reported.
                Engine.Run(s);
                return null;
            // No frames run. Main prints the screen because no error is returned.
            case "show" when n == 1: return null;
            // Main skips the screen only when the trimmed line is exactly "help".
            case "help" when n == 1: Engine.Out.WriteLine(Help); return null;
            default: return "unknown command: " + string.Join(" ", w) + " (help lists them)";
        }
        Settle(2f);
        return null;
    }

    // Runs the frames after a command; a hint shown meanwhile is told: its card, whence, whither.
    static void Settle(float seconds)
    {
        GameObject hint = GameControl.gameControl.uiHint.gameObject;
        List<CardSlot> slots = MoveRule.Instance.allCardSlot;
        CardBase card = null;
        int from = -1;
        Vector3 last = Vector3.zero;
        // n counts down from seconds × 30. For example, 2 s gives n = 60 … 0: 61 passes but 60
        // frames, because the last pass runs no frame.
        for (int n = (int)(seconds * 30); n >= 0; n--)
        {
            // The search runs only until a card is found, and from records that card's slot index.
            // A match needs the card's position to equal the hint's local position exactly.
            if (hint.activeSelf && card == null)
                for (int i = 0; i < slots.Count && card == null; i++)
                    foreach (CardBase c in slots[i].cardStack)
                        if (c.GetPosition() == hint.transform.localPosition) { card = c; from = i; }
            // Keeps following the card while the hint shows, so last holds where the hint's
            // movement left it.
            if (card != null && hint.activeSelf) last = card.GetPosition();
            // Reports when the hint hides, or on the last pass if it is still showing.
            if (card != null && (!hint.activeSelf || n == 0))
            {
                int to = 0;
                // The target is the slot whose drop point is nearest to last, and on a tie the
                // lower index wins. If that is the card's own slot, only the slot is printed.
                for (int i = 1; i < slots.Count; i++) if (Vector3.Distance(Drop(slots[i]), last) < Vector3.Distance(Drop(slots[to]), last)) to = i;
                Engine.Out.WriteLine(from == to ? "[hint] slot " + from : "[hint] " + Name(card) + " from slot " + from + " to slot " + to);
                // Cleared so that a second hint in the same window is found and reported too.
                card = null;
            }
            // During autoplay, n is reset to 31 when it reaches 1. This runs 30 more frames, one
            // simulated second, before the next check.
            if (n > 0) Engine.Frame();
            // The game plays itself to the end: the frames run on until it has.
            if (n == 1 && GameControl.gameControl.autoPlaying) n = 31;
        }
    }

    // Where a card dropped on the slot goes: on its top card, or on the slot when it is empty.
    static Vector3 Drop(CardSlot slot)
    {
        // Both the drag target and the end point of a hinted move are taken from here, so the two
        // agree.
        CardBase top = slot.GetTopCard();
        return top != null ? top.GetPosition() : slot.GetPosition();
    }

    // A name finds the first active object so named; a path "a/b" the first active one whose path
    // ends so (the path may leave out the upper parents).
    static GameObject Find(string name)
    {
        if (!name.Contains('/')) return Engine.Find(name);
        foreach (GameObject go in Engine.Objects)
        {
            // Path leaves out the top root, giving for example
            // "portrait/uiGameTipBox/uiNewGameBtn". The leading '/' makes a match start at a name
            // boundary, so "TipBox/uiNewGameBtn" does not match.
            string path = "/" + Scenes.Path(go);
            // Only active objects match, so of the portrait and landscape copies, the showing one
            // is found. Trim('/') lets "/a/b/" work as well.
            if (go.activeInHierarchy && (path.EndsWith("/" + name.Trim('/')))) return go;
        }
        return null;
    }

    static CardSlot Slot(string s)
    {
        int i;
        List<CardSlot> slots = MoveRule.Instance.allCardSlot;
        // Non-numbers, negative numbers, indexes past the end and a null slot list all give null.
        return int.TryParse(s, out i) && slots != null && i >= 0 && i < slots.Count ? slots[i] : null;
    }

    static CardBase Card(CardSlot slot, string s)
    {
        // The default is the top card at index Count − 1. Indexes count from the bottom, so 0 is
        // the bottom card, and an empty slot gives −1 and therefore null.
        int i = slot.Count() - 1;
        if (s != null && !int.TryParse(s, out i)) return null;
        return i >= 0 && i < slot.Count() ? slot.cardStack[i] : null;
    }

    // What the screen shows: the slots, the table's labels and the open dialogs.
    public static string Show()
    {
        var sb = new StringBuilder();
        List<CardSlot> slots = MoveRule.Instance.allCardSlot;
        // The slot list is null until the table exists, and then no slot lines print.
        for (int i = 0; slots != null && i < slots.Count; i++)
        {
            sb.AppendFormat("{0,2} {1,-6}", i, Kind(slots[i]));
            // The whole slot is marked hidden when its bottom card's object is inactive in the
            // hierarchy.
            if (slots[i].Count() > 0 && !slots[i].cardStack[0].gameObject.activeInHierarchy) sb.Append(" (hidden)");
            foreach (CardBase c in slots[i].cardStack) sb.Append(' ').Append(Name(c));
            sb.AppendLine();
        }
        // TrimStart drops the leading spaces when TableLabels returns an empty string.
        sb.AppendLine((Scenes.TableLabels() + "  screen " + Screen.orientation).TrimStart());
        foreach (string d in Scenes.OpenDialogs()) sb.AppendLine(d);
        for (; errors < Engine.Errors.Count; errors++) sb.AppendLine("! " + Engine.Errors[errors].GetType().Name + ": " + Engine.Errors[errors].Message);
        return sb.ToString();
    }

    static string Kind(CardSlot s)
    {
        // Any slot that is none of these four types prints as "empty".
        return s is CardSite ? "site" : s is CardAnchor ? "anchor" : s is CardDeck ? "deck" : s is CardDraw ? "draw" : "empty";
    }

    public static string Name(CardBase c)
    {
        // Face-down cards print as "##", so the screen shows only what a player would see.
        return c.flip ? c.ToString() : "##";
    }
}
