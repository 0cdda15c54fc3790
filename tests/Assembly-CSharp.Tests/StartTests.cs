using UnityEngine;
using Xunit;

namespace GameTests
{
	// The engine stand-in is one static player: tests that use it run one at a time.
	[Collection("Player")]
	public class StartTests
	{
		[Fact]
		public void SplashSceneAsksForTitle()
		{
			PlayerHost.Reset();
			UnityPlayer.Program.RegisterScenes();

			PlayerHost.LoadScene(UnityPlayer.Program.FirstScene);
			bool asked = PlayerHost.RunUntil(() => PlayerHost.requestedScenes.Contains("0_Title"), 300);

			Assert.True(asked);
			Assert.Equal(new[] { "00_Splash", "0_Title" }, PlayerHost.requestedScenes);
			Assert.Empty(PlayerHost.errors);
		}
	}
}
