using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Starts the example's game with its own PlayerPrefs folder and plays typed commands on it.</summary>
public static class Play
{
    /// <summary>A level above 0 is the player's saved progress, as earlier wins leave it.</summary>
    public static string Start(string prefs = null, int level = 0)
    {
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        prefs = prefs ?? Path.Combine(Path.GetTempPath(), "prefs-" + Path.GetRandomFileName());
        Environment.SetEnvironmentVariable("UNITY_PREFS_DIR", prefs);
        if (level > 0) PlayerPrefs.SetInt("pLevel", level);
        // A new process: the game's static fields, none of which has an initial value of its own, back at their defaults.
        foreach (Type t in typeof(Menu).Assembly.GetTypes())
            foreach (FieldInfo f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
                if (!f.IsInitOnly && !f.IsLiteral && !t.IsGenericTypeDefinition)
                    f.SetValue(null, f.FieldType.IsValueType ? Activator.CreateInstance(f.FieldType) : null);
        Host.Start();
        return prefs;
    }

    public static void Do(params string[] commands)
    {
        foreach (string c in commands) Assert.Null(Host.Run(c));
    }

    public static string Show()
    {
        StringWriter w = new StringWriter();
        Host.Show(w);
        return w.ToString();
    }

    public static T Find<T>(string name) where T : Component
    {
        foreach (GameObject go in Engine.Objects())
            if (go.name == name && go.GetComponent<T>() != null) return go.GetComponent<T>();
        return null;
    }

    /// <summary>Leaves the title for a single-player match, reading its three help pop-ups or not.</summary>
    public static void StartSinglePlayer(bool dismissHelp)
    {
        Do("press 600 300", "wait 0.1", "release", "click SinglePlayer");
        if (dismissHelp) Do("wait 1", "click HelpButton", "wait 1.5", "click HelpButton", "wait 1.5", "click HelpButton");
    }

    public static int BaseTouchIndex(int team)
    {
        GameObject[] touches = Engine.Objects().Where(go => go.name == "BaseTouch").ToArray();
        return System.Array.FindIndex(touches, t => t.transform.parent.gameObject == TeamManager.Teams[team].Bases[0].BaseObj);
    }

    public static Vector3 Screen(GameObject go) { return Camera.main.WorldToScreenPoint(go.transform.position); }

    /// <summary>Starts a match with both bases down and the launch's help already read.</summary>
    public static void ReadyToLaunch(int level = 0)
    {
        Start(level: level);
        StartSinglePlayer(true);
        Do("wait 12", "click Rocket", "wait 1", "click HelpButton", "click Missile", "wait 1", "click HelpButton");
    }

    /// <summary>Presses on the rocket, drags it by (dx, dy) pixels and lets go.</summary>
    public static void Pull(GameObject rocket, float dx, float dy)
    {
        Vector3 p = Screen(rocket);
        Do("press " + p.x + " " + p.y, "wait 0.1", "press " + (p.x + dx) + " " + (p.y + dy), "wait 0.1", "release", "wait 0.1");
    }

    /// <summary>Stops the AI opponent's launches, for tests of the player's own rockets that take a while.</summary>
    public static void QuietAI()
    {
        Camera.main.GetComponent<AITeam>().StopAllCoroutines();
    }

    /// <summary>Lets time pass until the condition holds or that much game time has gone; says which.</summary>
    public static bool WaitFor(Func<bool> condition, float seconds)
    {
        for (float t = 0; t < seconds && !condition(); t += 0.1f) Do("wait 0.1");
        return condition();
    }

    public static bool Notified(string text)
    {
        return Engine.Objects().Any(go => go.name == "Notification(Clone)" && go.GetComponent<UnityEngine.UI.Text>().text == text);
    }

    public static int Menu { get { return Find<Animator>("MenuAnimator").GetInteger("iMenu"); } }
}
