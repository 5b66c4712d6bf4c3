// Typed commands turned into engine input, and `show`, the text picture of the screen.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using ObroVik;
using RenvoBex;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Maps each typed line to one action on the live scene. UI controls are found by name under the
/// object called Canvas and driven through their own events. Pointer and key input goes to Engine.
/// `show` builds a text report from whatever game components the scene holds.
/// </summary>
public static class Commands
{
    /// <summary>
    /// Printed by `help`. The pixel range it gives matches the screen-pixel layout Scenes uses when
    /// it places the HUD.
    /// </summary>
    public const string Help =
        "commands:\n" +
        "  click NAME        press a visible button (NAME or PANEL/NAME)\n" +
        "  toggle NAME       flip a visible toggle\n" +
        "  type NAME TEXT    type into a visible input field and end the edit\n" +
        "  choose NAME N     pick option N of a visible drop-down\n" +
        "  touch X Y         put a finger down at screen pixel X Y (720 x 1280, 0 0 is bottom left)\n" +
        "  drag X Y          move the finger to X Y\n" +
        "  release           lift the finger\n" +
        "  escape            press Escape\n" +
        "  wait S            let S seconds of play pass\n" +
        "  show              print the screen\n" +
        "  help              this list";

    /// <summary>
    /// Parsing and formatting both use the invariant culture, so `wait 0.5` and every printed
    /// decimal use a dot whatever the machine's locale is.
    /// </summary>
    static readonly CultureInfo Inv = CultureInfo.InvariantCulture;

    /// <summary>Applies one typed line. `wait` runs the frames itself (Engine.Run).</summary>
    public static void Apply(string line)
    {
        // A null line does nothing. Program's reader never queues one, but IsWait and Apply both
        // tolerate it.
        if (line == null) return;
        line = line.Trim();
        // Lines starting with # are skipped, so a script of commands fed on standard input can
        // carry its own comments.
        if (line.Length == 0 || line.StartsWith("#")) return;
        // A null separator splits on any whitespace, and RemoveEmptyEntries drops the gaps, so
        // `click   Play` gives two parts. parts[0] always exists because blank lines returned
        // above.
        string[] parts = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
        // Only the verb is lowercased. Names keep their case because Matches compares them
        // exactly.
        string verb = parts[0].ToLowerInvariant();
        string arg = parts.Length > 1 ? parts[1] : null;
        try
        {
            switch (verb)
            {
                case "click": if (Has(parts, 2, "click NAME")) Click(arg); break;
                case "toggle": if (Has(parts, 2, "toggle NAME")) Toggle(arg); break;
                // The name is searched from index verb.Length so the verb itself cannot be
                // mistaken for it. For `type Input hello world`, Input is found at 5, the cut
                // starts at 10, and the trimmed text is `hello world`. With only a name given, the
                // text is empty and the field is cleared.
                case "type":
                    // The text is the rest of the line after the name, spaces included.
                    if (Has(parts, 2, "type NAME TEXT"))
                        Type(arg, line.Substring(line.IndexOf(arg, verb.Length, StringComparison.Ordinal) + arg.Length).Trim());
                    break;
                // A non-numeric index raises FormatException, which the handler below reports.
                case "choose": if (Has(parts, 3, "choose NAME INDEX")) Choose(arg, int.Parse(parts[2], Inv)); break;
                // Point reads parts 1 and 2 as screen pixels with z 0. Any words after Y are
                // ignored, as are extra words after `release` and `escape`.
                case "touch": if (Has(parts, 3, "touch X Y")) Engine.PointerDown(Point(parts)); break;
                case "drag": if (Has(parts, 3, "drag X Y")) Engine.PointerMove(Point(parts)); break;
                case "release": Engine.PointerUp(); break;
                case "escape": Engine.KeyDown(KeyCode.Escape); break;
                // Here Engine.Run plays the seconds at once. Program catches well-formed wait
                // lines with IsWait first and paces its own frame loop instead, so only other wait
                // lines reach this case.
                case "wait": if (Has(parts, 2, "wait SECONDS")) Engine.Run(Seconds(arg)); break;
                case "show": Console.WriteLine(Screen()); break;
                case "help": Console.WriteLine(Help); break;
                // The verb is echoed as typed, before lowercasing.
                default: Console.WriteLine("unknown command '" + parts[0] + "' (type help)"); break;
            }
        }
        catch (FormatException)
        {
            // This covers int.Parse in choose and float.Parse in touch, drag and wait. The whole
            // line is echoed so the bad word can be seen.
            Console.WriteLine("not a number in '" + line + "'");
        }
    }

    /// <summary>Seconds of a `wait` line, for the program that paces input itself.</summary>
    public static bool IsWait(string line, out float seconds)
    {
        seconds = 0;
        string[] parts = (line ?? string.Empty).Trim().Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
        // Exactly two words are required. `wait` alone, or `wait 1 2`, returns false, and Program
        // then hands the line to Apply, which prints usage or runs the wait itself.
        if (parts.Length != 2 || parts[0].ToLowerInvariant() != "wait") return false;
        // A second word that is not a number also returns false, leaving seconds at 0. Apply then
        // reports it as not a number.
        return float.TryParse(parts[1], NumberStyles.Float, Inv, out seconds);
    }

    /// <summary>
    /// Throws FormatException on bad input; Apply catches it.
    /// </summary>
    static float Seconds(string s) { return float.Parse(s, NumberStyles.Float, Inv); }

    /// <summary>
    /// count includes the verb, so Has(parts, 3, ...) needs two arguments. On a short line it
    /// prints the usage and the caller skips the command.
    /// </summary>
    static bool Has(string[] parts, int count, string usage)
    {
        if (parts.Length >= count) return true;
        Console.WriteLine("usage: " + usage);
        return false;
    }

    static Vector3 Point(string[] parts)
    {
        return new Vector3(float.Parse(parts[1], Inv), float.Parse(parts[2], Inv), 0);
    }

    // ------------------------------------------------------------------ UI look-up

    static GameObject Canvas() { return GameObject.Find("Canvas"); }

    /// <summary>
    /// Pre-order, depth-first walk: the node first, then each child's subtree in child order.
    /// Inactive objects are included, so callers test activeInHierarchy themselves.
    /// </summary>
    static IEnumerable<Transform> Tree(Transform t)
    {
        yield return t;
        for (int i = 0; i < t.childCount; i++)
            foreach (var c in Tree(t.GetChild(i))) yield return c;
    }

    static string PathOf(Transform t)
    {
        // Builds the full path from the root down, for example
        // Canvas/MenuPanel/MainPanel/PlayButton.
        return t.parent == null ? t.name : PathOf(t.parent) + "/" + t.name;
    }

    static bool Matches(Transform t, string name)
    {
        // A name matches the object's own name or any whole tail of its path, so
        // `MainPanel/PlayButton` picks out one button. The leading slash keeps `Button` from
        // matching `PlayButton`.
        return t.name == name || PathOf(t).EndsWith("/" + name, StringComparison.Ordinal);
    }

    /// <summary>
    /// Components of type T on objects named NAME, visible ones first. Fields, toggles and
    /// drop-downs may also sit on a child, so a panel's name finds its control; buttons may not.
    /// </summary>
    static List<T> Find<T>(string name) where T : Component
    {
        // Only buttons must carry the component on the named object itself. For the other types a
        // panel's name reaches the control inside it.
        bool inChildren = typeof(T) != typeof(Button);
        var canvas = Canvas();
        // Without a Canvas the list is empty, and callers report the name as not found.
        if (canvas == null) return new List<T>();
        var found = new List<T>();
        // Every object under Canvas is tested, so a shared name such as Label can match many
        // objects and give many results.
        foreach (var t in Tree(canvas.transform).Where(t => Matches(t, name)))
        {
            var c = t.GetComponent<T>();
            if (c == null && inChildren)
                c = Tree(t).Select(x => x.GetComponent<T>()).FirstOrDefault(x => x != null);
            // One component can be reached twice, once as a direct hit and once through an
            // ancestor's subtree search. Contains keeps a single entry.
            if (c != null && !found.Contains(c)) found.Add(c);
        }
        // OrderBy is stable, so active matches come first in tree order, followed by inactive ones
        // in tree order.
        return found.OrderBy(c => c.gameObject.activeInHierarchy ? 0 : 1).ToList();
    }

    static void Click(string name)
    {
        var buttons = Find<Button>(name);
        // A button qualifies only if its object is active and its Button component is enabled.
        // interactable is not consulted.
        var button = buttons.FirstOrDefault(b => b.gameObject.activeInHierarchy && b.enabled);
        if (button != null)
        {
            // The onClick listeners run directly, with no pointer involved.
            button.onClick.Invoke();
            return;
        }
        // The toggle fallback applies only when no button matched at all. A name that matches a
        // hidden or disabled button is reported below instead.
        if (buttons.Count == 0 && Find<Toggle>(name).Count > 0)
        {
            Toggle(name);       // tapping a toggle flips it
            return;
        }
        // The three messages tell no match, an active but disabled button, and a button that
        // exists only on inactive objects apart.
        if (buttons.Count == 0)
            Console.WriteLine("click " + name + ": no such button");
        else if (buttons.Any(b => b.gameObject.activeInHierarchy))
            Console.WriteLine("click " + name + ": not clickable (button disabled)");
        else
            Console.WriteLine("click " + name + ": not clickable (not on screen)");
    }

    /// <summary>
    /// Returns the first active match, or null after printing why. Unlike Click, it does not check
    /// whether the component is enabled.
    /// </summary>
    static T Visible<T>(string name, string what) where T : Component
    {
        var found = Find<T>(name);
        var c = found.FirstOrDefault(x => x.gameObject.activeInHierarchy);
        if (c == null)
            Console.WriteLine(what + " " + name + ": " + (found.Count == 0 ? "no such " + what : "not on screen"));
        return c;
    }

    static void Toggle(string name)
    {
        var t = Visible<Toggle>(name, "toggle");
        // This flips the current state, so two `toggle` lines in a row restore it.
        if (t != null) t.isOn = !t.isOn;
    }

    static void Type(string name, string text)
    {
        var f = Visible<InputField>(name, "field");
        if (f == null) return;
        // The text is set before onEndEdit fires, so a listener that reads the field rather than
        // its argument sees the same value.
        f.text = text;
        f.onEndEdit.Invoke(text);
    }

    static void Choose(string name, int index)
    {
        var d = Visible<Dropdown>(name, "drop-down");
        if (d == null) return;
        // Indexes run from 0 to the option count minus one. The four-option spinnerSizeFactor
        // drop-down accepts 0 to 3.
        if (index < 0 || index >= d.options.Count)
        {
            Console.WriteLine("choose " + name + ": no option " + index);
            return;
        }
        // Choosing the option already shown is reported and skipped, so no change is signalled.
        if (d.value == index)
        {
            Console.WriteLine("choose " + name + ": option " + index + " is already chosen");
            return;
        }
        d.value = index;    // raises onValueChanged
    }

    // ------------------------------------------------------------------ show

    /// <summary>
    /// The screen as text: a status line, the visible HUD (panels, texts, buttons, toggles,
    /// fields), then the world (spinner, enemies, projectiles, loot, background).
    /// </summary>
    public static string Screen()
    {
        var sb = new StringBuilder();
        // Without a TTGameFlow, as in the boot scene, only a header line is printed.
        var flow = UnityEngine.Object.FindObjectOfType<TTGameFlow>();
        if (flow == null)
        {
            sb.AppendLine("== screen: no game scene ==");
            return sb.ToString().TrimEnd();
        }
        // Any of these may be missing. Each status part below is added only when its source
        // exists, so the status line can be empty.
        var scores = UnityEngine.Object.FindObjectOfType<TTScoreManager>();
        var coins = UnityEngine.Object.FindObjectOfType<TTCurrencyManager>();
        var data = UnityEngine.Object.FindObjectOfType<TTDataHolder>();
        var player = UnityEngine.Object.FindObjectOfType<PlayerState>();
        var audio = UnityEngine.Object.FindObjectOfType<TTAudioManager>();

        // The HUD's menu state is private; it is read here only to print it.
        var stateField = typeof(TTHudManager).GetField("state", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static);
        // A missing field prints `?`. GetValue(null) works because the field was looked up as
        // static.
        string menu = stateField != null ? Convert.ToString(stateField.GetValue(null)) : "?";
        // For example, `== screen: flow X, menu Y, time scale 0.5 ==`. The scale shows at most two
        // decimals.
        sb.AppendLine(string.Format(Inv, "== screen: flow {0}, menu {1}, time scale {2:0.##} ==", flow.State, menu, Time.timeScale));
        var status = new List<string>();
        if (scores != null) status.Add("score " + scores.Score + ", best " + scores.BestScore);
        if (coins != null) status.Add("coins " + coins.HowMuch());
        if (data != null && data.currentLevel != null) status.Add("level " + data.currentLevel.name);
        // Health and its maximum show one decimal at most, for example `health 80/100` or `health
        // 72.5/100`.
        if (player != null && data != null && data.currentGeneralData != null)
            status.Add(string.Format(Inv, "health {0:0.#}/{1:0.#}", player.Health, data.currentGeneralData.maxHealth));
        if (player != null)
        {
            var boosts = new List<string>();
            if (player.isMagnetBoostActive) boosts.Add("magnet");
            if (player.isExtraLifeBoostActive) boosts.Add("extra life");
            if (player.isDoubleCoinBoostActive) boosts.Add("double coins");
            if (boosts.Count > 0) status.Add("boosts " + string.Join("+", boosts));
        }
        if (audio != null && audio.audioSource != null && audio.audioSource.clip != null)
            status.Add("music " + audio.audioSource.clip.name + (audio.audioSource.isPlaying ? "" : " (stopped)"));
        // Parts are joined with ` | `.
        sb.AppendLine(string.Join(" | ", status));

        sb.AppendLine("hud:");
        var canvas = Canvas();
        // Each direct child of Canvas starts at depth 1, that is two spaces of indent. Describe
        // drops subtrees that show nothing.
        if (canvas != null)
            for (int i = 0; i < canvas.transform.childCount; i++)
                Describe(canvas.transform.GetChild(i), 1, sb);

        sb.AppendLine("world:");
        World(sb, player);
        // TrimEnd removes the final newline left by AppendLine.
        return sb.ToString().TrimEnd();
    }

    /// <summary>An image whose picture the game swapped (a skin preview) is worth naming.</summary>
    static string Picture(Transform t)
    {
        var img = t.GetComponent<Image>();
        // Only a leaf Image whose sprite name differs from its object's name counts. Scenes names
        // each sprite after its object, so untouched images stay silent.
        return img != null && img.sprite != null && img.sprite.name != t.name && t.childCount == 0 ? img.sprite.name : null;
    }

    static bool Interesting(Transform t)
    {
        return Picture(t) != null || t.GetComponent<Text>() != null || t.GetComponent<Button>() != null || t.GetComponent<Toggle>() != null
            || t.GetComponent<InputField>() != null || t.GetComponent<Dropdown>() != null || t.GetComponent<Slider>() != null;
    }

    static bool HasVisibleContent(Transform t)
    {
        // An inactive object hides its whole subtree. Otherwise the result is true as soon as the
        // object or any descendant is interesting, so empty layout holders are not printed.
        if (!t.gameObject.activeInHierarchy) return false;
        if (Interesting(t)) return true;
        for (int i = 0; i < t.childCount; i++)
            if (HasVisibleContent(t.GetChild(i))) return true;
        return false;
    }

    /// <summary>
    /// Newlines become spaces, so each item stays on one output line. Null prints as "".
    /// </summary>
    static string Quote(string s) { return "\"" + (s ?? string.Empty).Replace("\n", " ") + "\""; }

    static string Label(Transform t)
    {
        // Only a direct child named Label counts, and only while active. Btn, Tgl and Marker in
        // Scenes create that child.
        var label = t.Find("Label");
        var text = label != null ? label.GetComponent<Text>() : null;
        return text != null && label.gameObject.activeInHierarchy ? " " + Quote(text.text) : string.Empty;
    }

    static bool OffScreen(Transform t)
    {
        var p = t.position;
        // World position is compared with the screen size. This works because HUD nodes are placed
        // in screen pixels.
        return p.x < 0 || p.x > UnityEngine.Screen.width || p.y < 0 || p.y > UnityEngine.Screen.height;
    }

    static void Describe(Transform t, int depth, StringBuilder sb)
    {
        if (!HasVisibleContent(t)) return;
        string pad = new string(' ', depth * 2);
        // Panels slide off screen rather than hide; only the sliding levels (panels and their
        // direct parts) are checked, item layouts inside them are not.
        string off = depth <= 2 && OffScreen(t) ? " (off screen)" : string.Empty;
        var button = t.GetComponent<Button>();
        var toggle = t.GetComponent<Toggle>();
        var field = t.GetComponent<InputField>();
        var drop = t.GetComponent<Dropdown>();
        var slider = t.GetComponent<Slider>();
        var text = t.GetComponent<Text>();
        if (button != null)
        {
            // For example, `[PlayButton] "Play"`, with ` (disabled)` added when the Button
            // component is off.
            sb.AppendLine(pad + "[" + t.name + "]" + Label(t) + (button.enabled ? "" : " (disabled)") + off);
            // A button's caption is its label; other children (skin item markers) are listed.
            for (int i = 0; i < t.childCount; i++)
                if (t.GetChild(i).name != "Label") Describe(t.GetChild(i), depth + 1, sb);
            // Returning here keeps the button's Label from being printed a second time as a plain
            // node.
            return;
        }
        if (toggle != null)
        {
            // For example, `<MusicToggle on> "Music"`. The toggle's children are not described.
            sb.AppendLine(pad + "<" + t.name + " " + (toggle.isOn ? "on" : "off") + ">" + Label(t) + off);
            return;
        }
        if (field != null)
        {
            sb.AppendLine(pad + t.name + " field " + Quote(field.text) + off);
            return;
        }
        if (drop != null)
        {
            // A value outside the options prints `?`. The debug drop-down prints `Dropdown
            // drop-down "1" of 0.75|1|1.25|1.5`.
            string chosen = drop.value >= 0 && drop.value < drop.options.Count ? drop.options[drop.value].text : "?";
            sb.AppendLine(pad + t.name + " drop-down " + Quote(chosen) + " of " + string.Join("|", drop.options.Select(o => o.text)) + off);
            return;
        }
        if (slider != null)
        {
            // The value is printed with up to three decimals.
            sb.AppendLine(pad + t.name + string.Format(Inv, " slider {0:0.###}", slider.value) + off);
            return;
        }
        if (Picture(t) != null)
        {
            sb.AppendLine(pad + t.name + " shows " + Picture(t) + off);
            return;
        }
        // A text object with children falls through, printing its own text and then recursing.
        if (text != null && t.childCount == 0)
        {
            sb.AppendLine(pad + t.name + " " + Quote(text.text) + off);
            return;
        }
        string extra = text != null ? " " + Quote(text.text) : string.Empty;
        // Objects named Label are not printed themselves, but the loop below still describes their
        // children.
        if (t.name != "Label") sb.AppendLine(pad + t.name + extra + Effects(t) + off);
        for (int i = 0; i < t.childCount; i++)
            Describe(t.GetChild(i), depth + 1, sb);
    }

    /// <summary>Extra facts for the few panels whose look is not words: fills, flashes, dials.</summary>
    static string Effects(Transform t)
    {
        var parts = new List<string>();
        var meter = t.GetComponent<SpeedMeter>();
        if (meter != null)
            parts.Add(string.Format(Inv, "dial {0:0}deg, flash {1:0.##}", meter.currentAngle, meter.bg != null ? meter.bg.color.a : 0));
        var bar = t.GetComponent<LevelUnlockProgressBar>();
        if (bar != null)
        {
            // This follows the LevelUnlockBar/BG/FillPanel layout that Scenes builds. If either
            // level is missing, no fill is shown.
            var fill = t.Find("BG") != null ? t.Find("BG").Find("FillPanel") : null;
            var img = fill != null ? fill.GetComponent<Image>() : null;
            if (img != null) parts.Add(string.Format(Inv, "fill {0:0.##}", img.fillAmount));
        }
        // With no facts the result is empty. Otherwise it is, for example, ` (fill 0.4)`.
        return parts.Count == 0 ? string.Empty : " (" + string.Join(", ", parts) + ")";
    }

    static string At(Transform t)
    {
        var p = t.position;
        // World position is given to one decimal. The screen pixel is added when a main camera
        // exists.
        string s = string.Format(Inv, "at ({0:0.0}, {1:0.0})", p.x, p.y);
        var cam = Camera.main;
        if (cam != null)
        {
            // With Scenes' camera (orthographic size 8, 1280 pixels high, so 80 pixels a unit,
            // centred on 0 0), world (0, 0) prints `screen 360 640`.
            var sp = cam.WorldToScreenPoint(p);
            s += string.Format(Inv, " screen {0:0} {1:0}", sp.x, sp.y);
        }
        return s;
    }

    /// <summary>
    /// Removes the suffix that instantiated copies carry, so an enemy prints as Charger.
    /// </summary>
    static string Clean(string name) { return (name ?? string.Empty).Replace("(Clone)", string.Empty).Trim(); }

    static void World(StringBuilder sb, PlayerState player)
    {
        var overlay = UnityEngine.Object.FindObjectOfType<CameraHitOverlayEffect>();
        // Alphas at or below 0.001 count as clear, so a fade that has nearly ended prints nothing.
        if (overlay != null && overlay.img != null && overlay.img.color.a > 0.001f)
            sb.AppendLine(string.Format(Inv, "  screen overlay tinted, alpha {0:0.##}", overlay.img.color.a));

        if (player != null && player.spinner != null)
        {
            var s = player.spinner;
            if (!s.activeInHierarchy)
                sb.AppendLine("  spinner hidden");
            else
            {
                var spin = s.GetComponent<SpinAbility>();
                var models = new List<string>();
                // Skip(1) drops the spinner root. Active descendants with a SpriteRenderer are
                // listed, such as the skin model or YannyModel.
                foreach (var t in Tree(s.transform).Skip(1))
                    if (t.gameObject.activeInHierarchy && t.GetComponent<SpriteRenderer>() != null) models.Add(t.name);
                var anim = spin != null ? spin.spinAnimator : null;
                sb.AppendLine(string.Format(Inv, "  spinner {0} size {1:0.##}, shows {2}, spin {3:0.#}", At(s.transform),
                    s.transform.localScale.x, string.Join("+", models), anim != null ? anim.GetFloat("Speed") : 0));
                var magnet = s.GetComponentInChildren<MagnetHolder>();
                // The magnet is reported only while its scale differs from 1 or its particles are
                // active.
                if (magnet != null && (magnet.transform.localScale.x != 1 || (magnet.magnetParticles != null && magnet.magnetParticles.activeInHierarchy)))
                    sb.AppendLine(string.Format(Inv, "  magnet field x{0:0.##}{1}", magnet.transform.localScale.x,
                        magnet.magnetParticles != null && magnet.magnetParticles.activeInHierarchy ? " with particles" : ""));
            }
        }
        var hint = UnityEngine.Object.FindObjectOfType<MoveDragAbility>();
        if (hint != null && hint.hintObj != null && hint.hintObj.activeInHierarchy)
            sb.AppendLine("  hint shown: drag the spinner");

        foreach (var e in UnityEngine.Object.FindObjectsOfType<EnemyBehaviour>())
        {
            var body = e.transform.Find("EnemyObject");
            // Scenes' Enemy puts the visible body under EnemyObject. An inactive body reads as
            // appearing, and an active Shield beneath it adds `shield up`.
            string state = body != null && !body.gameObject.activeSelf ? "appearing" : "active";
            var shield = body != null ? body.Find("Shield") : null;
            if (shield != null && shield.gameObject.activeSelf) state += ", shield up";
            sb.AppendLine("  enemy " + Clean(e.name) + " " + At(e.transform) + " " + state);
        }
        foreach (var x in UnityEngine.Object.FindObjectsOfType<ThrownSpearBehaviour>())
            sb.AppendLine("  spear " + At(x.transform));
        foreach (var x in UnityEngine.Object.FindObjectsOfType<ThrownBombBehaviour>())
            sb.AppendLine("  bomb " + At(x.transform));
        foreach (var x in UnityEngine.Object.FindObjectsOfType<ExplosionBehaviour>())
            sb.AppendLine("  explosion " + At(x.transform));
        foreach (var r in UnityEngine.Object.FindObjectsOfType<RewardHolder>())
            sb.AppendLine("  loot " + (r.CompareTag("RewardEnergy") ? "energy" : "coin") + " " + r.value + " " + At(r.transform) + (r.IsMagnetized ? " magnetized" : ""));
        var bg = UnityEngine.Object.FindObjectOfType<Background>();
        if (bg != null)
            foreach (Transform t in bg.transform)
                if (t.name.StartsWith("BG_") && t.gameObject.activeInHierarchy)
                    sb.AppendLine("  background " + Clean(t.name) + " " + At(t));
    }
}
