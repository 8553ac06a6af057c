using System;
using System.IO;
using UnityEngine;

namespace Hunter.Host
{
    /// <summary>
    /// Starts the client as Unity's first scene would: the player makes the root object with M6Main,
    /// then reads one command a line from standard input (click, press, release, type, toggle, frames, wait, dump, quit).
    /// Argument: the player's data folder (PlayerPrefs, saved files); default a folder under the temp path.
    /// </summary>
    public static class Program
    {
        public static void Main(string[] args)
        {
            string persistentDataPath = args.Length > 0 ? args[0] : Path.Combine(Path.GetTempPath(), "hunter-player");
            Directory.CreateDirectory(persistentDataPath);

            // The stand-in servers (stubs/GameServer), in this process, unless HUNTER_SPP_ROOT points at running ones.
            GameServer.StandInServer servers = string.IsNullOrEmpty(Environment.GetEnvironmentVariable("HUNTER_SPP_ROOT")) ? GameServer.StandInServer.StartForClient() : null;

            var player = new Player(typeof(Galletor.Hunter.M6Main), persistentDataPath);
            player.Settle();
            player.Run(Console.In, Console.Out);
            servers?.Stop();
        }
    }
}
