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
	}
}
