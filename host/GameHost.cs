// The Unity player's part: boots the registered scenes, runs frames and plays an input script, one command a line:
//   wait SECONDS | frames N | press ACTION | hold ACTION [VALUE] | release ACTION | key KEYCODE | type TEXT |
//   click NAME | select NAME INDEX | hover NAME|none | enable NAME [COMPONENT] | disable NAME [COMPONENT] |
//   controller mouse|keyboard|joystick | focus on|off | screen
// `screen` prints what a player would see, one item a line (text:, button:, camera:, cursor:, state:, player:, timeScale:).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using Cinemachine;
using Microsoft.MixedReality.Toolkit.Experimental.UI;
using Rewired;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Object = UnityEngine.Object;

/// <summary>
/// Drives the game without a player and records what a player would see. Boot resets the engine,
/// sets a 1920x1080 screen, centres the mouse, registers the scenes, starts "MainMenu" and runs one
/// frame; it must come before the other calls. Frames and Wait advance time, and after each frame
/// the pointer leaves any hovered element that is gone or blocked. RunScript feeds script lines to
/// Execute, which splits out a command word and maps it onto the host hooks of ReInput, Input and
/// the EventSystem; most commands then run one frame so their effect is applied. Screen only reads
/// state and builds a text snapshot.
/// </summary>
public static class GameHost
{
    /// <summary>
    /// The invariant culture makes "0.5" parse and numbers print with a '.' whatever the machine's
    /// locale.
    /// </summary>
    static readonly CultureInfo Inv = CultureInfo.InvariantCulture;

    public static void Boot(string dataFolder = null, string cloudFolder = null)
    {
        // Reset comes first, so a second Boot starts clean; it also clears SceneBuilder's shared
        // assets through Engine.OnReset.
        Engine.Reset();
        if (dataFolder != null) Application.persistentDataPath = dataFolder;
        if (cloudFolder != null) Unity.Services.Core.UnityServices.StoreFolder = cloudFolder;
        UnityEngine.Screen.SetResolution(1920, 1080, true);
        // The centre of the 1920x1080 screen set just above.
        Input.mousePosition = new Vector3(960, 540, 0);
        Physics.IgnoreLayerCollision(8, 10); // the player passes through the ink painter's collider
        Scenes.Register();
        Engine.Start("MainMenu");
        // One frame runs so that MainMenu's objects are live before any command.
        Engine.Frame();
    }

    public static void Frames(int n)
    {
        // Stops early once the game quits, even partway through n.
        for (int i = 0; i < n && !Engine.Quit; i++)
        {
            Engine.Frame();
            LeaveHidden();
        }
    }

    /// <summary>The pointer leaves an element that is gone or no longer hit (as the input module's raycast would find).</summary>
    static void LeaveHidden()
    {
        var es = EventSystem.current;
        if (es == null) return;
        var over = es.HostPointer.pointerEnter;
        // `is null` catches a real null; the `== null` below uses Unity's equality, which also
        // holds for an object destroyed since the pointer entered it.
        if (over is null) return;
        if (over == null || !over.activeInHierarchy || !CanvasGroup.AllowsInteraction(over, true))
            es.HostPointerMove(null, es.HostPointer.position);
    }

    /// <summary>
    /// Worked example with a frame length of 0.02: 0.5 s gives 25 frames, while 0.01 s gives 0.5,
    /// which RoundToInt rounds to 0, so no frame runs.
    /// </summary>
    public static void Wait(float seconds) => Frames(Mathf.RoundToInt(seconds / Engine.FrameLength));

    public static void RunScript(TextReader script, TextWriter output)
    {
        string line;
        while (!Engine.Quit && (line = script.ReadLine()) != null) Execute(line, output);
        // Marks that the game ended before the script ran out.
        if (Engine.Quit) output.WriteLine("quit");
        output.Flush();
    }

    public static void Execute(string line, TextWriter output)
    {
        line = line.Trim();
        // Blank lines and lines starting with # are skipped.
        if (line.Length == 0 || line.StartsWith("#")) return;
        int sp = line.IndexOf(' ');
        string cmd = sp < 0 ? line : line.Substring(0, sp);
        string arg = sp < 0 ? "" : line.Substring(sp + 1).Trim();
        // Runs of spaces collapse, so "hold  Jump   0.5" gives ["Jump", "0.5"].
        string[] args = arg.Length == 0 ? new string[0] : arg.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        try
        {
            switch (cmd)
            {
                case "wait": Wait(float.Parse(arg, Inv)); break;
                case "frames": Frames(int.Parse(arg, Inv)); break;
                // press taps the action and runs a frame. hold runs none and keeps the action
                // held, at 1 unless a value is given, until a release.
                case "press": ReInput.HostTap(args[0]); Frames(1); break;
                case "hold":
                    ReInput.HostPress(args[0], args.Length > 1 ? float.Parse(args[1], Inv) : 1f);
                    break;
                case "release": ReInput.HostRelease(args[0]); break;
                // The key name is matched case-insensitively against KeyCode.
                case "key": Input.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), arg, true)); Frames(1); break;
                // The literal two-character sequences \n and \b become a newline and a backspace.
                case "type": Type(arg.Replace("\\n", "\n").Replace("\\b", "\b"), output); Frames(1); break;
                case "click":
                    {
                        // Prefers a button that can be used, but takes an unusable one of that
                        // name if no usable one exists.
                        var b = FindActive<Button>(arg, true);
                        if (b == null) { output.WriteLine("error: no clickable button " + arg); break; }
                        EventSystem.current.HostPointerClick(b.gameObject);
                        Frames(1);
                        break;
                    }
                case "select":
                    {
                        var d = FindActive<TMP_Dropdown>(args[0], false);
                        if (d == null) { output.WriteLine("error: no dropdown " + args[0]); break; }
                        // The dropdown's value is set directly, not through clicks.
                        d.value = int.Parse(args[1], Inv);
                        Frames(1);
                        break;
                    }
                case "hover":
                    {
                        GameObject target = null;
                        if (arg != "none")
                        {
                            target = FindActive<Transform>(arg, false)?.gameObject;
                            if (target == null) { output.WriteLine("error: no object " + arg); break; }
                        }
                        // With "none", the pointer moves to the origin with no target; otherwise
                        // the target's position becomes the mouse position.
                        Vector3 p = target != null ? target.transform.position : new Vector3(0, 0, 0);
                        Input.mousePosition = p;
                        EventSystem.current?.HostPointerMove(target, p);
                        Frames(1);
                        break;
                    }
                case "enable": case "disable": Tick(args, cmd == "enable", output); break;
                case "controller":
                    // Anything other than joystick or keyboard, a typo included, selects the
                    // mouse.
                    ReInput.HostSetController(arg == "joystick" ? ControllerType.Joystick
                        : arg == "keyboard" ? ControllerType.Keyboard : ControllerType.Mouse);
                    Frames(1);
                    break;
                // Any argument but "off" turns focus on; screen below runs no frame.
                case "focus": Engine.SetFocus(arg != "off"); Frames(1); break;
                case "screen": output.Write(Screen()); break;
                default: output.WriteLine("error: unknown command " + line); break;
            }
        }
        catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException || e is ArgumentException || e is OverflowException)
        {
            // Covers bad numbers, missing arguments (for example "press" alone indexes an empty
            // array), unknown key names and overflow; other exceptions still propagate.
            output.WriteLine("error: bad command " + line);
        }
        output.Flush();
    }

    /// <summary>Types into the selected input field, or the on-screen keyboard's field when a pad shows it.</summary>
    static void Type(string text, TextWriter output)
    {
        // A focused input field takes the text first, then a visible on-screen keyboard; otherwise
        // an error line is written.
        var selected = EventSystem.current != null ? EventSystem.current.currentSelectedGameObject : null;
        var field = selected != null ? selected.GetComponent<TMP_InputField>() : null;
        if (field != null && field.isFocused) { field.HostType(text); return; }
        var pad = NonNativeKeyboard.Instance;
        if (pad != null && pad.isActiveAndEnabled) { pad.AppendValue(text); return; }
        output.WriteLine("error: no input field selected");
    }

    /// <summary>Ticks an object (active) or one of its components (enabled) on or off, as one does in the Unity editor.</summary>
    static void Tick(string[] args, bool on, TextWriter output)
    {
        GameObject go = null;
        // Passing true includes inactive objects, so a disabled object can be ticked back on; the
        // first object with the name wins.
        foreach (var t in Object.FindObjectsOfType<Transform>(true))
            if (t.gameObject.name == args[0]) { go = t.gameObject; break; }
        if (go == null) { output.WriteLine("error: no object " + args[0]); return; }
        if (args.Length == 1) { go.SetActive(on); return; }
        // Only Behaviours are matched, by short type name, so colliders and renderers are not
        // found.
        foreach (var b in go.GetComponents<Behaviour>())
            if (b.GetType().Name == args[1]) { b.enabled = on; return; }
        output.WriteLine("error: no component " + args[1] + " on " + args[0]);
    }

    /// <summary>The component T on an active object of that name (for buttons, the usable one first).</summary>
    static T FindActive<T>(string name, bool usable) where T : Component
    {
        T found = null;
        // Without the true flag, FindObjectsOfType skips inactive objects, and the hierarchy check
        // below filters further.
        foreach (var c in Object.FindObjectsOfType<T>())
        {
            if (c.gameObject.name != name || !c.gameObject.activeInHierarchy) continue;
            if (!usable || (c is Selectable s && IsUsable(s))) return c;
            // Remembers the first name match, returned if no usable one turns up.
            found ??= c;
        }
        return found;
    }

    /// <summary>
    /// A button counts as usable when it is active and interactable and its canvas groups allow
    /// interaction.
    /// </summary>
    static bool IsUsable(Selectable s) => s.IsActive() && s.IsInteractable() && CanvasGroup.AllowsInteraction(s.gameObject);

    static bool IsVisible(Graphic g)
    {
        // A graphic is hidden if it is disabled, has zero alpha or zero inherited canvas-group
        // alpha, or if any ancestor canvas is disabled.
        if (!g.isActiveAndEnabled || g.color.a <= 0f || CanvasGroup.GetInheritedAlpha(g.gameObject) <= 0f) return false;
        for (Transform t = g.transform; t != null; t = t.parent)
        {
            var canvas = t.GetComponent<Canvas>();
            if (canvas != null && !canvas.enabled) return false;
        }
        return true;
    }

    /// <summary>
    /// Rounds to a whole number, so 12.6 prints as "13".
    /// </summary>
    static string R(float v) => Mathf.RoundToInt(v).ToString(Inv);

    public static string Screen()
    {
        var sb = new StringBuilder();
        var lines = new List<string>();
        foreach (var g in Object.FindObjectsOfType<Graphic>())
        {
            // Only TextMeshPro and legacy Text graphics carry text; their line breaks print as " /
            // ".
            string s = g is TMP_Text tmp ? tmp.text : g is Text txt ? txt.text : null;
            if (string.IsNullOrWhiteSpace(s) || !IsVisible(g)) continue;
            sb.Append("text: ").Append(s.Trim().Replace("\r", "").Replace("\n", " / ")).Append('\n');
        }
        foreach (var b in Object.FindObjectsOfType<Button>())
            if (IsUsable(b)) sb.Append("button: ").Append(b.gameObject.name).Append('\n');

        CinemachineBrain brain = null;
        // The first active brain decides the camera line, and "none" appears when there is no
        // brain or no live camera.
        foreach (var br in Object.FindObjectsOfType<CinemachineBrain>()) if (br.isActiveAndEnabled) { brain = br; break; }
        string cam = brain?.ActiveVirtualCamera?.Name ?? "none";
        sb.Append("camera: ").Append(cam).Append(brain != null && brain.IsBlending ? " (blending)" : "").Append('\n');
        sb.Append("cursor: ").Append(Cursor.lockState).Append(Cursor.visible ? ", visible" : ", hidden").Append('\n');
        sb.Append("state: ").Append(GameState.Instance != null ? GameState.Instance.currentState.ToString() : "none").Append('\n');

        var pm = PlayerManager.Instance;
        // The player line needs the manager, its Rigidbody and the player state; otherwise it
        // reads "none".
        if (pm != null && pm.rb != null && PlayerState.Instance != null)
        {
            Vector3 p = pm.rb.position, v = pm.rb.velocity;
            sb.Append("player: ").Append(PlayerState.Instance.currentState)
              .Append(" at (").Append(R(p.x)).Append(", ").Append(R(p.y)).Append(", ").Append(R(p.z)).Append(")")
              .Append(" speed ").Append(R(v.magnitude)).Append('\n');
        }
        else sb.Append("player: none\n");
        // Time scale is rounded to two decimals.
        sb.Append("timeScale: ").Append(Math.Round(Time.timeScale, 2).ToString(Inv)).Append('\n');
        return sb.ToString();
    }
}
