/*
 * These tests check that AppData's save data and its combat data each survive a save-and-load
 * round trip through the encrypted save file. A private key is set by reflection before any save.
 * Both objects are serialized before they are cleared, and the reloaded objects must serialize to
 * the same JSON.
 */
using System.IO;
using System.Reflection;
using Xunit;

namespace Game.Tests
{
	/// <summary>The rule the save job rests on: AppData saves and loads its data through the save file's encryption.</summary>
	public class SaveDataTests
	{
		[Fact]
		public void SaveDataAndCombatGameDataLoadBackEqual()
		{
			using (TestGame game = new TestGame())
			{
				game.Frames(5);
				AppData app = AppData.Instance;
				// The key is the AppData prefab's serialized value.
				typeof(AppData).GetField("AesKey", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(app, "0123456789abcdef");

				app.savedata.playerID = "100001";
				app.savedata.volumeBGM = 0.25f;
				app.savedata.isPostSelected = true;
				app.Save();
				CombatGameData combat = new CombatGameData();
				combat.combatType = CombatDef.CombatMode.pvp;
				combat.sortieid = 7;
				combat.playerUnitName = "第1大隊";
				combat.playerUnitList.Add(new CombatUnitData { idx = 1, unitName = "歩兵", currentHp = 5, maxHp = 9, state = UnitDef.UnitState.HalfDamaged });
				app.combatGameData = combat;
				app.SaveCombatGamedata();

				string saved = JsonUtil.Serialize(app.savedata);
				string savedCombat = JsonUtil.Serialize(combat);
				// The stored file must not contain the player ID in plain text.
				Assert.DoesNotContain("100001", File.ReadAllText(Path.Combine(game.DataDir, "_save/LocalDat.dat")));

				// Nulling both objects makes sure the values checked below come from the files.
				app.savedata = null;
				app.combatGameData = null;
				app.Load();
				app.LoadCombatGamedata();
				Assert.Equal(saved, JsonUtil.Serialize(app.savedata));
				Assert.Equal(savedCombat, JsonUtil.Serialize(app.combatGameData));
			}
		}
	}
}
