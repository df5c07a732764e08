// The player: does for the game what Unity does on a device, headless. Starts the game server stand-in,
// sets the data folder, builds the asked scene and runs frames from the commands read on standard input.
using System;
using System.IO;
using UnityEngine;

namespace Player
{
    public static class Program
    {
        private const string Usage = "usage: Player [Scene] [--data DIR] [--store DIR] [--no-server]";

        public static int Main(string[] args)
        {
            string startScene = "AssetLoad";
            string dataFolder = "player-data";
            string storeFolder = null;
            bool noServer = false;
            // A flag with no value left after it, such as a trailing "--data", falls through to
            // the "-" branch, prints the usage and exits with code 2. If several bare words are
            // given, the last one becomes the start scene.
            for (int i = 0; i < args.Length; i++)
            {
                if (args[i] == "--no-server")
                {
                    noServer = true;
                }
                else if (args[i] == "--data" && i + 1 < args.Length)
                {
                    dataFolder = args[++i];
                }
                else if (args[i] == "--store" && i + 1 < args.Length)
                {
                    storeFolder = args[++i];
                }
                else if (args[i].StartsWith("-"))
                {
                    Console.Error.WriteLine(Usage);
                    return 2;
                }
                else
                {
                    startScene = args[i];
                }
            }

            // The game's types are found by name among the loaded assemblies, so this load must
            // come before any scene is built.
            Scenes.LoadGameAssembly();
            if (!Scenes.Names.Contains(startScene))
            {
                Console.Error.WriteLine("no scene " + startScene + "; scenes: " + string.Join(", ", Scenes.Names));
                return 2;
            }

            // The folder is made absolute and created before the server starts, because the
            // default store lives in its "server" subfolder.
            Application.DataFolder = Path.GetFullPath(dataFolder);
            Directory.CreateDirectory(Application.DataFolder);

            GameServer.Server server = null;
            if (!noServer)
            {
                server = new GameServer.Server(Path.Combine(AppContext.BaseDirectory, "GameServerData"), storeFolder ?? Path.Combine(Application.DataFolder, "server"));
                server.Start();
                // This is set before the first scene loads so that the scene's code already sees
                // the local server's address.
                NetworkSettings.LocalServer = server.BaseUrl;
            }

            try
            {
                // Both hooks must be in place before LoadSceneNow, which builds the scene through
                // them.
                Engine.SceneNames = Scenes.Names;
                Engine.BuildScene = Scenes.Build;
                Commands.Guard(() => Engine.LoadSceneNow(startScene));
                Commands.Run(Console.In);
                // `quit` or the end of the commands: the app leaves, as Application.Quit has it.
                Commands.Guard(Engine.Quit);
            }
            finally
            {
                // This runs even when a command throws, so saved prefs are flushed and the server
                // is disposed on every exit after startup.
                PlayerPrefs.Flush();
                if (server != null)
                {
                    server.Dispose();
                }
            }
            return 0;
        }
    }
}
