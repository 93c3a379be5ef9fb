using System;
using UnityEngine;

namespace MilkTea.Host
{
    /// <summary>
    /// The start: loads the game scene (or, given `demo`, the progress bar demo's), then runs the player
    /// loop on the commands typed on standard input.
    /// </summary>
    public static class Program
    {
        public static void Main(string[] args)
        {
            Engine.LoadScene(args.Length > 0 && args[0] == "demo" ? Scene.BuildDemo : Scene.Build);
            Engine.Run(Console.In, Console.Out);
        }
    }
}
