using System.Linq;
using System.Text.Json.Nodes;
using EnumExtensions;
using UnityEngine;
using Xunit;
using static GameTests.PrefabWiring;

namespace GameTests
{
	// A stage battle as the game starts it from an exploration card: the formation panel saves the hero
	// form and the stage to play (InStageInfoData) and loads the pre-game scene, which loads the battle map.
	internal static class StageBattle
	{
		// The server's area 1 as a search deals it: one card, a stage (or a card of that kind, with more fields).
		public static void Card(GameWorld world, int value, EP_CATEGORY category = EP_CATEGORY.STAGE_MONSTER, string more = "")
		{
			// The area holds exactly this one card, so the card's number is always 0. `more` is
			// pasted after the value, so it must begin with a comma, as in ",\"key\":1".
			world.Server.Account["areas"]["1"] = JsonNode.Parse("{\"count\":1,\"eps\":{\"0\":{\"category\":" + (int)category + ",\"value\":" + value + more + "}}}");
		}

		// Area 1 searched: its first card is that stage (or card).
		public static void Search(GameWorld world, int value, EP_CATEGORY category = EP_CATEGORY.STAGE_MONSTER, string more = "")
		{
			// The card is dealt on the server before the search, so the search's answer brings it.
			Card(world, value, category, more);
			bool searched = false;
			// The success action is set as soon as the request is made. The wait below ends only
			// when it fires.
			GiantHandler.Inst.doSearchArea(1).SetSuccessAction(() => searched = true);
			world.RunUntil(() => searched);
		}

		// The player's saved hero form for a kind of battle, as the deck setting panel saves it.
		public static int[] SaveForm(GameFormBattleType type, params int[] idHeroes)
		{
			GameFormData form = type.GetNewGameFormData();
			// The heroes fill the form from slot 0. More heroes than the form has slots makes
			// CopyTo throw, and slots past them keep the new form's values.
			idHeroes.CopyTo(form.idHeroes, 0);
			DeviceSaveManager.Inst.SaveGameFormData(type, 0, form, 0);
			return form.idHeroes;
		}

		// Heroes 1 and 2 (the form saved for the card's kind) against the first card of area 1 (stage 101:
		// monsters 1 and 2, or the card given): the exploration panel (pushed as LobbyMainPanel.MoveExplorationMain
		// pushes it) searched, its card clicked and the formation panel's start pressed; runs until the battle plays.
		public static PreGameUIHandler Start(GameWorld world, int value = 101, EP_CATEGORY category = EP_CATEGORY.STAGE_MONSTER, string more = "")
		{
			// Only the card is dealt here. The exploration panel's own button does the search.
			Card(world, value, category, more);
			ExplorationMainPanel exploration = Panel<ExplorationMainPanel>();
			GameFormEditPanel form = Panel<GameFormEditPanel>();
			PanelManager.inst.PushPanel(PanelType.ExplorationMain, false, 1, true, false, false);
			// The button is clicked only after the panel's push has finished showing.
			world.RunUntil(() => !PanelManager.inst.isShowingPanel);
			Get<ExplorationButtonItem>(exploration, "m_ExplorationButtonItem").OnClickButton();
			world.RunUntil(() => exploration.explorationCardItems.Count == 1);
			// The form is saved for the card's battle kind before the card is clicked, so the
			// formation panel that the click opens finds heroes 1 and 2.
			SaveForm(exploration.explorationCardItems[0].epData.gameFormBattleType, 1, 2);
			exploration.explorationCardItems[0].OnClickItem();
			// The start is pressed only once the formation panel is current and its transition is
			// over.
			world.RunUntil(() => PanelManager.IsShowCurrentPanel(PanelType.GameFormEdit) && !PanelManager.inst.isShowingPanel);
			form.OnClickStartButton();
			// PreGameHandler.Inst stays null until the pre-game scene is up, so it is checked
			// before its state is read.
			world.RunUntil(() => PreGameHandler.Inst != null && PreGameHandler.Inst.gameState == GameState.Play);
			return Object.FindObjectOfType<PreGameUIHandler>();
		}

		// The battle played in simulated frames until it ends, then until the result popup has shown it all.
		public static GameResultPopup PlayToTheResult(GameWorld world)
		{
			// Simulated frames let the stage reach its time limit. Real time is restored before
			// the wait for the result, so the popup runs as it does elsewhere.
			PlayerHost.realTime = false;
			world.RunUntil(() => PreGameHandler.Inst.gameState != GameState.Play, 4000);
			PlayerHost.realTime = true;
			world.RunUntil(() => PreGameHandler.Inst.gameState == GameState.Result);
			GameResultPopup popup = world.Find<GameResultPopup>();
			// The return button shows only once the popup has shown everything.
			world.RunUntil(() => Get<GameObject>(popup, "m_ReturnButtonObj").activeSelf);
			return popup;
		}
	}

	// J05 battle: a stage battle from its start to the result the server is told.
	[Collection("Player")]
	public class BattleTests
	{
		// Blank art has no animation state machine, so no character strikes: the stage runs to its time limit.
		// The result popup shows the rewards the server's answer brings (gems a high reward, an item a reward slot);
		// its return goes back to the card's exploration panel, which says the battle was lost.
		[Fact]
		public void AStageBattleLostOnTimeReportsTheDefeatWithTheFormAndGoesBackToTheCard()
		{
			using (GameWorld world = GameWorld.StartToLobby())
			{
				PreGameUIHandler ui = StageBattle.Start(world);
				// Auto input is what makes the heroes queue a skill at all.
				ui.OnClickAutoInputBtn();
				// Every character has its stats; under auto input the heroes queue their normal skill.
				CharacterBase[] characters = Object.FindObjectsOfType<CharacterBase>();
				// Heroes 1 and 2 and stage 101's monsters 1 and 2.
				Assert.Equal(4, characters.Length);
				Assert.All(characters, c => Assert.True(Get<long>(c, "MaxHP") > 0 && c.hpPercent == 1f));
				Animator[] heroes = characters.Where(c => c.gameCharType == GameCharacterType.MyCharacter).Select(c => c.GetComponent<Animator>()).ToArray();
				world.RunUntil(() => heroes.All(a => a.GetBool(AnimParam.IsInputSkill)));
				Assert.All(heroes, a => Assert.Equal((int)Defines.SKILL_INDEX.BASIC, a.GetInteger(AnimParam.SkillIndex)));
				// The reply is set before the battle ends, so the defeat report's answer brings
				// cash 12 and item 4101.
				world.Server.SetReply("failBattleEp", Replies.Reply("failBattleEp", "null", "{'cmd':'reward','param':{'list':[{'type':'cash','id':12,'value':5},{'type':'item','id':4101,'value':1}]}}"));
				GameResultPopup popup = StageBattle.PlayToTheResult(world);

				// Last: the report this battle sent.
				JsonObject sent = world.Server.Received.Last(p => (string)p["cmd"] == "failBattleEp");
				Assert.Equal(1, (int)sent["param"]["idSearch"]);
				// Card "0" of area 1's eps.
				Assert.Equal(0, (int)sent["param"]["epNum"]);
				// Five slots: the two saved heroes, then zeros.
				Assert.Equal(new[] { 1, 2, 0, 0, 0 }, sent["param"]["formation"]["saveDeck"].AsArray().Select(n => (int)n));
				Assert.True(AccountDataStore.instance.isShowBattleLoseMsg);
				Assert.True(Get<Animator>(popup, "m_DefeatAnimator").gameObject.activeSelf);
				Assert.False(Get<Animator>(popup, "m_VictoryAnimator").gameObject.activeSelf);
				Assert.Equal(12, popup.GetComponentInChildren<HighRewardItem>(false).GetComponentInChildren<RewardItemSlotItem>(false).idItem);
				// The slots follow the reward list's order, counting active slots only.
				Assert.Equal(new[] { 12, 4101 }, popup.GetComponentsInChildren<RewardItemSlotItem>().Select(slot => slot.idItem));

				popup.OnClickReturnButton();
				world.RunUntil(() => PlayerHost.loadedScenes.Last() == SceneName.Lobby && BaseOperatorUnit.instance.IsLoaded()
					&& PanelManager.IsShowCurrentPanel(PanelType.ExplorationMain) && !PanelManager.inst.isShowingPanel);
				Assert.Equal(1, AccountDataStore.instance.idSearchCurrent);
				Assert.Equal(Datatable.Inst.GetUIText(UITextEnum.LOBBY_MAIN_BATTLE_LOSE_MSG), Text(Panel<ExplorationMainPanel>(), "m_DescText"));
				// Going back to the card sends no second search.
				Assert.Equal(1, world.Server.Received.Count(p => (string)p["cmd"] == "searchArea"));
			}
		}

		// GameResultPopup.RestartBattle: the retry asks the server to start the card again and replays it in place.
		[Fact]
		public void RetryingTheLostStagePlaysItAgain()
		{
			using (GameWorld world = GameWorld.StartToLobby())
			{
				StageBattle.Start(world);
				// This is set after the start, so only the retry's data carries the count.
				world.Server.Account["areas"]["1"]["eps"]["0"]["failBattleCount"] = 1;   // the server counts the lost battle
				GameResultPopup popup = StageBattle.PlayToTheResult(world);

				popup.OnClickRetryButton();
				world.RunUntil(() => world.Find<SystemTwoButtonPopup>() != null);
				// Button 0 confirms the retry.
				world.Find<SystemTwoButtonPopup>().OnClickButton(0);
				world.RunUntil(() => PreGameHandler.Inst.gameState == GameState.Play);

				// One start for the first battle and one for the retry.
				Assert.Equal(2, world.Server.Received.Count(p => (string)p["cmd"] == "startBattle"));
				Assert.Equal(4, Object.FindObjectsOfType<CharacterBase>().Length);
				// The retry does not leave the battle map: the last scene loaded is still
				// Game0001.
				Assert.Equal("Game0001", PlayerHost.loadedScenes.Last());
			}
		}

		// PreGameHandler.CheckEP: a card whose stage is not in the data cannot be played. The formation panel
		// cannot show such a card (its tab reads the stage's monster), so the test saves the card to play itself.
		[Fact]
		public void ACardOfAnUnknownStageShowsTheInvalidBattleAndGoesBack()
		{
			using (GameWorld world = GameWorld.StartToLobby())
			{
				// Search, not Start: the formation panel cannot show a card of stage 999.
				StageBattle.Search(world, 999);
				// This is what the formation panel would save: the default type, search 1 and card
				// 0.
				DeviceSaveManager.Inst.SaveInStageData(AL.Util.JsonEncode2(new InStageInfoData { Type = (int)InStageInfoType.Default, SearchID = 1, epNum = 0 }));
				BaseOperatorUnit.instance.LoadLevel_Async(PlaySceneType.PreGame);
				// Both the popup and the end of the load are waited for, so the popup's click
				// below is not cut off by the load.
				world.RunUntil(() => world.Find<SystemOneButtonPopup>() != null && BaseOperatorUnit.instance.IsLoaded());

				Assert.Equal(Datatable.Inst.GetUIText(UITextEnum.BATTLE_INVALID), Get<UnityEngine.UI.Text>(world.Find<SystemOneButtonPopup>(), "m_BodyTexts").text);
				world.Find<SystemOneButtonPopup>().OnClickButton(0);
				world.RunUntil(() => PlayerHost.loadedScenes.Last() == SceneName.Lobby && BaseOperatorUnit.instance.IsLoaded());
				// The battle map was never loaded.
				Assert.DoesNotContain("Game0001", PlayerHost.loadedScenes);
			}
		}
	}
}
