using System;
using System.IO;
using System.Linq;
using Ralvelia;
using Xunit;

namespace Game.Tests
{
	// The engine stand-in is one per process, so games never run side by side.
	[Collection("Game")]
	public class PlayerRunTests
	{
		[Fact]
		public void ExampleScriptPlaysIntoTheTutorial()
		{
			string dir = Path.Combine(Path.GetTempPath(), "player-run-" + Guid.NewGuid().ToString("N"));
			// The example's shots go to the temp folder instead of the working directory.
			string script = string.Join("\n", File.ReadLines(Path.Combine(AppContext.BaseDirectory, "example.txt"))
				.Select(l => l.StartsWith("shot ") ? "shot " + Path.Combine(dir, l.Substring(5).Trim()) : l));
			var player = new Player.GamePlayer(new Player.Settings { DataPath = dir });
			try
			{
				player.Run(new StringReader(script));
				Assert.Equal(GameState.GS_GAMEPLAY, player.Game.game_state);
				Assert.True(player.Game.mode_tutorial);
				Assert.True(File.Exists(Path.Combine(dir, "example-menu.png")));
			}
			finally { Directory.Delete(dir, true); }
		}
	}
}
