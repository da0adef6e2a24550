// Starts the game through the host as a player would; tests share the engine's static state, so
// they run one at a time and each starts from a reset.
using Host;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
	public static class Harness
	{
		/// <summary>Host start with a fixed seed; prefs may be set on the returned player's behalf
		/// through the setup action, which runs after the reset and before the first scene.</summary>
		public static Player Start(System.Action setup = null, RuntimePlatform platform = RuntimePlatform.Android, bool debug = false, SystemLanguage language = SystemLanguage.English)
		{
			Options options = new Options { Platform = platform, Debug = debug, Language = language, Seed = 7 };
			return Player.Start(options, setup);
		}

		/// <summary>Runs frames until the condition holds, at most the given game time (the word
		/// list loads on a worker thread).</summary>
		public static void WaitFor(Player player, System.Func<bool> condition, float seconds)
		{
			for (float t = 0; t < seconds && !condition(); t += EngineDriver.FrameTime) player.Wait(EngineDriver.FrameTime);
			Assert.True(condition(), player.Show());
		}

		public static void Click(Player player, string path) { Assert.True(player.Click(path), "nothing to click: " + path); }

		public static void NoExceptions()
		{
			string[] exceptions = System.Linq.Enumerable.ToArray(System.Linq.Enumerable.Where(EngineDriver.Errors, e => e.Contains("Exception")));
			Assert.True(exceptions.Length == 0, string.Join("\n", exceptions));
		}
	}
}
