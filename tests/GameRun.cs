using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Example;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
    /// <summary>
    /// One run of the game as the example starts it: a fresh engine, options in a file of the test's own,
    /// the scene built by the example's code, and the log kept for the assertions.
    /// </summary>
    public sealed class GameRun : IDisposable
    {
        public readonly List<string> Log = new List<string>();
        public readonly string PrefsFile;
        public Driver Driver;

        public GameRun(string prefsFile = null)
        {
            PrefsFile = prefsFile ?? Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N") + ".json");
            Start();
        }

        /// <summary>Starts the game (again), keeping the options file.</summary>
        public void Start()
        {
            Host.Reset();
            // A new start is a new process: the rewards are read again from the options.
            typeof(Assets.Scripts.Models.Rewards.RewardsDataManager)
                .GetField("_instance", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static)
                .SetValue(null, null);
            PlayerPrefs.FilePath = PrefsFile;
            Host.Log = Log.Add;
            Driver = new Driver(Scene.Build());
        }

        public void Do(params string[] commands)
        {
            foreach (var command in commands)
            {
                Driver.Execute(command);
            }
        }

        /// <summary>Opens the game menu and, a second later, taps the named button of its block; then waits that long.</summary>
        public void OpenFromGameMenu(string button, string wait)
        {
            Assets.CyneTec.Unity3D.Application.ApplicationBase.NavigationController.NavitageTo(Scene.Get<Assets.Scripts.Pages.GameMenuPage>());
            Do("wait 1", "tap Scene/GameMenuPage/GameButtonsBlock/" + button, "wait " + wait);
        }

        public GameObject Find(string path)
        {
            return Driver.Find(path);
        }

        public bool Logged(string text)
        {
            return Log.Any(line => line.Contains(text));
        }

        public void Dispose()
        {
            Host.Reset();
            File.Delete(PrefsFile);
        }
    }
}
