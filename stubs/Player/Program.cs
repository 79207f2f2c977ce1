// Stand-in for the Unity player: builds the startup scene and runs frames, printing the log.
using System;
using UnityEngine;

public static class Program
{
    public static int Main(string[] pArgs)
    {
        int tFrames = pArgs.Length > 0 ? int.Parse(pArgs[0]) : 300;
        StartupScene.Build();
        EngineLoop.RunFrames(tFrames);
        Console.WriteLine("Player: ran " + tFrames + " frames, " + Time.time.ToString("0.00") + " s of game time.");
        return 0;
    }
}
