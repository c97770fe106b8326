using System;
using System.Linq;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// Issue 8: unit organization (UnitOrganizationView) and its popups. The characters are those of
	/// the server's data/OrganizationState.json: battalion 1 holds ミナ (Lv.5), ユイ (Lv.8), サキ (Lv.11).
	/// </summary>
	public class OrganizationTests
	{
		const string Win = "UnitOrganizationView/Canvas/winOrganization(Clone)/";
		const string Slots = Win + "UnitsParenet/UnitInformation";
		const string Modal = "UnitOrganizationView/transModalCanvas/";

		/// <summary>The title runs until its start-up data (the bundle CRC list) is in, then the
		/// organization scene is opened, as the home menu opens it; it waits for battalion 1.</summary>
		static TestGame Open()
		{
			var g = new TestGame("TitleView");
			g.WaitFor("titlebackground");
			UnityEngine.SceneManagement.SceneManager.LoadScene("UnitOrganizationView");
			g.WaitFor("\"Lv.11\"");
			g.Frames(30);
			return g;
		}

		/// <summary>The body of the last request for api, waiting a few seconds for it.</summary>
		static string Sent(TestGame g, string api)
		{
			for (int i = 0; i < 300 && !g.Server.Received.Any(r => r.Api == api); i++) g.Frames(1);
			return g.Server.Received.Last(r => r.Api == api).Body;
		}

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
	}
}
