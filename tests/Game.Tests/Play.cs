using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
    /// <summary>
    /// A fresh run of the game for one test: an empty data folder, the engine reset, the game server
    /// stand-in started (or not), and the player's scenes.
    /// </summary>
    public sealed class Play : IDisposable
    {
        public readonly List<string> Log = new List<string>();
        public readonly string DataFolder;
        public GameServer.Server Server;

        public Play(bool server = true, string serverData = null)
        {
            DataFolder = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(DataFolder);
            Engine.Reset();
            UnityEngine.Random.InitState(1);
            Engine.Output = Log.Add;
            Application.DataFolder = DataFolder;
            NetworkSettings.LocalServer = null;
            if (server)
            {
                StartServer(serverData);
            }
            Engine.SceneNames = Player.Scenes.Names;
            Engine.BuildScene = Player.Scenes.Build;
        }

        public void StartServer(string serverData = null)
        {
            Server = new GameServer.Server(serverData, Path.Combine(DataFolder, "server"));
            Server.Start();
            NetworkSettings.LocalServer = Server.BaseUrl;
        }

        /// <summary>
        /// Starts the program again on the same data folder: objects gone, PlayerPrefs read from its file.
        /// </summary>
        public void Restart()
        {
            PlayerPrefs.Flush();
            Engine.Reset();
            Application.DataFolder = DataFolder + "-elsewhere";
            PlayerPrefs.HasKey("");
            Application.DataFolder = DataFolder;
        }

        /// <summary>
        /// Builds the scene and runs a few frames: Start, and the answers to what it asked the server.
        /// </summary>
        public void Load(string scene)
        {
            Engine.LoadSceneNow(scene);
            Engine.Frames(3);
        }

        public static T Find<T>() where T : UnityEngine.Object
        {
            return UnityEngine.Object.FindObjectOfType<T>();
        }

        /// <summary>
        /// A serialized field of a component, as the scene wired it.
        /// </summary>
        public static T Get<T>(object component, string field)
        {
            return (T)component.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).GetValue(component);
        }

        public void Dispose()
        {
            Engine.Reset();
            Engine.Output = Console.WriteLine;
            if (Server != null)
            {
                Server.Dispose();
            }
            NetworkSettings.LocalServer = null;
        }
    }
}
