// The scene builders the host registers, one per scene name the scripts load.
using UnityEngine;

namespace Host
{
	public static partial class Scenes
	{
		public static void Register()
		{
			EngineDriver.RegisterScene("start", BuildStart);
			RegisterMenuScenes();
			RegisterMapScene();
			RegisterGameScene();
		}

		/// <summary>start: the root canvas with the orientation workaround, which loads menu.</summary>
		static void BuildStart()
		{
			Build.Canvas().gameObject.AddComponent<BottomBarWorkadroundMarshmellow>();
		}
	}
}
