using System;
using System.IO;
using System.Linq;
using MilkTea;
using MilkTea.Host;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace MilkTea.Tests
{
    /// <summary>
    /// Each test gets an empty data folder and a fresh stand-in engine; Start loads the scene as the
    /// host does, and Play types commands as the player does.
    /// </summary>
    public abstract class GameTest : IDisposable
    {
        protected readonly string DataPath = Path.Combine(Path.GetTempPath(), "milktea-tests", Guid.NewGuid().ToString("N"));
        protected readonly StringWriter Output = new StringWriter();

        protected GameTest()
        {
            Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", DataPath);
            Engine.Reset();
            UnityEngine.Random.InitState(7);
        }

        protected static GameManager Game => GameManager.Instance;
        protected static Statistics Stats => GameManager.Instance.Statistics;

        /// <summary>Loads the scene (the game's unless another is given) on the current data folder, as the start does.</summary>
        protected void Start(Action build = null)
        {
            Engine.Reset();
            Engine.Output = Output;
            Engine.LoadScene(build ?? Scene.Build);
        }

        /// <summary>Runs player commands, one a line, and returns what they printed.</summary>
        protected string Play(params string[] commands)
        {
            var before = Output.ToString().Length;
            foreach (var command in commands) Engine.Execute(command);
            return Output.ToString().Substring(before);
        }

        /// <summary>What `screen` prints now.</summary>
        protected string Screen() => Play("screen");

        /// <summary>Quits as the player does, then starts again on the same data folder.</summary>
        protected void Restart()
        {
            Engine.Run(new StringReader("quit"), Output);
            Start();
        }

        protected static T View<T>() where T : View => UIManager.Instance.FindView<T>();

        public void Dispose()
        {
            var errors = Engine.Exceptions.ToList();
            Engine.Reset();
            Assert.Empty(errors);
        }
    }
}
