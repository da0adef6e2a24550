// The host example: the engine's part of the game. It registers the scene builders, loads the
// first scene and plays the commands read from standard input, one per line.
using System;
using UnityEngine;

namespace Host
{
	public static class Program
	{
		public static int Main(string[] args)
		{
			Options options = new Options();
			for (int i = 0; i < args.Length; i++)
			{
				switch (args[i])
				{
					// Options that take a value read the next argument and skip past it.
					case "--platform": options.Platform = (RuntimePlatform)Enum.Parse(typeof(RuntimePlatform), args[++i], true); break;
					case "--seed": options.Seed = int.Parse(args[++i]); break;
					case "--prefs": options.PrefsFile = args[++i]; break;
					case "--debug": options.Debug = true; break;
					case "--language": options.Language = (SystemLanguage)Enum.Parse(typeof(SystemLanguage), args[++i], true); break;
					// An unknown option stops the host with exit code 2 before the game starts.
					default: Console.Error.WriteLine("unknown option " + args[i]); return 2;
				}
			}
			Player player = Player.Start(options);
			string line;
			// The loop ends when the game asks to quit, when input runs out, or on a "quit" line.
			while (!EngineDriver.QuitRequested && (line = Console.In.ReadLine()) != null)
			{
				line = line.Trim();
				if (line.Length == 0 || line.StartsWith("#")) continue;
				// Each command is echoed with "> " before its output, so the two can be told
				// apart.
				Console.Out.WriteLine("> " + line);
				if (line == "quit") break;
				// Format, argument and index errors are reported and the loop goes on. Unknown
				// commands and bad key names are among them; any other exception ends the run.
				try { player.Command(line, Console.Out); }
				catch (Exception e) when (e is FormatException || e is ArgumentException || e is IndexOutOfRangeException)
				{
					Console.Out.WriteLine("bad command: " + e.Message);
				}
			}
			// Prefs are saved on every normal end of the loop.
			PlayerPrefs.Save();
			return 0;
		}
	}

	public class Options
	{
		public RuntimePlatform Platform = RuntimePlatform.Android;
		public SystemLanguage Language = SystemLanguage.English;
		public int? Seed;
		public string PrefsFile;
		public bool Debug;
	}
}
