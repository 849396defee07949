using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Dordaria.Tests
{
    // Drives the start's scenes through the engine stand-in's player loop and console device, as a user would.
    static class Game
    {
        static bool setUp;

        // A fresh engine, a fresh save folder, the given scene loaded.
        public static void Begin(string scene = "title")
        {
            if (!setUp) { Program.Setup(); setUp = true; }
            Player.Reset();
            // The game's statics that a start begins with: no open loading requests, local mode until a login, the first deck,
            // the main menu opening on its main page.
            Dordaria.Other.LoadingManager.ForceFinish();
            Dordaria.Other.MainSceneObjectActiver.UnlockObject = Dordaria.Other.MainSceneObjectActiver.MainSceneUnlockInfo.Main;
            Dordaria.Core.GlobalConstants.LocalMode = true;
            Dordaria.Core.GlobalConstants.current_selected_deck_num = 0;
            // No log panel or click particles kept yet: the title's are the first.
            typeof(Dordaria.BetaOnly.LogText).GetField("inited", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, false);
            typeof(Dordaria.Animation.UIAnimation.Mouseclickparticle).GetField("inited", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, false);
            Player.PersistentDataPath = Path.Combine(Path.GetTempPath(), "dordaria-tests", Guid.NewGuid().ToString("N"));
            SceneManager.LoadScene(scene);
            Player.Step();
        }

        // The errors and exceptions logged, with their stacks, while play runs.
        public static List<string> Errors(Action play)
        {
            var errors = new List<string>();
            Application.LogCallback log = (c, s, t) => { if (t == LogType.Exception || t == LogType.Error) errors.Add(c + "\n" + s); };
            Application.logMessageReceived += log;
            try { play(); }
            finally { Application.logMessageReceived -= log; }
            return errors;
        }

        // Plays with the server's address (the file LocalServer) pointing where nothing listens.
        public static void WithoutServer(Action play)
        {
            var server = File.ReadAllText("LocalServer");
            File.WriteAllText("LocalServer", "http://127.0.0.1:1");
            try { play(); }
            finally { File.WriteAllText("LocalServer", server); }
        }

        public static string Do(params string[] commands)
        {
            var printed = "";
            foreach (var c in commands)
            {
                printed += Player.Execute(c);
                Player.Run(0.5f);
            }
            return printed;
        }

        public static string Scene => SceneManager.GetActiveScene().name;

        public static bool Reach(string scene, float seconds = 30) => Player.RunUntil(() => Scene == scene, seconds);

        // Registers a new user on the title screen and logs in.
        public static void Login(string user)
        {
            Do($"type NewUserId {user}", "type NewPassword pw", "type RepeatPassword pw", "click Register",
               $"type UserId {user}", "type Password pw", "click Login");
        }
    }
}
