using System;
using System.Globalization;
using System.IO;
using System.Reflection;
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

    public static int Menu { get { return Find<Animator>("MenuAnimator").GetInteger("iMenu"); } }
}
