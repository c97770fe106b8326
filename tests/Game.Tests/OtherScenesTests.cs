using System.Text.Json.Nodes;
using Quarotor.Common.Network;
using Quarotor.Foundation;
using Xunit;

namespace Game.Tests
{
	/// <summary>Maintenance, the loading screen between unit select and combat, and the debug functions.</summary>
	public class OtherScenesTests
	{
		/// <summary>A maintenance answer takes the title to MaintenanceView, which shows the server's window.</summary>
		[Fact]
		public void MaintenanceAnswerShowsTheMaintenanceWindow()
		{
			using (TestGame g = new TestGame())
			{
				g.Server.MaintenanceWindow = new JsonObject { ["start"] = "12/14 10:00", ["end"] = "12/14 15:00" };
				g.ClickUntil("TitleView/mainCanvas/basePanel/btnGameStart", "MaintenanceView");
				g.WaitFor("12/14 10:00 ～ 12/14 15:00");
				Assert.Contains("メンテナンスを実施中です", g.Screen);
			}
		}

		/// <summary>Starting the sortie shows the loading screen, which hands over to the combat scene.</summary>
		[Fact]
		public void LoadingViewShowsBetweenUnitSelectAndCombat()
		{
			using (TestGame g = SortieTests.AreaSelect())
			{
				SortieTests.ToUnitSelect(g);
				g.Click(SortieTests.Path(g, "battleStartBtn"));
				g.WaitFor("LoadingView(Clone)/Canvas/basePanel");
				g.WaitFor("CombatView");
				g.Frames(600);
				Assert.DoesNotContain("LoadingView(Clone)", g.Screen);
			}
		}

		/// <summary>The debug functions send nothing (each maps to ErrorApi); the error API request shows the connection error, without leaving the machine.</summary>
		[Fact]
		public void DebugFunctionSendsNothingAndTheErrorApiShowsTheConnectionError()
		{
			using (TestGame g = MiscScreenTests.Load("DebugFunctionView"))
			{
				g.WaitFor("DebugFunc_AddMaterial");
				g.Frames(30);
				int sent = g.Server.Received.Count;
				g.Click(g.PathOf("DebugFunc_AddMaterial/doBtn"));
				g.Frames(60);
				Assert.Equal(sent, g.Server.Received.Count);
				SingletonMonoBehaviour<WWWManager>.Instance.GetRequest(WWWDef.APIType.ErrorApi);
				g.WaitFor("通信エラー");
			}
		}
	}
}
