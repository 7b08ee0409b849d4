using System;
using System.Globalization;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Starts the example's game with its own PlayerPrefs folder and plays typed commands on it.</summary>
public static class Play
{
    public static string Start(string prefs = null)
    {
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        prefs = prefs ?? Path.Combine(Path.GetTempPath(), "prefs-" + Path.GetRandomFileName());
        Environment.SetEnvironmentVariable("UNITY_PREFS_DIR", prefs);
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

    public static int Menu { get { return Find<Animator>("MenuAnimator").GetInteger("iMenu"); } }
}
