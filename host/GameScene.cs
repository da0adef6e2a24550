// The game scene builder(s).
using UnityEngine;

namespace Host
{
	public static partial class Scenes
	{
		static void RegisterGameScene()
		{
		}
	}
}
