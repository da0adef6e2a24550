// The menu and game preload scene builder(s).
using UnityEngine;

namespace Host
{
	public static partial class Scenes
	{
		static void RegisterMenuScenes()
		{
		}
	}
}
