// What the tests share: typed lines played as the example plays them, and reads of the scene.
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

    // from the menu through the shop, where the boosts are clicked, into the run
    public static void ToMain(params string[] boosts)
    {
        Lines("Play", "wait 0.4");
        Lines(boosts);
        Lines("Play", "wait 0.4");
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
