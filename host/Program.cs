using System;
using UnityEngine;

namespace MilkTea.Host
{
    /// <summary>
    /// The start: loads the game scene, then runs the player loop on the commands typed on standard input.
    /// </summary>
    public static class Program
    {
        public static void Main()
        {
            Engine.LoadScene(Scene.Build);
            Engine.Run(Console.In, Console.Out);
        }
    }
}
