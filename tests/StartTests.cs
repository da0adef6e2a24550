using Host;
using UnityEngine;
using Xunit;

namespace Tests
{
	public class StartTests
	{
		[Fact]
		public void StartTurnsTheScreenAndLoadsTheMenu()
		{
			Player player = Harness.Start();
			player.Wait(0.1f);
			Assert.Equal(ScreenOrientation.Portrait, Screen.orientation);
			player.Wait(0.5f);
			Assert.Equal("menu", EngineDriver.ActiveScene);
		}
	}
}
