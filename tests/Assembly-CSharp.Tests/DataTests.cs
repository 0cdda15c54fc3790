using UnityEngine;
using Xunit;
using static GameTests.PrefabWiring;

namespace GameTests
{
	// J02 data tables: the start loads the shipped data set and its texts (Global.Start -> Datatable.Load);
	// the loading screen into the lobby shows one of the data set's tips in the player's language.
	[Collection("Player")]
	public class DataTests
	{
		[Fact]
		public void TheLoadingScreenShowsATipOfTheDataSetInThePlayersLanguage()
		{
			using (GameWorld world = GameWorld.StartToLobby())
			{
				SceneLoadingHandler loading = Get<SceneLoadingHandler>(BaseOperatorUnit.instance, "m_SceneLoadingHandler");

				// The language is en, so the tip comes from the en texts; any one of the three
				// tips may be picked.
				Assert.Equal("en", DeviceSaveManager.Inst.GetLanguage());
				Assert.Equal("Tip", Text(loading, "m_TipTitle"));
				Assert.Contains(Text(loading, "m_TipText"), new[] { "Heroes grow stronger with every level.", "Cores give your heroes new power.", "Upgrade the hall to unlock buildings." });
			}
		}
	}
}
