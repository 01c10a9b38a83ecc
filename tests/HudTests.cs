/*
 * Checks when the World scene's HUD shows: F8 toggles it with a feed note, and it stays hidden
 * while F2 and F1 switch modes, coming back between 20 and 40 frames after F1.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
	public class HudTests
	{
		[Fact]
		public void HudHidesWithF8WhileModesChangeAndInBuildMode()
		{
			Harness world = new Harness("World");
			GameObject hud = Harness.Find<Transform>("HUD").gameObject;
			world.Run("");
			Assert.True(hud.activeSelf);

			world.Run("F8");
			Assert.False(hud.activeSelf);
			Assert.EndsWith("Hide HUD: True</color>", Harness.Find<Text>("FeedText").text);
			world.Run("", "F8");
			Assert.True(hud.activeSelf);

			world.Run("F2", "wait 40");
			Assert.False(hud.activeSelf);
			world.Run("F1", "wait 20");
			Assert.False(hud.activeSelf);
			world.Run("wait 20");
			Assert.True(hud.activeSelf);
		}
	}
}
