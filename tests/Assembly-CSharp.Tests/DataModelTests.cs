/*
 * Tests the data model the game is built on. Settings and saved formations are encoded to JSON and
 * read back through AL.Util, as DeviceSaveManager does. CastValue turns table text and server
 * numbers into typed values. Replies parsed by Account.J update GiantDictionary and PvpLog.
 * DeviceStoreTests checks that SecurityPlayerPrefs persists to a temporary folder and that
 * PlayerDataStore callbacks fire only on a changed value; Dispose resets the shared PlayerHost and
 * deletes that folder after each test.
 */
using System;
using System.Collections.Generic;
using System.IO;
using AL.Security;
using UnityEngine;
using Xunit;

namespace GameTests
{
	// The data model every job rests on: server replies land in GiantNetElement / GiantDictionary /
	// GiantList, and device settings go through AL.Util's JSON into SecurityPlayerPrefs.
	public class DataModelTests
	{
		[Fact]
		public void SettingsRoundTripAsDeviceSaveManagerStoresThem()
		{
			var saved = new SettingData();
			saved.gameData.fpsGrade = 0;
			saved.gameData.currentLanguage = "ko";
			// The value is beyond int range and needs more than a float's precision, so the
			// read-back proves it is not narrowed on the way through JSON.
			saved.gameData.savedMidNightTime = 1700000000123L;
			// Only alert 2 is turned off, so the load must set that one entry while alert 3 keeps
			// the value it had in the saved object.
			saved.gameData.gameAlerts[2] = false;
			saved.soundData.volumeBGM = 0.3f;
			saved.soundData.isMuteSoundEft = true;

			// DeviceSaveManager.LoadGameSetting: GetFields(settingData, JsonDecode(json))
			var loaded = (SettingData)AL.Util.GetFields(new SettingData(), AL.Util.JsonDecode(saved.ToJson()));

			Assert.Equal(0, loaded.gameData.fpsGrade);
			Assert.Equal("ko", loaded.gameData.currentLanguage);
			Assert.Equal(1700000000123L, loaded.gameData.savedMidNightTime);
			Assert.False(loaded.gameData.gameAlerts[2]);
			Assert.True(loaded.gameData.gameAlerts[3]);
			Assert.Equal(0.3f, loaded.soundData.volumeBGM);
			Assert.True(loaded.soundData.isMuteSoundEft);
		}

		[Fact]
		public void NestedDictionariesOfArraysRoundTripAsSavedFormations()
		{
			var forms = new Dictionary<int, Dictionary<int, GameFormData>>();
			forms[2] = new Dictionary<int, GameFormData>();
			forms[2][1] = new GameFormData { idHeroes = new[] { 3, 0, 7 }, isAutoSkillEnables = new[] { true, false, true } };

			// DeviceSaveManager.SaveGameFormInfos / LoadGameFormInfos
			var loaded = new Dictionary<int, Dictionary<int, GameFormData>>();
			// JSON object keys are strings, so GetDictFields must turn "2" and "1" back into int
			// keys for loaded[2][1] to exist, then fill each GameFormData's arrays.
			AL.Util.GetDictFields(loaded, AL.Util.JsonDecode(AL.Util.JsonEncode2(forms)));

			Assert.Equal(new[] { 3, 0, 7 }, loaded[2][1].idHeroes);
			Assert.Equal(new[] { true, false, true }, loaded[2][1].isAutoSkillEnables);
		}

		[Fact]
		public void CastValueConvertsTableAndServerShapes()
		{
			// An enum is read from its number as text, from its name, or from a long as JSON
			// numbers decode; "1" gives MAX_HP and 2L gives PHYSICAL.
			Assert.Equal(CHILD_STAT.MAX_HP, AL.Util.CastValue(typeof(CHILD_STAT), "1"));
			Assert.Equal(CHILD_STAT.MAGICAL, AL.Util.CastValue(typeof(CHILD_STAT), "MAGICAL"));
			Assert.Equal(CHILD_STAT.PHYSICAL, AL.Util.CastValue(typeof(CHILD_STAT), 2L));
			// A bool is read from "1"/"0" as well as from "True".
			Assert.Equal(true, AL.Util.CastValue(typeof(bool), "1"));
			Assert.Equal(true, AL.Util.CastValue(typeof(bool), "True"));
			Assert.Equal(false, AL.Util.CastValue(typeof(bool), "0"));
			// A null value yields the type's default, 0 for int, instead of throwing.
			Assert.Equal(0, AL.Util.CastValue(typeof(int), null));
			Assert.Equal(2.5f, AL.Util.CastValue(typeof(float), "2.5"));
			Assert.Equal(new List<float> { 0.3f, 1f }, AL.Util.CastValue(typeof(List<float>), AL.Util.JsonDecode("[0.3,1]")));
		}

		[Fact]
		public void ReplyFillsNestedElementsKeysAndMergesLaterParts()
		{
			var areas = new GiantDictionary<int, GiantAreaData>();
			var added = new List<int>();
			areas.newDelegate += (k, v) => added.Add(k);

			// Area 5 nests a plain element, fever, and a dictionary of episodes. The second reply
			// names only episode 4's value, so it must merge into area 5 without replacing it and
			// without firing newDelegate for key 5 again.
			areas.UpdateValues(Account.J("{'5':{'count':2,'fever':{'count':3},'eps':{'3':{'clear':true,'category':4}}}}"), false);
			areas.UpdateValues(Account.J("{'5':{'eps':{'4':{'value':9}}}}"), false);

			GiantAreaData area = areas[5];
			Assert.Equal(new[] { 5 }, added);
			Assert.Equal(5, area.idSearch);                    // SetKey from the reply's key
			Assert.Equal(2, area.count);                       // kept by the second, partial reply
			Assert.Equal(3, area.fever.count);                 // nested element
			Assert.True(area.eps[3].clear);
			// epNum comes from the episode's key "3", as idSearch comes from the area's key.
			Assert.Equal(3, area.eps[3].epNum);
			Assert.Equal(5, area.eps[3].idSearch);             // set by the area's newDelegate
			Assert.Equal(9, area.eps[4].value);
			Assert.Equal(5, area.eps[4].idSearch);
		}

		[Fact]
		public void NullRemovesAKeyAndClearDropsTheKeysNotSent()
		{
			var items = new GiantDictionary<int, int>();
			var updated = new List<string>();
			items.updateDelegate += (k, v) => updated.Add(k + "=" + v);

			items.UpdateValues(Account.J("{'11':100,'12':5}"), false);
			// The null value removes key 12 without an updateDelegate call, as the expected list
			// shows; the new key 13 is reported.
			items.UpdateValues(Account.J("{'12':null,'13':1}"), false);
			Assert.Equal(new[] { 11, 13 }, new List<int>(items.Keys).ToArray());

			// With the clear flag set, the keys missing from the reply (11 and 13) are dropped,
			// again without any update call.
			items.UpdateValues(Account.J("{'14':2}"), true);
			Assert.Equal(new[] { 14 }, new List<int>(items.Keys).ToArray());
			Assert.Equal(new[] { "11=100", "12=5", "13=1", "14=2" }, updated);
		}

		[Fact]
		public void ListInAReplyReplacesTheOldList()
		{
			var log = new PvpLog();
			log.UpdateValues(Account.J("{'battleLog':[{'_id':1,'point':5},{'_id':2}],'defenseLog':[{'_id':8}]}"));
			// This reply has no defenseLog, so that list keeps its entry while battleLog is
			// replaced whole rather than merged by _id.
			log.UpdateValues(Account.J("{'battleLog':[{'_id':3,'calcFlag':true}]}"));

			Assert.Single(log.battleLog);
			Assert.Equal(3L, log.battleLog[0]._id);
			Assert.True(log.battleLog[0].calcFlag);
			Assert.Equal(8L, log.defenseLog[0]._id);
		}
	}

	// Device storage and the player values the widgets show: they need the engine's PlayerPrefs
	// and AccountDataStore, so they run with the other engine tests.
	[Collection("Player")]
	public class DeviceStoreTests : IDisposable
	{
		/// <summary>
		/// A folder with a fresh GUID keeps each test's PlayerPrefs.json apart; xUnit makes a new
		/// instance, and so a new folder, per test.
		/// </summary>
		readonly string m_Folder = Path.Combine(Path.GetTempPath(), "DeviceStoreTests-" + Guid.NewGuid().ToString("N"));

		public void Dispose()
		{
			PlayerHost.Reset();
			if (Directory.Exists(m_Folder))
				Directory.Delete(m_Folder, true);
		}

		/// <summary>
		/// Records each UpdateData call as "Type=data" so a test can compare the exact calls
		/// received.
		/// </summary>
		class Field : IPlayerDataField
		{
			public readonly List<string> calls = new List<string>();
			public void UpdateData(PlayerDataFieldType type, string data) { calls.Add(type + "=" + data); }
		}

		[Fact]
		public void SecurityPlayerPrefsHidesWhatItKeepsAndReadsItBack()
		{
			PlayerHost.Reset();
			PlayerHost.persistentDataPath = m_Folder;
			Directory.CreateDirectory(m_Folder);
			new SecurityPlayerPrefs().SetString("Game_Setting", "{\"fpsGrade\":1}");
			new SecurityPlayerPrefs().SetString("UID", "42");
			// UID is set and then deleted, so reading it after the reload must give an empty
			// string rather than "42".
			new SecurityPlayerPrefs().DeleteKey("UID");

			// The second Reset drops what was held in memory, so the values read next must come
			// from the file.
			PlayerHost.Reset();                         // read again from the file
			PlayerHost.persistentDataPath = m_Folder;
			var prefs = new SecurityPlayerPrefs();
			string stored = File.ReadAllText(Path.Combine(m_Folder, "PlayerPrefs.json"));

			Assert.Equal("{\"fpsGrade\":1}", prefs.GetString("Game_Setting"));
			Assert.Equal(string.Empty, prefs.GetString("UID"));
			// The file must hold neither the key nor the value as clear text.
			Assert.DoesNotContain("Game_Setting", stored);
			Assert.DoesNotContain("fpsGrade", stored);
		}

		[Fact]
		public void AccountValuesNotifyTheRegisteredFieldsOnChangeOnly()
		{
			AccountDataStore store = Account.New();
			PlayerHost.RunFrames(2);

			var gold = new Field();
			var ticket = new Field();
			PlayerDataStore.RegisterCallback(PlayerDataFieldType.Gold, gold);
			PlayerDataStore.RegisterCallback(PlayerDataFieldType.NormalTicket, ticket);
			Assert.Single(gold.calls);                     // registering reports the value now held
			gold.calls.Clear();
			ticket.calls.Clear();
			try
			{
				// The new gold is 123 above the value held, so the update is a real change and
				// must be reported once.
				int newGold = PlayerDataStore.PlayerData.Gold + 123;
				store.user.UpdateValues(Account.J("{'tGold':" + newGold + "}"));
				store.UpdateAccountInfo();
				store.UpdateAccountInfo();                 // same value again: no call
				// The ticket count is read from PlayerData after this update, so the assert checks
				// that item 201's change reached NormalTicket and was reported once with that
				// value.
				store.items.UpdateValues(Account.J("{'11':5,'201':" + (PlayerDataStore.PlayerData.NormalTicket + 7) + "}"), false);

				Assert.Equal(new[] { "Gold=" + newGold }, gold.calls);
				Assert.Equal(new[] { "NormalTicket=" + PlayerDataStore.PlayerData.NormalTicket }, ticket.calls);
			}
			finally
			{
				// Unregistering in finally keeps these fields out of the shared PlayerDataStore
				// even when an assert fails.
				PlayerDataStore.UnregisterCallback(PlayerDataFieldType.Gold, gold);
				PlayerDataStore.UnregisterCallback(PlayerDataFieldType.NormalTicket, ticket);
			}
		}
	}
}
