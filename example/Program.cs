// The example host: builds the scenes, runs the frame loop and reads one command a line from stdin.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using UnityEngine;
using UnityEngine.UI;

public static class Program
{
    public static void Main()
    {
        // Invariant culture makes float.Parse in the press and tap commands, and the F2 time in
        // Show, use a dot as the decimal separator whatever the machine's locale; wait also passes
        // it explicitly.
        CultureInfo.DefaultThreadCurrentCulture = CultureInfo.InvariantCulture;
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        Host.Start();
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            string error = Host.Run(line);
            if (error != null) Console.WriteLine(error);
        }
    }
}

/// <summary>Starts the game and runs the console's commands against it.</summary>
public static class Host
{
    public static void Start()
    {
        Scenes.Register();
        Engine.Restart();
        // Scene 0 is built at once, then two frames run: the first runs the built behaviours'
        // Start and updates, and a scene load requested during a frame only happens at that
        // frame's end, so the second frame lets a newly loaded scene run its Starts before the
        // first command.
        Engine.LoadSceneNow(0);
        Engine.Frame();
        Engine.Frame();
    }

    /// <summary>Runs one command; returns a message when it cannot.</summary>
    public static string Run(string line)
    {
        string[] w = line.Trim().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
        if (w.Length == 0 || w[0].StartsWith("#")) return null;
        // rest is everything after the command word with inner spaces kept, so "click Single
        // Player" looks up the name or label "Single Player"; a line whose first word starts with
        // # is skipped as a comment.
        string rest = line.Trim().Substring(w[0].Length).Trim();
        switch (w[0])
        {
            case "click":
                // A name match is tried first; only when no active object of that name has a
                // Button is a button searched for by the text of its child Texts.
                Button button = Find<Button>(rest) ?? Labelled(rest);
                if (button == null) return "no active button " + rest;
                if (!button.interactable) return "button " + rest + " is not interactable";
                button.onClick.Invoke();
                break;
            case "type":
                InputField field = Find<InputField>(w[1]);
                if (field == null) return "no active input field " + w[1];
                // The first word after the command names the field and the remainder is its text:
                // "type LobbyName My Game" sets "My Game".
                field.text = rest.Substring(w[1].Length).Trim();
                break;
            case "toggle":
                Toggle toggle = Find<Toggle>(rest);
                if (toggle == null) return "no active toggle " + rest;
                toggle.isOn = !toggle.isOn;
                break;
            case "choose":
                Dropdown dropdown = Find<Dropdown>(w[1]);
                if (dropdown == null) return "no active dropdown " + w[1];
                dropdown.value = int.Parse(w[2]);
                break;
            case "press":
                Input.mousePosition = new Vector3(float.Parse(w[1]), float.Parse(w[2]), 0);
                Input.mouseButton0 = true;
                break;
            case "release":
                Input.mouseButton0 = false;
                break;
            case "tap":
                // The optional third word picks among same-named active objects in creation order:
                // "tap Block 2" takes the third one, "tap Block" the first.
                GameObject target = Nth(w[1], w.Length > 2 ? int.Parse(w[2]) : 0);
                if (target == null) return "no active object " + w[1];
                // The press lands on the object's screen point and is held for 0.2 s (Wait runs 10
                // frames); the frame run below then sees the release.
                Input.mousePosition = Camera.main.WorldToScreenPoint(target.transform.position);
                Input.mouseButton0 = true;
                Engine.Wait(0.2f);
                Input.mouseButton0 = false;
                break;
            case "key":
                KeyCode key = (KeyCode)Enum.Parse(typeof(KeyCode), w[1], true);
                // Any word other than "down" releases the key.
                if (w[2] == "down") Input.keysHeld.Add(key); else Input.keysHeld.Remove(key);
                break;
            case "wait":
                Engine.Wait(float.Parse(w[1], CultureInfo.InvariantCulture));
                // Wait runs its own frames, so this returns before the extra frame the other
                // commands get; "wait 1" runs 50 frames.
                return null;
            case "show":
                Show(Console.Out);
                return null;
            default:
                return "unknown command " + w[0];
        }
        // Each command that changed input or UI gets one frame, so the game reacts before the next
        // line is read.
        Engine.Frame();
        return null;
    }

    // The topmost (last drawn) active match, as a press finds it.
    static T Find<T>(string name) where T : Component
    {
        foreach (GameObject go in Topmost())
            if (go.name == name && go.activeInHierarchy && go.GetComponent<T>() != null) return go.GetComponent<T>();
        return null;
    }

    // A button known by the label it shows, as a player knows the side menu's items.
    static Button Labelled(string label)
    {
        foreach (GameObject go in Topmost())
        {
            Button b = go.GetComponent<Button>();
            if (b == null || !go.activeInHierarchy) continue;
            foreach (Text t in go.GetComponentsInChildren<Text>()) if (t.text == label) return b;
        }
        return null;
    }

    /// <summary>
    /// Reversed creation order: an object made later is drawn over earlier ones, so the searches
    /// prefer it.
    /// </summary>
    static IEnumerable<GameObject> Topmost()
    {
        List<GameObject> all = Engine.Objects();
        all.Reverse();
        return all;
    }

    static GameObject Nth(string name, int n)
    {
        foreach (GameObject go in Engine.Objects())
            if (go.name == name && go.activeInHierarchy && n-- == 0) return go;
        return null;
    }

    /// <summary>The active UI texts and the menus' animator parameters.</summary>
    public static void Show(TextWriter o)
    {
        foreach (GameObject go in Engine.Objects())
        {
            if (!go.activeInHierarchy) continue;
            Text t = go.GetComponent<Text>();
            // Empty texts are skipped, and line breaks are shown as " / " so that each text stays
            // on one output line.
            if (t != null && t.text != "") o.WriteLine("text " + go.name + ": " + t.text.Replace("\n", " / "));
            Animator a = go.GetComponent<Animator>();
            if (a == null) continue;
            List<string> p = new List<string>();
            foreach (KeyValuePair<string, object> kv in a.Parameters) p.Add(kv.Key + "=" + kv.Value);
            if (p.Count > 0) o.WriteLine("animator " + go.name + ": " + string.Join(" ", p));
        }
        o.WriteLine("time " + Time.time.ToString("F2") + " scale " + Time.timeScale);
    }
}
