/*
 * These tests replay bugs a player hits after the title, each driven through the screen like a
 * player would. Every test starts from Home(), which takes a new TestGame through HomeTests.ToHome
 * to the home screen. It then clicks by screen path and waits until given text shows. It checks
 * the result against g.Screen, the requests the server received, or Engine.Errors. The using block
 * disposes each game at the end.
 */
using System.Linq;
using Quarotor.Foundation;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>Faults a user meets from the title in the classes written here, each reached as a user does.</summary>
	public class MendTests
	{
		/// <summary>
		/// Path prefix for the home screen's panel.
		/// </summary>
		const string Base = "HomeView/Canvas/basePanel/";
		/// <summary>
		/// Path prefix for the menu frame's buttons, pressed here from PVP, raid and order screens.
		/// </summary>
		const string Frame = "GlobalBox/mainFunctionCanvas/MainFunction/MenuList/";

		/// <summary>A player past the tutorial (at level 10: PVP open), at home from the title.</summary>
		static TestGame Home()
		{
			TestGame g = new TestGame();
			HomeTests.ToHome(g, true);
			return g;
		}

		[Fact]
		public void ATouchDuringThePvpPointCountKeepsTheSound()
		{
			using (TestGame g = Home())
			{
				// The class label only appears once the PVP main screen is loaded, so it marks
				// arrival there.
				g.ClickUntil(Base + "MainMenus/btnPvP", "lblClassName \"ブロンズ\"");
				g.Click("PVPView/Canvas/PVPMainRoot(Clone)/btnBattle");
				// The battle has to play out before its result appears, so this wait uses a long
				// timeout.
				g.WaitFor("BattleResultView", 180f);
				// Touches while the points count up cut their sound short.
				g.ClickUntil("BattleResultView", "lblMenu \"帰還\"");
				// Two frames after those touches, the sound manager object must still exist.
				g.Frames(2);
				Assert.Contains("GlobalBox/SoundManager", g.Screen);
				// Strips /lblMenu to click the button that holds the return label rather than the
				// label itself.
				g.ClickUntil(g.PathOf("lblMenu \"帰還\"").Replace("/lblMenu", ""), "lblClassName \"ブロンズ\"");
				g.ClickUntil(Frame + "btnRaid", "RaidView");
				// Leaving for raid after the result must log no error that mentions the sound
				// manager.
				Assert.DoesNotContain(Engine.Errors, e => e.Contains("SoundManager"));
			}
		}

		[Fact]
		public void ThePreviousRankingWhoseImagesAreHeldShows()
		{
			using (TestGame g = Home())
			{
				const string Modal = "PVPView/Canvas_Popup/PVPRankingModal(Clone)/";
				g.ClickUntil(Base + "MainMenus/btnPvP", "lblClassName \"ブロンズ\"");
				g.ClickUntil("PVPView/Canvas/PVPMainRoot(Clone)/btnRanking", "lblPlayerName \"ランカーB\"");
				// Counts the ranking requests made so far, so the press below is proven by one
				// more arriving.
				int asked = g.Server.Received.Count(r => r.Api == "PVPRanking");
				g.Click(Modal + "btnRankingPrev");
				Assert.True(g.FramesUntil(() => g.Server.Received.Count(r => r.Api == "PVPRanking") > asked));
				// Sixty frames after the previous-ranking reply, the ranker must still be listed.
				g.Frames(60);
				Assert.Contains("lblPlayerName \"ランカーB\"", g.Screen);
			}
		}

		[Fact]
		public void TheFirstHomeAfterTheOpeningShowsTheRoom()
		{
			using (TestGame g = Home())
			{
				// Home() reached home straight from the opening scene, which is the case under
				// test.
				Assert.Equal("OpeningView", SingletonMonoBehaviour<SceneLoader>.Instance.PrevSceneName);
				foreach (string part in new[] { "wall", "floor", "desk", "window", "deco", "chest" })
				{
					Assert.NotNull(Engine.Find("furnitureSetting/" + part).GetComponent<SpriteRenderer>().sprite);
				}
				Assert.Equal("f_101", Engine.Find("furnitureSetting/wall").GetComponent<SpriteRenderer>().sprite.name);
			}
		}

		[Fact]
		public void TheLifeCyclePopupClosesAndHomeGoesOn()
		{
			using (TestGame g = Home())
			{
				// The popup is opened and closed twice, first from home's own button and then from
				// the side menu.
				g.ClickUntil(Base + "btnLifeCycle", "popupLifeCyclePrefab(Clone)/btnClose");
				RaidTests.ClickUntilGone(g, g.PathOf("popupLifeCyclePrefab(Clone)/btnClose"), "popupLifeCyclePrefab(Clone)");
				g.ClickUntil(Base + "btnSideMenu", Base + "SideMenusPanel/btnLifeCycle");
				g.ClickUntil(Base + "SideMenusPanel/btnLifeCycle", "popupLifeCyclePrefab(Clone)/btnClose");
				RaidTests.ClickUntilGone(g, g.PathOf("popupLifeCyclePrefab(Clone)/btnClose"), "popupLifeCyclePrefab(Clone)");
				g.Click(Base + "SideMenusPanel/btnClose");
				g.Frames(30);
				// PVP must still open after the side menu closes, which shows home still takes
				// input.
				g.ClickUntil(Base + "MainMenus/btnPvP", "PVPView");
			}
		}

		[Fact]
		public void TheFrameLeavesPvpForRaidAndAnEmptySceneForHome()
		{
			using (TestGame g = Home())
			{
				g.ClickUntil(Base + "MainMenus/btnPvP", "lblClassName \"ブロンズ\"");
				g.ClickUntil(Frame + "btnRaid", "RaidView");
				g.ClickUntil(Frame + "btnHome", "HomeView");
				g.ClickUntil(Base + "MainMenus/btnOrder", "OrderListView");
				g.ClickUntil(Frame + "btnHome", "HomeView");
				// Home after the empty scene keeps the frame when its home button is pressed there.
				g.WaitFor(Base + "MainFunction/MenuList/btnHome");
				g.Click(Base + "MainFunction/MenuList/btnHome");
				g.Frames(60);
				Assert.Contains(Base + "MainFunction/PlayerInfoPanel/lblName \"テスト提督\"", g.Screen);
			}
		}

		/// <summary>The frame's home button pressed at home (where it does nothing) leads home from organization.</summary>
		[Fact]
		public void TheFrameHomePressedAtHomeStillLeadsHomeFromOrganization()
		{
			using (TestGame g = Home())
			{
				// Pressing home while already at home does nothing by itself; the test checks it
				// breaks no later trip home.
				g.Click(Base + "MainFunction/MenuList/btnHome");
				g.Frames(30);
				g.ClickUntil(Base + "MainMenus/btnForm", "UnitOrganizationView");
				g.ClickUntil(Frame + "btnHome", Base + "MainMenus/btnRepair", 90f);
			}
		}
	}
}
