// Starts the game at the "Menu" scene and plays the lines typed on standard input; the optional
// argument names the file that keeps PlayerPrefs from one run to the next.
using System;
using System.Linq;
using UnityEngine;

public static class Program
{
    public static void Main(string[] args)
    {
        Game.Start(args.FirstOrDefault());
        Game.Print();
        string line;
        while (!Engine.quit && (line = Console.ReadLine()) != null)
        {
            Game.Do(line);
            Game.Print();
        }
    }
}
