// The map scene builder(s).
using UnityEngine;

namespace Host
{
	public static partial class Scenes
	{
		static void RegisterMapScene()
		{
		}
	}
}
