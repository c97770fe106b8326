using System;
using System.Linq;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// Unit organization (UnitOrganizationView) and its popups. The characters are those of
	/// the server's data/OrganizationState.json: battalion 1 holds ミナ (Lv.5), ユイ (Lv.8), サキ (Lv.11).
	/// </summary>
	public class OrganizationTests
	{
		const string Win = "UnitOrganizationView/Canvas/winOrganization(Clone)/";
		const string Slots = Win + "UnitsParenet/UnitInformation";
		const string Modal = "UnitOrganizationView/ModalCanvas/";
		const string List = "UnitOrganizationView/Canvas/winUnitList(Clone)/";
		const string Detail = "UnitOrganizationView/Canvas/UnitDetailPopup(Clone)/";
		const string Popups = "UnitOrganizationView/PopupCanvas/";

		/// <summary>Title → home → the organization button, as a player opens it; it waits for battalion 1.</summary>
		static TestGame Open()
		{
			var g = HomeTests.Open("\"Lv.11\"", "MainMenus/btnForm");
			g.Frames(30);
			return g;
		}

		/// <summary>The body of the last request for api, waiting a few seconds for it.</summary>
		static string Sent(TestGame g, string api)
		{
			for (int i = 0; i < 300 && !g.Server.Received.Any(r => r.Api == api); i++) g.Frames(1);
			return g.Server.Received.Last(r => r.Api == api).Body;
		}

		/// <summary>The text of the first object whose path ends with end.</summary>
		static string Text(TestGame g, string end)
		{
			string line = g.Screen.Split('\n').First(l => l.Split(' ')[0].Trim().EndsWith(end) || l.Trim().Split(' ')[0].EndsWith(end));
			int q = line.IndexOf('"');
			return q < 0 ? null : line.Substring(q).Trim().Trim('"');
		}

		/// <summary>From battalion 1 to the unit list (sorted by the saved key, first obtained last).</summary>
		static void ToUnitList(TestGame g)
		{
			g.Click(Win + "btnUnitList");
			g.WaitFor("UnitInfomationSmall(Clone)#8/charaNameVal");
			g.Frames(30);
		}

		/// <summary>Opens the detail of the unit list's slot n and waits for it.</summary>
		static void ToDetail(TestGame g, int n, string name)
		{
			g.Click(List + Nth("UnitInfomationSmall(Clone)", n) + "/btnSelect");
			g.WaitFor("lblName \"" + name + "\"");
			g.Frames(30);
		}

		/// <summary>From battalion 1 to ミナ's promotion popup, showing the server's costs.</summary>
		static void ToPromotion(TestGame g)
		{
			ToUnitList(g);
			ToDetail(g, 8, "ミナ");
			g.Click(Detail + "btnPromotion");
			g.WaitFor("needFuelStr \"200\"");
			g.Frames(10);
		}

		/// <summary>The nth of same-named siblings, as the screen names it (the first plain, then #2, #3...).</summary>
		static string Nth(string name, int n) { return n > 1 ? name + "#" + n : name; }

		static string Level(TestGame g, int slot)
		{
			string line = g.Screen.Split('\n').First(l => l.Contains(Slots + slot + "/lblCharaLevel"));
			return line.Substring(line.IndexOf('"')).Trim('"', ' ', '\r');
		}

		[Fact]
		public void BattalionReplacesAMemberAndDisbands()
		{
			using var g = Open();
			Assert.Equal("Lv.8", Level(g, 2));
			Assert.Contains(Slots + "2/imgCharaBanner [image: c_102_banner158x78_n]", g.Screen);

			// slot 2: ReplacementPopup lists the characters; リン (Lv.17) takes ユイ's place
			g.Click(Slots + "2/btnChange");
			g.WaitFor("リン");
			g.Frames(30);
			g.Click(g.PathOf("\"リン\"").Replace("/charaNameVal", "/btnListSelect"));
			g.Frames(30);
			g.Click(Modal + "ReplacementPopup(Clone)/btnPopupYes");
			Assert.Contains("\"uidx\":1,\"midx\":2,\"bcid\":1002,\"ecid\":1005", Sent(g, "OrganizationUnitMemberDo"));
			g.WaitFor("\"Lv.17\"");
			Assert.Equal("Lv.17", Level(g, 2));

			// disband: the first battalion keeps its first member only
			g.Frames(30);
			g.Click(Win + "btnDissolve");
			g.WaitFor("BattalionDissolvePopup(Clone)/btnPopupYes");
			g.Frames(10);
			g.Click(Modal + "BattalionDissolvePopup(Clone)/btnPopupYes");
			Assert.Contains("\"uidx\":1", Sent(g, "OrganizationUnitDisband"));
			g.Frames(60);
			Assert.Equal("Lv.5", Level(g, 1));
			Assert.Equal("", Level(g, 2));
			Assert.Equal("", Level(g, 3));
		}
	
		[Fact]
		public void UnitListSortsByThePopupsKeyAndOpensADetail()
		{
			using var g = Open();
			ToUnitList(g);
			Assert.Equal("ツバサ", Text(g, List + "UnitInfomationSmall(Clone)/charaNameVal"));
			Assert.Equal("ミナ", Text(g, List + "UnitInfomationSmall(Clone)#8/charaNameVal"));

			// Lv., ascending: the lowest level first
			g.Click(List + "btnSort");
			g.WaitFor("baseSortBtn(Clone)#3/lblMenu");
			g.Frames(10);
			g.Click(Popups + "UnitSortPopup(Clone)/baseSortBtn(Clone)#3");
			g.Frames(30);	// a pressed button blinks before another press counts
			g.Click(Popups + "UnitSortPopup(Clone)/btnAscend");
			g.Frames(30);
			g.Click(Popups + "UnitSortPopup(Clone)/btnYes");
			g.WaitFor("sortStr \"Lv.\"");
			g.Frames(30);
			string[] names = Enumerable.Range(1, 8).Select(i => Text(g, List + Nth("UnitInfomationSmall(Clone)", i) + "/charaNameVal")).ToArray();
			Assert.Equal(new[] { "ミナ", "ユイ", "サキ", "アオイ", "リン", "ハナ", "カエデ", "ツバサ" }, names);
			Assert.DoesNotContain("UnitSortPopup(Clone)", g.Screen);

			// the detail with its status and radar chart
			ToDetail(g, 3, "サキ");
			Assert.Equal("Lv.11", Text(g, Detail + "lblLevel"));
			Assert.Equal(":28", Text(g, Detail + "statusPanel/lblAtkSol"));
			Assert.Equal("120", Text(g, Detail + "raderChart/lblPower"));
			Assert.Equal("30", Text(g, Detail + "raderChart/lblStatusList[0]"));
		}

		[Fact]
		public void EquippingAndUnequippingAWeaponShowsInTheDetail()
		{
			using var g = Open();
			ToUnitList(g);
			ToDetail(g, 8, "ミナ");
			Assert.Equal("M4カービン", Text(g, Detail + "equipList[0]/nameVal"));

			// slot 2: the equipment list of the slot's type; RPG-7 is put on
			g.Click(Detail + "equipList[1]/btnSelect");
			g.WaitFor("\"RPG-7\"");
			g.Frames(10);
			g.Click(g.PathOf("\"RPG-7\"").Replace("/nameVal", "/btnSelect"));
			g.Frames(10);
			g.Click(Popups + "EquipmentPopup(Clone)/btnPopupYes");
			Assert.Contains("\"ucid\":1001,\"idx\":2,\"eaid\":2003", Sent(g, "OrganizationCharaEquipDo"));
			g.WaitFor("equipList[1]/nameVal \"RPG-7\"");

			// slot 1's rifle taken off
			g.Frames(30);
			g.Click(Detail + "equipList[0]/btnRelease");
			g.Frames(120);
			Assert.Contains("\"ucid\":1001,\"idx\":1,\"eaid\":0", Sent(g, "OrganizationCharaEquipDo"));
			Assert.Equal("", Text(g, Detail + "equipList[0]/nameVal"));
			Assert.Equal("RPG-7", Text(g, Detail + "equipList[1]/nameVal"));
		}
	
		const string DischargeBox = "UnitOrganizationView/Canvas/DischargePopup(Clone)/";

		/// <summary>The unit list → the discharge popup, once its row (unitInformationLong(Clone)#n) shows.</summary>
		static void OpenDischarge(TestGame g, string row)
		{
			ToUnitList(g);
			g.Click(List + "btnDischarge");
			g.WaitFor("listArea/" + row + "/charaNameVal");
			g.Frames(30);
		}

		/// <summary>The discharge popup's row is chosen: its name shows as the one to discharge.</summary>
		static void Choose(TestGame g, string row, string name)
		{
			Assert.Equal(name, Text(g, DischargeBox + "listArea/" + row + "/charaNameVal"));
			g.Click(DischargeBox + "listArea/" + row + "/btnListSelect");
			g.Frames(30);
			Assert.Equal(name, Text(g, DischargeBox + "sourceArea/unitInformationLong(Clone)/charaNameVal"));
		}

		/// <summary>The discharge popup's yes, then the check popup's yes: the chosen character is sent.</summary>
		static void Discharge(TestGame g, int cid)
		{
			g.Click(DischargeBox + "btnPopupYes");
			g.WaitFor("DischargeCheckPopup(Clone)/btnPopupYes");
			g.Frames(10);
			g.Click(Popups + "DischargeCheckPopup(Clone)/btnPopupYes");
			Assert.Contains("\"cids\":" + cid, Sent(g, "OrganizationCharaDischargeDo"));
		}

		[Fact]
		public void DischargeSendsTheChosenCharacterAndLeavesOutTheProtectedOne()
		{
			using var g = Open();
			const string d = DischargeBox;
			OpenDischarge(g, "unitInformationLong(Clone)");
			// ツバサ is protected (prt 1): she is not in the list to choose from
			Assert.DoesNotContain(d + "listArea/unitInformationLong(Clone)/charaNameVal \"ツバサ\"", g.Screen);
			Assert.DoesNotContain("\"ツバサ\"", string.Join("\n", g.Screen.Split('\n').Where(l => l.Contains("DischargePopup"))));

			Choose(g, "unitInformationLong(Clone)", "カエデ");
			Discharge(g, 1007);
			g.WaitFor("DischargeResultPopup(Clone)/fuelVal \"10\"");

			// back on the unit list, カエデ is gone from it
			g.Frames(30);
			g.Click(Popups + "DischargeResultPopup(Clone)/btnPopupYes");
			g.Frames(60);
			g.Click(d + "btnPopupNo");
			g.WaitFor("AllUnitNum \"7/100\"");
			g.Frames(30);
			string[] names = Enumerable.Range(1, 8).Select(i => Text(g, List + Nth("UnitInfomationSmall(Clone)", i) + "/charaNameVal")).ToArray();
			Assert.Equal(new[] { "ツバサ", "ハナ", "リン", "アオイ", "サキ", "ユイ", "ミナ", "" }, names);
		}
	
		[Fact]
		public void DischargeAfterASortTakesTheChosenCharacterOffTheList()
		{
			using var g = Open();
			const string d = DischargeBox;
			OpenDischarge(g, "unitInformationLong(Clone)#5");
			// サキ, the fifth, is chosen; the sort by Lv. (ascending) then moves her to the third place
			Choose(g, "unitInformationLong(Clone)#5", "サキ");
			g.Click(d + "btnSort");
			g.WaitFor("baseSortBtn(Clone)#3/lblMenu");
			g.Frames(10);
			g.Click(Popups + "UnitSortPopup(Clone)/baseSortBtn(Clone)#3");
			g.Frames(30);
			g.Click(Popups + "UnitSortPopup(Clone)/btnAscend");
			g.Frames(30);
			g.Click(Popups + "UnitSortPopup(Clone)/btnYes");
			g.WaitFor("sortStr \"Lv.\"");
			g.WaitFor("listArea/unitInformationLong(Clone)#3/charaNameVal \"サキ\"");

			Discharge(g, 1003);
			g.WaitFor("DischargeResultPopup(Clone)/fuelVal");
			g.Frames(30);
			g.Click(Popups + "DischargeResultPopup(Clone)/btnPopupYes");
			g.WaitFor("listArea/unitInformationLong(Clone)#5/charaNameVal \"ハナ\"");

			// サキ is gone from the list; リン, fifth after the sort, is still there
			string[] names = Enumerable.Range(1, 5).Select(i => Text(g, d + "listArea/" + Nth("unitInformationLong(Clone)", i) + "/charaNameVal")).ToArray();
			Assert.Equal(new[] { "ミナ", "ユイ", "アオイ", "リン", "ハナ" }, names);
		}

		[Fact]
		public void RemodelingPromotionAndPurgationConfirmSendAndShowTheirResult()
		{
			using (var g = Open())
			{
				// remodeling ミナ with リン as material: the check popup lists her, then the result
				ToUnitList(g);
				ToDetail(g, 8, "ミナ");
				Assert.DoesNotContain(Detail + "btnPurgation", g.Screen);	// she does not awaken (mg_f 0)
				g.Click(Detail + "btnRemodeling");
				const string r = Popups + "RemodelingPopup(Clone)/";
				g.WaitFor("listArea/UnitInfomationMaterial(Clone)#3/charaNameVal \"リン\"");
				g.Frames(30);
				g.Click(r + "listArea/UnitInfomationMaterial(Clone)#3/btnListSelect");
				g.Frames(30);
				Assert.Equal("リン", Text(g, r + "sourceArea/MaterialPanel(Clone)/charaNameVal"));
				g.Click(r + "btnPopupYes");
				g.WaitFor("materialNames \"リン Lv.17\"");
				g.Frames(10);
				g.Click(Popups + "RemodelingCheckPopup(Clone)/btnPopupYes");
				Assert.Contains("\"ucid\":1001,\"cids\":\"1005\"", Sent(g, "OrganizationCharaCustomDo"));
				g.WaitFor("RemodelingResultPopup(Clone)/prmNewLv \"5\"");
			}
			using (var g = Open())
			{
				// promotion of ミナ: the costs from the server, then the next rank's card
				ToPromotion(g);
				const string p = Popups + "PromotionPopup(Clone)/";
				Assert.Contains(p + "cardImageAfter [image: c_101_card_03]", g.Screen);
				g.Click(p + "btnPopupYes");
				Assert.Contains("\"ucid\":1001", Sent(g, "OrganizationCharaRankupDo"));
				g.WaitFor("PromotionResultPopup(Clone)/cardImage [image: c_101_card_03]");
			}
			using (var g = Open())
			{
				// purgation (awakening) of ユイ: the needs, then her own awakened card
				ToUnitList(g);
				ToDetail(g, 7, "ユイ");
				g.Click(Detail + "btnPurgation");
				g.WaitFor("needItemStr \"1 (所持数 1)\"");
				g.Frames(10);
				g.Click(Popups + "PurgationPopup(Clone)/btnPopupYes");
				Assert.Contains("\"ucid\":1002", Sent(g, "OrganizationCharaPurgationDo"));
				g.WaitFor("PurgationDonePopup(Clone)/cardImageAfter [image: c_102e_card_02]");
				// awakened once: her detail opened again has no purgation button
				RaidTests.ClickUntilGone(g, g.PathOf("PurgationDonePopup(Clone)/btnPopupNo"), "PurgationDonePopup(Clone)");
				g.WaitFor(Detail + "imgChara [image: c_102e_card_02]");
				RaidTests.ClickUntilGone(g, Detail + "btnPopupClose", "UnitDetailPopup(Clone)");
				// the detail asked for a reload: her row is refilled with her awakened banner before it is clicked
				g.WaitFor(List + Nth("UnitInfomationSmall(Clone)", 7) + "/charaBanner [image: c_102e_banner188x142_n]");
				ToDetail(g, 7, "ユイ");
				Assert.DoesNotContain(Detail + "btnPurgation", g.Screen);
			}
		}
	
		[Fact]
		public void PromotionSpendsTheMaterialsHomeShows()
		{
			using var g = Open();
			// promoting ミナ spends the rank_prm costs (fuel 200, ammo 200, steel 100) of the 500 each
			ToPromotion(g);
			g.Click(Popups + "PromotionPopup(Clone)/btnPopupYes");
			g.WaitFor("PromotionResultPopup(Clone)/cardImage");
			g.ClickUntil("GlobalBox/mainFunctionCanvas/MainFunction/MenuList/btnHome", "HomeView/Canvas/basePanel/MainMenus/btnRepair", 90f);
			g.WaitFor("PlayerInfoPanel/lblName \"テスト提督\"");
			g.Frames(30);
			Assert.Contains("MaterialInfoPanel/lblFuel \"300\"", g.Screen);
			Assert.Contains("MaterialInfoPanel/lblSteel \"400\"", g.Screen);
		}

		[Fact]
		public void BattalionTabsCanBeChosenAgain()
		{
			using var g = Open();
			// battalion 2 (アオイ, Lv.14), battalion 1 again (ミナ, Lv.5), and battalion 2 again
			g.Click(Win + "listBtnTabUnit[1]");
			g.WaitFor(Slots + "1/lblCharaLevel \"Lv.14\"");
			g.Frames(30);
			g.Click(Win + "listBtnTabUnit[0]");
			g.WaitFor(Slots + "1/lblCharaLevel \"Lv.5\"");
			g.Frames(30);
			g.Click(Win + "listBtnTabUnit[1]");
			g.WaitFor(Slots + "1/lblCharaLevel \"Lv.14\"");
		}

		[Fact]
		public void DetailSwitchesItsTabsAndShowsTheStandThenCloses()
		{
			using var g = Open();
			ToUnitList(g);
			ToDetail(g, 1, "ツバサ");
			// the power tab and back to the status tab
			g.Click(Detail + "tabs/btnTabPower");
			g.WaitFor(Detail + "goPower");
			Assert.DoesNotContain(Detail + "goStatus", g.Screen);
			g.Frames(30);
			g.Click(Detail + "tabs/btnTabStatus");
			g.WaitFor(Detail + "goStatus");
			Assert.DoesNotContain(Detail + "goPower", g.Screen);

			// the stand, closed, then the detail closed
			g.Frames(30);
			g.Click(Detail + "btnStand");
			g.WaitFor("StandPopup(Clone)/btnClose");
			g.Frames(30);
			HomeTests.ClickUntilGone(g, g.PathOf("StandPopup(Clone)/btnClose"));
			HomeTests.ClickUntilGone(g, Detail + "btnPopupClose");
			Assert.Empty(UnityEngine.Engine.Errors);
		}

		[Fact]
		public void PvPBattalionIsRenamedAndChangesItsMembers()
		{
			using var g = Open();
			// battalion 1's tab holds no PvP buttons (they are under the PvP tab's name edit group)
			Assert.DoesNotContain("btnPvPNameEdit", g.Screen);
			Assert.DoesNotContain("btnPvPSkillTree", g.Screen);
			g.Click(Win + "listBtnTabUnit[4]");
			g.WaitFor("txtPvPBattalionName \"対人戦陣\"");
			g.Frames(30);
			const string pvp = Win + "PVPParent/PVPUnitInformation";
			Assert.Equal("Lv.8", Text(g, pvp + "2/lblCharaLevel"));

			// an empty name is refused without a request; a name is sent and shown
			g.Click(Win + "goSelectedUnitNameEdit/btnPvPNameEdit");
			const string n = Modal + "PvPNameInputPopup/";
			g.WaitFor("nameField [input: \"対人戦陣\"]");
			g.Type(n + "nameField", "");
			g.Click(n + "btnOK");
			g.WaitFor("lblError \"戦陣名を入力してください\"");
			Assert.DoesNotContain(g.Server.Received, r => r.Api == "PvPChangeBattalionName");
			g.Frames(30);
			g.Type(n + "nameField", "Steel");
			g.Click(n + "btnOK");
			Assert.Contains("\"name\":\"Steel\"", Sent(g, "PvPChangeBattalionName"));
			g.WaitFor("txtPvPBattalionName \"Steel\"");
			Assert.DoesNotContain("PvPNameInputPopup", g.Screen);

			// slot 3 gets カエデ (Lv.23)
			g.Frames(30);
			g.Click(pvp + "3/btnChange");
			g.WaitFor("unitListArea/unitInformationLong(Clone)#2/charaNameVal \"カエデ\"");
			g.Frames(30);
			g.Click(Modal + "ReplacementPopup(Clone)/unitListArea/unitInformationLong(Clone)#2/btnListSelect");
			g.Frames(30);
			g.Click(Modal + "ReplacementPopup(Clone)/btnPopupYes");
			Assert.Contains("\"midx\":3,\"bcid\":0,\"ecid\":1007", Sent(g, "PvPOrganizationUnitMemberDo"));
			g.WaitFor("PVPUnitInformation3/lblCharaLevel \"Lv.23\"");
		}
	
		[Fact]
		public void UsingAnItemSendsItAndShowsTheNewAffectionAndCount()
		{
			using var g = Open();
			ToUnitList(g);
			ToDetail(g, 8, "ミナ");
			g.Click(Detail + "btnUseItem");
			g.WaitFor("btnItemBase(Clone)/lblMenu \"補給物資 x3\"");
			g.Frames(10);
			g.Click(Popups + "ItemListModal(Clone)/btnItemBase(Clone)");
			Assert.Contains("\"ucid\":1001,\"iid\":1", Sent(g, "OrganizationUseItem"));
			g.WaitFor("btnItemBase(Clone)/lblMenu \"補給物資 x2\"");
			Assert.Equal("5", Text(g, Detail + "lblLove"));
		}
	}
}
