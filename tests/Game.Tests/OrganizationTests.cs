using System;
using System.Linq;
using Xunit;

namespace Game.Tests
{
	/// <summary>Issue 8: unit organization (UnitOrganizationView) and its popups.</summary>
	public class OrganizationTests
	{
		/// <summary>The title runs until its start-up data (the bundle CRC list) is in, then the
		/// organization scene is opened, as the home menu opens it.</summary>
		static TestGame Open()
		{
			var g = new TestGame("TitleView");
			g.WaitFor("titlebackground");
			UnityEngine.SceneManagement.SceneManager.LoadScene("UnitOrganizationView");
			return g;
		}

		[Fact]
		public void Probe()
		{
			using var g = Open();
			g.Frames(300);
			Assert.Fail(g.Screen + "\nreqs " + string.Join(",", g.Server.Received.Select(r => r.Api ?? r.Script)) + "\n" + string.Join("\n", UnityEngine.Engine.Errors));
		}
	}
}
