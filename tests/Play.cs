// What the tests share: typed lines played as the example plays them, and reads of the scene.
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

// The game keeps static state (PlayerPrefs, the singletons, Time): one test at a time.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

static class Play
{
    public static void Lines(params string[] lines)
    {
        foreach (string line in lines)
        {
            Game.Do(line);
        }
    }

    public static T Find<T>(string name)
    {
        return GameObject.Find(name).GetComponent<T>();
    }

    public static string Text(string name)
    {
        return Find<Text>(name).text;
    }
}
