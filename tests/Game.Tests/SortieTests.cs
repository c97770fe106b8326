using System.Linq;
using Quarotor.Foundation;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>Area select and unit select, the sortie and dispatch path, from the area select scene.</summary>
	public class SortieTests
	{
		/// <summary>The button whose label line holds text (the label's parent).</summary>
		static string Button(TestGame g, string text)
		{
			string path = g.PathOf(text);
			return path.Substring(0, path.LastIndexOf('/'));
		}

		/// <summary>The first active object whose path ends with end (or contains it, for clones).</summary>
		internal static string Path(TestGame g, string end)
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

		/// <summary>Waits for text, then lets the screen settle (a request in flight locks the buttons).</summary>
		static void Settle(TestGame g, string text)
		{
			g.WaitFor(text);
			g.Frames(30);
		}

		/// <summary>Title → name → post → home (a player past the tutorial, its start-up popups closed) → area select.</summary>
		internal static TestGame AreaSelect()
		{
			return HomeTests.Open("AreaSelectView/CommonUI/backBtn", "MainMenus/btnSally");
		}

		/// <summary>Area select → unit select of the first area's first sortie point.</summary>
		internal static void ToUnitSelect(TestGame g)
		{
			Settle(g, "北海道管区");
			g.Click(Button(g, "北海道管区"));
			Choose(g, "第1作戦区域", "ミナ");
		}

		/// <summary>The sortie point or dispatch named point → its unit select, once member shows.</summary>
		static void Choose(TestGame g, string point, string member)
		{
			Settle(g, point);
			g.Click(Button(g, point));
			WaitScene(g, "SallyUnitSelectView");
			Settle(g, member);
		}

		[Fact]
		public void AreaSelectListsAreasShowsTheGridAndGoesBackHome()
		{
			using (TestGame g = AreaSelect())
			{
				Settle(g, "東北管区");
				g.Click(Button(g, "東北管区"));
				Settle(g, "青森");
				g.Click(Button(g, "青森"));
				Settle(g, "第2作戦区域");
				Assert.Contains(g.Server.Received, r => r.Api == "SortieAreaGlidList" && r.Body.Contains("\"prefid\":2"));

				// Back: sortie points → prefectures → areas → home.
				g.Click(Path(g, "CommonUI/backBtn"));
				Settle(g, "岩手");
				g.Click(Path(g, "CommonUI/backBtn"));
				Settle(g, "北海道管区");
				g.Click(Path(g, "CommonUI/backBtn"));
				g.WaitFor("HomeView");
				g.WaitFor("PlayerInfoPanel/lblName \"テスト提督\"");
			}
		}

		[Fact]
		public void UnitSelectStartsTheSortieWithTheChosenUnitAndItem()
		{
			using (TestGame g = AreaSelect())
			{
				ToUnitSelect(g);
				// One option panel, the one the window makes itself, and no error in making it.
				Assert.Single(g.Screen.Split('\n'), l => l.Trim().EndsWith("/SallyOptionPanel(Clone)"));
				Assert.DoesNotContain(Engine.Errors, e => e.Contains("SallyOptionPanel"));
				g.Click(Path(g, "/unitTab2"));
				Settle(g, "サキ");
				g.Click(Path(g, "Canvas_supplement/SallyOptionPanel(Clone)/refAssistItemPanel/btnPlus"));
				Settle(g, "1/3");
				g.Click(Path(g, "battleStartBtn"));
				g.WaitFor("CombatView");
				Assert.Contains(g.Server.Received, r => r.Api == "CombatStart" && r.Body.Contains("\"idx\":2") && r.Body.Contains("\"sortieid\":101"));
				// The combat scene gets the sortie with the chosen item.
				SortieStart sortie = SingletonMonoBehaviour<AppData>.Instance.sortieStartData;
				Assert.Equal(101, sortie.sortieid);
				Assert.Equal(1, sortie.boost.Single().useNum);
			}
		}

		/// <summary>Area select → expedition tab → the dispatch named name → its unit select (battalion 2, サキ).</summary>
		static void ToDispatch(TestGame g, string name)
		{
			Settle(g, "北海道管区");
			g.Click(Path(g, "expeditionTabBtn"));
			Settle(g, "出撃");
			g.Click(Button(g, "東北管区"));
			Choose(g, name, "サキ");
		}

		[Fact]
		public void DispatchSendsTheUnitAndHomeTimesIt()
		{
			using (TestGame g = AreaSelect())
			{
				ToDispatch(g, "物資輸送");
				g.Click(Path(g, "battleStartBtn"));
				WaitScene(g, "AreaSelectView");
				Assert.Contains(g.Server.Received, r => r.Api == "DispatchDo" && r.Body.Contains("\"idx\":2") && r.Body.Contains("\"did\":11"));

				// The dispatch-done popup, then the expedition list again.
				g.Click(Path(g, "/ASPopupOKBtn"));
				Settle(g, "物資輸送");
				g.Click(Path(g, "CommonUI/backBtn"));
				Settle(g, "北海道管区");
				g.Click(Path(g, "CommonUI/backBtn"));
				WaitScene(g, "HomeView");
				// Home's dispatch timer shows the dispatch running (HomeInfo "dispatch": 1800 s).
				g.ClickUntil("HomeView/Canvas/basePanel/TimeInfoPanel/DispachInfoPanel/timeInfoPanel", "TimeInfoButton(Clone)/lblTime \"00:29:");
			}
		}

		[Fact]
		public void ADispatchedBattalionIsRefusedUntilItComesBackWithItsResult()
		{
			using (TestGame g = AreaSelect())
			{
				ToDispatch(g, "沿岸警備");
				g.Click(Path(g, "battleStartBtn"));
				WaitScene(g, "AreaSelectView");
				g.Click(Path(g, "/ASPopupOKBtn"));
				Choose(g, "沿岸警備", "サキ");
				g.Click(Path(g, "battleStartBtn"));
				g.WaitFor("既に派遣中のため\\n派遣できません");

				// 沿岸警備 takes 20 s (DispatchList.json): home after that shows its result once, and the battalion goes again.
				g.ClickUntil(Path(g, "CommonUI/backBtn"), "AreaSelectView");
				Settle(g, "沿岸警備");
				g.Click(Path(g, "CommonUI/backBtn"));
				Settle(g, "北海道管区");
				Engine.Wait(20f);
				g.ClickUntil("AreaSelectView/CommonUI/backBtn", "DispatchResultPopup(Clone)/imgPanelBack/lblName \"沿岸警備\"");
				Assert.Contains("lblResult \"成功\"", g.Screen);
				HomeTests.ClickUntilGone(g, "HomeView/Canvas/basePanel/DispatchResultPopup(Clone)/imgPanelBack/btnClose");
				g.ClickUntil("HomeView/Canvas/basePanel/MainMenus/btnSally", "北海道管区");
				ToDispatch(g, "沿岸警備");
				g.Click(Path(g, "battleStartBtn"));
				WaitScene(g, "AreaSelectView");
				Assert.Equal(2, g.Server.Received.Count(r => r.Api == "DispatchDo"));
			}
		}

		[Fact]
		public void StartWithoutAUnitLeaderSendsNothingAndSaysWhy()
		{
			using (TestGame g = AreaSelect())
			{
				ToUnitSelect(g);
				g.Click(Path(g, "/unitTab3"));
				Settle(g, "部隊長が未設定のため");
				g.Click(Path(g, "battleStartBtn"));
				g.Frames(60);
				Assert.DoesNotContain(g.Server.Received, r => r.Api == "CombatStart");
				Assert.Contains("部隊長が未設定のため\\n出撃できません", g.Screen);
			}
		}
	}
}
