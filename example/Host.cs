// The host's commands: the mouse over a named object, presses and releases, keys, the on-screen
// keyboard, waiting, and a look at the state (show). Each command runs the frames it needs.
using System;
using System.IO;
using System.Linq;
using UnityEngine;

public sealed class Host
{
    /// <summary>
    /// Runs one frame; the callback from Program also sleeps Time.deltaTime, so every frame a
    /// command runs takes real time.
    /// </summary>
    readonly Action frame;
    readonly TextWriter output;

    public Host(Action frame, TextWriter output) { this.frame = frame; this.output = output; }

    public void Run(string line)
    {
        // Splits at the first space only: "type BILLY GOAT" gives the command "type" and the
        // argument "BILLY GOAT". A blank line trims to "", which the first case ignores.
        var words = line.Trim().Split(' ', 2);
        string argument = words.Length > 1 ? words[1] : "";
        switch (words[0])
        {
            case "": break;
            // Runs two frames, the first with the button down and the second with it up. A missing
            // or off-screen object presses nothing.
            case "click": if (Aim(argument)) { Mouse(true); Mouse(false); } break;
            case "press": if (Aim(argument)) Mouse(true); break;
            // Moves the mouse only, so a button held by press stays held.
            case "move": if (Aim(argument)) frame(); break;
            case "release": Mouse(false); break;
            case "key":
                // Enum.TryParse is case-sensitive here: "UpArrow" is accepted and "uparrow" is
                // refused.
                if (Enum.TryParse(argument, out KeyCode key)) { Input.PressKey(key); frame(); }
                else output.WriteLine("unknown key: " + argument);
                break;
            case "type":
            case "done":
                if (iPhoneKeyboard.current == null) { output.WriteLine("no keyboard is open"); break; }
                // type replaces the keyboard's whole text rather than appending to it.
                if (words[0] == "type") iPhoneKeyboard.current.text = argument; else iPhoneKeyboard.current.done = true;
                frame();
                break;
            case "wait":
                if (!float.TryParse(argument, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out float seconds)) { output.WriteLine("wait takes seconds: " + argument); break; }
                // Adds up deltaTime until it reaches the seconds. At 0.02 a frame, "wait 0.1" runs
                // about five frames, and float rounding can add one more. Zero or a negative value
                // runs none.
                for (float t = 0; t < seconds; t += Time.deltaTime) frame();
                break;
            case "show": Show(); break;
            default: output.WriteLine("unknown command: " + words[0]); break;
        }
    }

    // The mouse over the object, in screen coordinates; a mouse points only within the screen.
    bool Aim(string name)
    {
        // Sees only objects that are in the scene and active in the hierarchy, and takes the first
        // exact name match, so prefabs and hidden objects are reported as missing.
        var target = GameObject.Find(name);
        if (target == null) { output.WriteLine("no object named " + name); return false; }
        var point = Camera.main.WorldToScreenPoint(target.transform.position);
        if (!OnScreen(point)) { output.WriteLine(name + " is off screen"); return false; }
        Input.mousePosition = point;
        return true;
    }

    /// <summary>
    /// Points exactly on an edge count as on screen.
    /// </summary>
    static bool OnScreen(Vector3 point) => point.x >= 0 && point.x <= Screen.width && point.y >= 0 && point.y <= Screen.height;

    void Mouse(bool pressed) { Input.SetMouseButton(pressed); frame(); }

    void Show()
    {
        var camera = Camera.main;
        var music = camera.GetComponent<AudioSource>();
        output.WriteLine("camera " + camera.transform.position);
        // The volume shows at most two decimals, so 0.333 prints as 0.33. A clip of null prints an
        // empty name.
        output.WriteLine($"music {music.clip?.name} volume {music.volume:0.##} {(music.isPlaying ? "playing" : "stopped")}");
        // SceneObjects also holds inactive objects, hence the filter. Newlines become spaces so
        // that each text stays on one output line.
        foreach (var o in Engine.SceneObjects.Where(o => o.activeInHierarchy))
        {
            var text = o.GetComponent<TextMesh>();
            if (text != null && text.text != "" && OnScreen(camera.WorldToScreenPoint(o.transform.position)))
                output.WriteLine($"text {o.name}: {text.text.Replace("\n", " ")}");
        }
        output.WriteLine("prefs " + string.Join(", ", PlayerPrefs.All));
        foreach (var url in Application.openedURLs) output.WriteLine("opened " + url);
        if (iPhoneKeyboard.current != null && !iPhoneKeyboard.current.done) output.WriteLine("keyboard " + iPhoneKeyboard.current.text);
        // Counts every scene object per tag, active or not, and skips Untagged; three objects
        // tagged Guard print "Guard 3".
        output.WriteLine("tags " + string.Join(", ", Engine.SceneObjects.Where(o => o.tag != "Untagged").GroupBy(o => o.tag).Select(g => g.Key + " " + g.Count())));
    }
}
