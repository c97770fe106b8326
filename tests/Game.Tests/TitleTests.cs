using System.Linq;
using System.Text.Json.Nodes;
using Xunit;

namespace Game.Tests
{
	/// <summary>The start: the title scene, run from the program's start.</summary>
	public class TitleTests
	{
		const string Start = "TitleView/mainCanvas/basePanel/btnGameStart";

		/// <summary>Runs a new user from the title to the home scene; checks the name rules on the way.</summary>
		static void FirstStart(TestGame game)
		{
			// ClickUntil clicks again every half second, because a view takes clicks only once it
			// is ready; each step waits for the next step's button.
			game.ClickUntil(Start, "btnAgree");
			game.ClickUntil(game.PathOf("btnAgree"), "btnDecide");
			game.ClickUntil(game.PathOf("btnDecide"), "nameField");
			game.Frames(10);
			string field = game.PathOf("nameField");

			// An empty name: Next stays disabled, the field stays open for input.
			game.Click(game.PathOf("btnNext"));
			game.Frames(30);
			Assert.Contains("nameField [input: \"\"]", game.Screen);

			// A name the server refuses: the player-name error text.
			game.Type(field, "ngword");
			game.Frames(10);
			game.Click(game.PathOf("btnNext"));
			game.Frames(30);
			game.Click(game.PathOf("btnYes"));
			game.WaitFor("この名前は使用できません。");
			game.Frames(60);

			game.Type(field, "Tester");
			game.Frames(10);
			game.Click(game.PathOf("btnNext"));
			game.Frames(30);
			game.Click(game.PathOf("btnYes"));
			game.WaitFor("PostSelectionView");
			game.ClickUntil(game.PathOf("btnToyama"), "btnDecide");
			game.ClickUntil(game.PathOf("btnDecide"), "HomeView");
		}

		[Fact]
		public void FirstStartRegistersThePlayerAndReachesHome()
		{
			using (TestGame game = new TestGame())
			{
				FirstStart(game);
				// After registration the save data is marked post-selected and holds the player ID
				// that the server returned.
				Assert.True(AppData.Instance.savedata.isPostSelected);
				Assert.Equal("100001", AppData.Instance.savedata.playerID);
				Assert.Contains(game.Server.Received, r => r.Api == "PlayerMake" && r.Body.Contains("Tester"));
				Assert.Contains(game.Server.Received, r => r.Api == "SessionStart");
			}
		}

		[Fact]
		public void SecondStartGoesStraightToHome()
		{
			using (TestGame game = new TestGame())
			{
				FirstStart(game);
				// Requests made so far are counted, so Skip(made) checks only the requests sent
				// after the restart.
				int made = game.Server.Received.Count;
				// Restart reboots the engine on the same save folder and server, so the saved
				// player skips agreement and naming.
				game.Restart();
				game.ClickUntil(Start, "HomeView");
				Assert.DoesNotContain("btnAgree", game.Screen);
				Assert.DoesNotContain(game.Server.Received.Skip(made), r => r.Api == "PlayerMake");
			}
		}

		[Fact]
		public void CacheDeleteAndTakeoverPopupsOpenAndClose()
		{
			using (TestGame game = new TestGame())
			{
				game.ClickUntil("TitleView/mainCanvas/basePanel/btnCacheDel", "CacheDeleteConfirmPopup");
				game.ClickUntil(game.PathOf("CacheDeleteConfirmPopup(Clone)/imgPanelBack/btnNo"), "TitleView");
				game.Frames(30);
				Assert.DoesNotContain("CacheDeleteConfirmPopup", game.Screen);

				game.ClickUntil("TitleView/mainCanvas/basePanel/btnTakeover", "TakeoverPopup");
				game.Click(game.PathOf("btnClose"));
				game.Frames(30);
				Assert.DoesNotContain("TakeoverPopup", game.Screen);
			}
		}

		[Fact]
		public void AFailedSessionStartIsSentAgainAfterItsErrorPopup()
		{
			using (TestGame game = new TestGame())
			{
				FirstStart(game);
				game.Restart();
				game.Server.Answers["SessionStart"] = JsonNode.Parse("{\"api_res\":{\"code\":91,\"msg\":\"session refused\"}}").AsObject();
				game.ClickUntil(Start, "session refused");
				game.Server.Answers.TryRemove("SessionStart", out _);
				game.ClickUntil(game.PathOf("btnDecide"), "HomeView");
			}
		}

		[Fact]
		public void ServerDownShowsTheConnectionError()
		{
			// With serverUp false, GAME_SERVER_URL points at a loopback port with no listener, so
			// the first request fails.
			using (TestGame game = new TestGame(serverUp: false))
			{
				game.WaitFor("通信エラー");
			}
		}
	}
}
