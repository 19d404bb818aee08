// Each test starts the game as the example does, from a reset engine and empty PlayerPrefs, then plays
// it with the example's commands and reads the texts, the objects and PlayerPrefs.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using Example;
using Host;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class Play
{
    protected Play()
    {
        CultureInfo.CurrentCulture = new CultureInfo("en-US");
        Scenes.Setup();
    }

    /// <summary>Opens the Shop with these PlayerPrefs saved, each as "key=number".</summary>
    protected static void Open(params string[] prefs)
    {
        foreach (string[] pair in prefs.Select(p => p.Split('=')))
            PlayerPrefs.SetInt(pair[0], int.Parse(pair[1]));
        Engine.LoadScene("Shop");
        Engine.Step();
    }

    /// <summary>Opens the Shop, then plays the saved level.</summary>
    protected static void Level(params string[] prefs)
    {
        Open(prefs);
        Run("click buttonPlay", "wait 0.1");
    }

    /// <summary>What the game printed while the action ran.</summary>
    protected static string Printed(Action action)
    {
        TextWriter console = Console.Out;
        StringWriter output = new StringWriter();
        Console.SetOut(output);
        try
        {
            action();
        }
        finally
        {
            Console.SetOut(console);
        }
        return output.ToString();
    }

    protected static string Run(params string[] commands)
    {
        return Printed(() => { foreach (string command in commands) Commands.Run(command); });
    }

    protected static GameObject Find(string name)
    {
        return Engine.Objects.FirstOrDefault(o => o.name == name && o.activeInHierarchy);
    }

    /// <summary>The text of an active object, found by its name, then its children's names.</summary>
    protected static string Text(string path)
    {
        string[] names = path.Split('/');
        Transform t = Find(names[0]).transform;
        foreach (string name in names.Skip(1)) t = t.Find(name);
        return t.GetComponent<Text>().text;
    }

    protected static int Pref(string key) { return PlayerPrefs.GetInt(key); }
}
