using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

// The start's command loop: builds the first scene, runs frames, reads the typed commands of README.md.
public class Session
{
    readonly TextWriter output;

    public Session(TextWriter output) { this.output = output; }

    /// <summary>
    /// Host.Reset comes first so every session starts from a fresh host before any scene is built.
    /// </summary>
    public void Start()
    {
        Host.Reset();
        // the launcher scene boots the online library and loads the save before the game scene wakes
        Host.BeginScene();
        Scene.Launcher();
        Host.EndScene();
        // One frame runs between the two scenes, so the launcher's first update has happened
        // before the game scene is built.
        Host.Frame();
        Host.BeginScene();
        Scene.Build();
        Host.EndScene();
        // the main menu shows once the game has read its DB: GameDB's first GAME_SETTING_UPDATE is a job of the online
        // library, which runs its jobs every 0.05 s (LoopAppUnity.Boot)
        Host.Run(0.05f);
        Scene.MenuMain.SetActive(true);
        Host.Frame();
    }

    /// <summary>
    /// Invariant culture, so "0.5" parses the same on every machine locale. Text that is not a
    /// number throws FormatException.
    /// </summary>
    static float Number(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }

    // Runs one typed command; returns false once the game should end.
    public bool Exec(string line)
    {
        // Repeated spaces collapse. A blank line yields no words and keeps the session running.
        string[] words = line.Trim().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0) return true;
        switch (words[0])
        {
            case "tap":
                // With fewer than two coordinates the tap lands at the screen centre (1920x1080
                // gives 960 540). "tap 10" ignores the 10.
                float x = words.Length > 2 ? Number(words[1]) : Screen.width / 2f, y = words.Length > 2 ? Number(words[2]) : Screen.height / 2f;
                // a full-screen button takes the touch too, as the event system would
                Button under = Scene.FullScreen.FirstOrDefault(b => b.gameObject.activeInHierarchy && b.interactable);
                Host.Tap(x, y);
                if (under != null) under.onClick.Invoke();
                output.WriteLine("tapped " + x + " " + y);
                break;
            case "drag":
                // Needs four numbers. Fewer throw IndexOutOfRangeException.
                Host.Drag(Number(words[1]), Number(words[2]), Number(words[3]), Number(words[4]));
                output.WriteLine("dragged");
                break;
            case "click":
                // Cutting the five letters of "click" keeps the rest whole, so a path may contain
                // spaces.
                output.WriteLine(Click(line.Trim().Substring(5).Trim()));
                break;
            case "key":
                // The key name is matched case-insensitively. An unknown name throws
                // ArgumentException.
                Host.Key((KeyCode)Enum.Parse(typeof(KeyCode), words[1], true));
                output.WriteLine("key " + words[1]);
                break;
            case "wait":
                Host.Run(Number(words[1]));
                output.WriteLine("waited " + words[1] + " s");
                break;
            case "show":
                Show();
                break;
            case "pause":
                Host.Pause(true);
                output.WriteLine("paused");
                break;
            case "resume":
                Host.Pause(false);
                // One frame runs so the unpaused state is visible.
                Host.Frame();
                output.WriteLine("resumed");
                break;
            case "quit":
                Host.Quit();
                output.WriteLine("quit");
                return false;
            default:
                output.WriteLine("unknown command: " + words[0]);
                break;
        }
        // Checked after every command, so a quit raised by the game itself, such as from a clicked
        // button, also ends the loop.
        if (Host.QuitRequested)
        {
            Host.Quit();
            output.WriteLine("the game quit");
            return false;
        }
        return true;
    }

    /// <summary>
    /// Root-first names joined by '/', e.g. "Canvas/Menu/Play".
    /// </summary>
    public static string PathOf(GameObject go)
    {
        string path = go.name;
        for (Transform t = go.transform.parent; t != null; t = t.parent) path = t.name + "/" + path;
        return path;
    }

    public static GameObject Find(string path)
    {
        // When two objects share a path, the first in SceneObjects wins.
        return Host.SceneObjects.FirstOrDefault(g => PathOf(g) == path);
    }

    string Click(string path)
    {
        GameObject go = Find(path);
        if (go == null) return "no object " + path;
        Toggle toggle = go.GetComponent<Toggle>();
        // A Toggle is handled before a Button on the same object.
        if (toggle != null && go.activeInHierarchy && toggle.interactable)
        {
            toggle.isOn = !toggle.isOn;
            Host.Frame();
            return path + (toggle.isOn ? " on" : " off");
        }
        Button b = go.GetComponent<Button>();
        if (b == null || !go.activeInHierarchy) return path + " is not an active button";
        if (!b.interactable) return path + " is not interactable";
        b.onClick.Invoke();
        Host.Frame();
        return "clicked " + path;
    }

    // Each active UI object with its Text or Slider value, and whether its Button is interactable.
    void Show()
    {
        // Iterates a list copy of SceneObjects.
        foreach (GameObject go in Host.SceneObjects.ToList())
        {
            if (!go.activeInHierarchy) continue;
            Text t = go.GetComponent<Text>();
            // A disabled Text counts as absent.
            if (t != null && !t.enabled) t = null;
            Button b = go.GetComponent<Button>();
            Toggle toggle = go.GetComponent<Toggle>();
            Slider slider = go.GetComponent<Slider>();
            if (t == null && b == null && toggle == null && slider == null) continue;
            string s = PathOf(go);
            if (t != null) s += ": \"" + t.text + "\"";
            // At most two decimals: 0.3333 prints "0.33".
            if (slider != null) s += ": " + slider.value.ToString("0.##", CultureInfo.InvariantCulture);
            if (toggle != null) s += toggle.isOn ? " [on]" : " [off]";
            if (b != null) s += b.interactable ? " [button]" : " [button, not interactable]";
            output.WriteLine(s);
        }
    }
}
