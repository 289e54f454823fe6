// The start: launches the game and plays it on typed commands, one per line, from standard input
// or from the script files given as arguments.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace Host
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            Console.WriteLine("Starting GameScene. Commands: press KEY, release KEY, tap, hold X Y, let-go, click Type.Method [arg], wait SECONDS, show, pause-app, resume-app, quit");
            // The build's flags: an Amazon build (GAME_AMAZON=1) and a WebGL build (GAME_WEB=1).
            bool amazon = Environment.GetEnvironmentVariable("GAME_AMAZON") == "1", web = Environment.GetEnvironmentVariable("GAME_WEB") == "1";
            GameHost game = GameHost.Launch(null, () => { GameData.CompileForAmazon = amazon; GameData.IsWebDistro = web; });
            IEnumerable<string> lines = args.Length > 0 ? ReadScripts(args) : ReadInput();
            foreach (string line in lines)
            {
                Console.Write(game.Run(line));
                if (Application.QuitRequested) break;
            }
            return 0;
        }

        static IEnumerable<string> ReadScripts(string[] files)
        {
            foreach (string f in files)
                foreach (string line in File.ReadAllLines(f)) yield return line;
        }

        static IEnumerable<string> ReadInput()
        {
            string line;
            while ((line = Console.ReadLine()) != null) yield return line;
        }
    }
}
