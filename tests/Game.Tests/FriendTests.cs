/*
 * Drives the friend scene through its UI the way a player would, checking both the screen text and
 * the requests the test server received. Open goes from the title to home as a returning player,
 * then into the raid scene, then clicks its friend button until FriendView shows; every test
 * starts from there. Window and Modal are path prefixes for the friend window and the search
 * modal. Button turns a label's text into the path of its parent button, and ClickAway closes a
 * popup by clicking it repeatedly. The bodies checked carry the other player's id, such as 200001
 * for ハルカ.
 */
using System.Linq;
using Xunit;

namespace Game.Tests
{
	/// <summary>The friend window (FriendView), reached as a user does.</summary>
	public class FriendTests
	{
		/// <summary>Title → home → raid → its 遠征応援 button → the friend scene.</summary>
		static TestGame Open()
		{
			// HomeTests.Open clicks MainMenus/btnRaid until the raid window's btnFriend path
			// appears, so that button is on screen before the next line clicks it.
			TestGame g = HomeTests.Open("RaidMainWindow(Clone)/btnFriend", "MainMenus/btnRaid");
			g.ClickUntil("RaidView/transCanvas/RaidMainWindow(Clone)/btnFriend", "FriendView");
			return g;
		}

		const string Window = "FriendView/transCanvas/FriendWindow(Clone)/";
		const string Modal = "FriendView/transPopupCanvas/FriendSearchModal/";

		/// <summary>The button whose label line holds text (the label's parent).</summary>
		static string Button(TestGame g, string text)
		{
			string path = g.PathOf(text);
			// Drops the last path segment, so "a/b/c" gives "a/b". A path with no '/' makes
			// LastIndexOf return -1, and Substring then throws.
			return path.Substring(0, path.LastIndexOf('/'));
		}

		/// <summary>Clicks the popup's button at path (whose line holds end) every half second until gone is off the screen.</summary>
		static void ClickAway(TestGame g, string end, string gone)
		{
			// At most 120 rounds of 30 frames each. The loop ends as soon as gone is no longer
			// anywhere on the screen.
			for (int i = 0; i < 120 && g.Screen.Contains(gone); i++)
			{
				// The click is skipped while end is not yet on screen, so a button that appears
				// late is still waited for. PathOf expands a suffix such as
				// "DonePopup(Clone)/btnClose" into its full path.
				if (g.Screen.Contains(end)) g.Click(g.PathOf(end));
				g.Frames(30);
			}
			// Fails the test if the popup is still shown after all 120 rounds.
			Assert.DoesNotContain(gone, g.Screen);
		}

		[Fact]
		public void TabsListFriendsAndRequestsAndARowOpensItsUnits()
		{
			using (TestGame g = Open())
			{
				g.WaitFor("ハルカ");
				Assert.Contains("戦友数：1/20人", g.Screen);
				// The unapproved tab replaces the list rather than adding to it: ユウキ appears and
				// the friend ハルカ is gone.
				g.ClickUntil(Window + "btnUnapproved", "ユウキ");
				Assert.Contains("承認する", g.Screen);
				Assert.DoesNotContain("ハルカ", g.Screen);
				g.ClickUntil(Window + "btnApplying", "カナデ");
				Assert.Contains("取り消し", g.Screen);
				g.ClickUntil(Window + "btnFriend", "ハルカ");
				// Swapping lblPlayerName for btnLeft gives the left button in ハルカ's own row, which
				// opens that friend's unit popup with its total power.
				g.ClickUntil(g.PathOf("ハルカ").Replace("lblPlayerName", "btnLeft"), "総合戦力:9800");
				Assert.Contains(g.Server.Received, r => r.Api == "FriendDetail" && r.Body.Contains("\"other_pid\":200001"));
				Assert.Contains("Lv.28", g.Screen);
				ClickAway(g, "UnitCheckPopup(Clone)/btnClose", "UnitCheckPopup");
			}
		}

		[Fact]
		public void SearchByPlayerIdFindsAPlayerAndSendsARequest()
		{
			using (TestGame g = Open())
			{
				g.WaitFor("ハルカ");
				// The search modal opens with ソウマ already listed.
				g.ClickUntil(Window + "btnUserSearch", "ソウマ");
				// Switching to name search clears that list until a search is run.
				g.ClickUntil(Modal + "btnNameSearch", Modal + "inputFieldObjs");
				Assert.DoesNotContain("ソウマ", g.Screen);

				// An empty keyword finds nobody: no rows, the caution line shown.
				g.ClickUntil(Modal + "btnSearch", Modal + "lblCaution \"\"");
				Assert.Contains(g.Server.Received, r => r.Api == "FriendSearch" && r.Body.Contains("\"mode\":0,\"kwd\":\"\""));
				Assert.DoesNotContain(Modal + "scrUsers/Content/pnlFriendRow", g.Screen);
				Assert.Contains(Modal + "lblCaution \"\"", g.Screen);

				// the field cuts a longer id to 12 characters
				g.Type(Modal + "fieldName", "1234567890123");
				Assert.Contains(Modal + "fieldName [input: \"123456789012\"]", g.Screen);
				g.Type(Modal + "fieldName", "200004");
				// Searching for 200004 lists only ソウマ, not ミナト.
				g.ClickUntil(Modal + "btnSearch", "ソウマ");
				Assert.DoesNotContain("ミナト", g.Screen);
				g.ClickUntil(Button(g, "申請する"), "申請しました。");
				Assert.Contains(g.Server.Received, r => r.Api == "FriendRequest" && r.Body.Contains("\"other_pid\":200004"));
				// After the request is sent, the row's button reads 取り消し.
				Assert.Contains("取り消し", g.Screen);

				// The request now shows in the applying tab.
				ClickAway(g, "DonePopup(Clone)/btnClose", "DonePopup");
				ClickAway(g, Modal + "btnClose", "FriendSearchModal");
				g.ClickUntil(Window + "btnApplying", "ソウマ");
				Assert.Contains("カナデ", g.Screen);
			}
		}

		[Fact]
		public void ApproveMovesARequestToFriendsDeleteRemovesAFriendAndHelpOpensAndCloses()
		{
			using (TestGame g = Open())
			{
				g.WaitFor("ハルカ");
				g.ClickUntil(Window + "btnUnapproved", "ユウキ");
				// Approving ユウキ sends her id, 200002, and moves her to the friend tab, where the
				// count rises from 1/20 to 2/20.
				g.ClickUntil(Button(g, "承認する"), "承認しました。");
				Assert.Contains(g.Server.Received, r => r.Api == "FriendApprove" && r.Body.Contains("\"other_pid\":200002"));
				ClickAway(g, "DonePopup(Clone)/btnClose", "DonePopup");
				g.ClickUntil(Window + "btnFriend", "戦友数：2/20人");
				Assert.Contains("ユウキ", g.Screen);
				Assert.Contains("ハルカ", g.Screen);

				// The right-hand button in ハルカ's row asks for confirmation before the friend is
				// removed.
				g.ClickUntil(g.PathOf("ハルカ").Replace("lblPlayerName", "btnRight"), "本当に戦友を解除しますか？");
				g.ClickUntil(g.PathOf("ConfirmPopup(Clone)/btnYes"), "戦友を解除しました。");
				Assert.Contains(g.Server.Received, r => r.Api == "FriendDelete" && r.Body.Contains("\"other_pid\":200001"));
				ClickAway(g, "DonePopup(Clone)/btnClose", "DonePopup");
				g.WaitFor("戦友数：1/20人");
				Assert.DoesNotContain("ハルカ", g.Screen);

				g.ClickUntil(Window + "btnHelp", "FriendHelpPopup");
				Assert.Contains("戦友申請は「検索」画面", g.Screen);
				ClickAway(g, "FriendHelpPopup(Clone)/btnClose", "FriendHelpPopup");
				// Leaving through the global menu's home button must end on HomeView.
				g.ClickUntil("GlobalBox/mainFunctionCanvas/MainFunction/MenuList/btnHome", "HomeView");
			}
		}
	}
}
