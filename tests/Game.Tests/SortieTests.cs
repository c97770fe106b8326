using System;
using System.Linq;
using Xunit;

namespace Game.Tests
{
	/// <summary>Issue 6: area select and unit select, the sortie and dispatch path, from the area select scene.</summary>
	public class SortieTests
	{
		/// <summary>The button whose label line holds text (the label's parent).</summary>
		static string Button(TestGame g, string text)
		{
			string path = g.PathOf(text);
			return path.Substring(0, path.LastIndexOf('/'));
		}

		/// <summary>The first active object whose path ends with end (or contains it, for clones).</summary>
		static string Path(TestGame g, string end)
		{
			foreach (string line in g.Screen.Split('\n'))
			{
				string path = line.Trim().Split(' ')[0];
				if (path.EndsWith(end) || path.EndsWith(end + "(Clone)")) return path;
			}
			throw new Xunit.Sdk.XunitException("No object ending " + end + " on screen:\n" + g.Screen);
		}

		static void WaitScene(TestGame g, string scene)
		{
			g.WaitFor(scene);
			g.Frames(10);
		}

		/// <summary>Area select → unit select of the first area's first sortie point.</summary>
		static void ToUnitSelect(TestGame g)
		{
			g.WaitFor("北海道管区");
			g.Click(Button(g, "北海道管区"));
			g.WaitFor("第1作戦区域");
			g.Click(Button(g, "第1作戦区域"));
			WaitScene(g, "SallyUnitSelectView");
			g.WaitFor("ミナ");
		}

		[Fact]
		public void AreaSelectListsAreasShowsTheGridAndGoesBackHome()
		{
			using (TestGame g = new TestGame("AreaSelectView"))
			{
				g.WaitFor("東北管区");
				g.Click(Button(g, "東北管区"));
				g.WaitFor("青森");
				g.Click(Button(g, "青森"));
				g.WaitFor("第2作戦区域");
				Assert.Contains(g.Server.Received, r => r.Api == "SortieAreaGlidList" && r.Body.Contains("\"prefid\":2"));

				// Back: sortie points → prefectures → areas → home.
				g.Click(Path(g, "CommonUI/backBtn"));
				g.WaitFor("岩手");
				g.Click(Path(g, "CommonUI/backBtn"));
				g.WaitFor("北海道管区");
				g.Click(Path(g, "CommonUI/backBtn"));
				g.WaitFor("HomeView");
			}
		}

		[Fact]
		public void UnitSelectStartsTheSortieWithTheChosenUnitAndItem()
		{
			using (TestGame g = new TestGame("AreaSelectView"))
			{
				ToUnitSelect(g);
				g.Click(Path(g, "/unitTab2"));
				g.WaitFor("サキ");
				g.Click(Path(g, "Canvas_supplement/SallyOptionPanel(Clone)/refAssistItemPanel/btnPlus"));
				g.WaitFor("1/3");
				g.Click(Path(g, "battleStartBtn"));
				g.WaitFor("CombatView");
				Assert.Contains(g.Server.Received, r => r.Api == "CombatStart" && r.Body.Contains("\"idx\":2") && r.Body.Contains("\"sortieid\":101"));
			}
		}

		[Fact]
		public void DispatchSendsTheUnitAndHomeShowsItRunning()
		{
			using (TestGame g = new TestGame("AreaSelectView"))
			{
				g.WaitFor("北海道管区");
				g.Click(Path(g, "expeditionTabBtn"));
				g.WaitFor("出撃");
				g.Click(Button(g, "東北管区"));
				g.WaitFor("物資輸送");
				g.Click(Button(g, "物資輸送"));
				WaitScene(g, "SallyUnitSelectView");
				g.WaitFor("サキ");
				g.Click(Path(g, "battleStartBtn"));
				WaitScene(g, "AreaSelectView");
				Assert.Contains(g.Server.Received, r => r.Api == "DispatchDo" && r.Body.Contains("\"idx\":2") && r.Body.Contains("\"did\":11"));

				// The dispatch-done popup, then the expedition list again.
				g.Click(Path(g, "/ASPopupOKBtn"));
				g.WaitFor("物資輸送");
				g.Click(Path(g, "CommonUI/backBtn"));
				g.WaitFor("北海道管区");
				g.Click(Path(g, "CommonUI/backBtn"));
				WaitScene(g, "HomeView");
				g.WaitFor("HomeInfo");
			}
		}

		[Fact]
		public void StartWithoutAUnitLeaderSendsNothingAndSaysWhy()
		{
			using (TestGame g = new TestGame("AreaSelectView"))
			{
				ToUnitSelect(g);
				g.Click(Path(g, "/unitTab3"));
				g.WaitFor("部隊長が未設定のため");
				g.Click(Path(g, "battleStartBtn"));
				g.Frames(60);
				Assert.DoesNotContain(g.Server.Received, r => r.Api == "CombatStart");
				Assert.Contains("部隊長が未設定のため\\n出撃できません", g.Screen);
			}
		}
	}
}
