using System;
using System.Collections.Generic;
using LANRIDOR;
using UnityEngine;

/// <summary>
/// Plays a level from the command line: builds the scene, starts the game as the menu's button
/// would, and steps the engine at 50 frames a second.
/// </summary>
public static class Program
{
    public static int Main(string[] args)
    {
        // A name that is not exactly one of the GameMode names gives -1, which prints the usage
        // below.
        int mode = args.Length > 0 ? Array.IndexOf(Enum.GetNames<GameMode>(), args[0]) : -1;
        int level = 0;
        int seconds = 0;
        List<int[]> taps = new List<int[]>();
        // A missing or non-numeric argument throws here and ends in the same usage message.
        try
        {
            level = int.Parse(args[1]);
            seconds = int.Parse(args[2]);
            foreach (string tap in args.Length > 3 ? args[3].Split(',') : new string[0])
            {
                // Each tap is SECOND:LIGHT, so "5:1" taps light 1 when second 5 begins.
                taps.Add(Array.ConvertAll(tap.Split(':'), int.Parse));
            }
        }
        catch (Exception)
        {
            mode = -1;
        }
        if (mode < 0)
        {
            Console.Error.WriteLine("usage: dotnet run --project example -- TIME|TRAFFIC|ENDLESS LEVEL SECONDS [SECOND:LIGHT,...]");
            return 2;
        }

        // A fixed seed makes runs with the same arguments play out the same.
        UnityEngine.Random.InitState(1);
        Scene scene = new Scene();
        Game.mode = (GameMode)mode;
        PlayerPrefs.SetInt("levelCurrent", level);
        scene.game.StartGame();
        int frames = seconds * 50;
        for (int frame = 0; ; frame++)
        {
            // Reports and taps come on whole seconds, before that second's frames. A tap at 0 acts
            // before the first step; second 0 prints nothing.
            if (frame % 50 == 0)
            {
                int second = frame / 50;
                if (second > 0)
                {
                    Console.WriteLine("{0}s time {1} cars {2} accidents {3} tension {4}%", second, scene.manager.TimeInfo.text.text,
                        scene.manager.CarsInfo.text.text, scene.manager.AccidentInfo.text.text, (int)(scene.manager.TensionBar.FillAmount * 100));
                }
                foreach (int[] tap in taps.FindAll(t => t[0] == second))
                {
                    TrafficLight light = scene.Light(tap[1]);
                    light.gameObject.SendMessage("OnMouseDown");
                    Console.WriteLine("{0}s tap light {1}: {2}", second, tap[1], light.allowed ? "green" : "red");
                }
            }
            // This check comes before stepping, so the last second's report still prints.
            if (frame >= frames)
            {
                return 0;
            }
            EngineLoop.Step(0.02f);
            // The run ends one second after the level is won or lost.
            if (!Game.isStarted && frames > frame + 51)
            {
                frames = frame + 51;
            }
        }
    }
}
