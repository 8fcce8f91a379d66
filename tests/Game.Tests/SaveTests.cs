using System;
using System.IO;
using System.Linq;
using Player;
using Ralvelia;
using UnityEngine;
using Xunit;

namespace Game.Tests {
	/// <summary>
	/// Drives the game through the stand-in player for the saved-data and achievement tests.
	/// Positions are game positions (screen units, y down, origin at the centre).
	/// </summary>
	static class SaveKit {
		public static string NewData() => Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());

		/// <summary>A new program on that data folder, waited to its main menu.</summary>
		public static GamePlayer Start(string dir, bool tutorial_done = true) {
			var p = new GamePlayer(new Settings { DataPath = dir });
			if (tutorial_done)
				p.Game.tutorial_finished = true;
			p.Wait(3.5f);
			return p;
		}

		public static void Tap(GamePlayer p, float x, float y, float wait = 1.5f) {
			Vector2 s = p.GameToScreen(new Vector2(x, y));
			p.Tap(s.x, s.y);
			p.Wait(wait);
		}

		/// <summary>Main menu INFINITE, then a button of the mode screen, then the first popup away.</summary>
		public static void PlayInfinite(GamePlayer p, float x, float y) {
			Tap(p, 0, -200);
			Tap(p, x, y, 2.5f);
			if (p.Game.showing_popup)
				Tap(p, 0, 0, 0.5f);
		}

		/// <summary>
		/// One turn: a block that can slide is dragged a cell, then the board plays on until the
		/// player's turn (or the loss); tips are tapped away. With level_up the level's lines count
		/// as done.
		/// </summary>
		public static void Turn(GamePlayer p, bool level_up = false) {
			RGame g = p.Game;
			if (level_up)
				g.wave_goal = 0;
			BlockData k = g.grid.blocks.First(b => b.alive && (b.state == BlockState.SETTLED || b.state == BlockState.HANGING)
				&& b.type != BlockType.LOCKED && b.move_left + b.move_right > 0);
			Vector2 from = p.GameToScreen(g.grid.CellToCoord(k.col, k.row));
			p.Drag(from.x, from.y, from.x + (k.move_right > 0 ? 60 : -60), from.y, 0.2f);
			for (int i = 0; i < 20; i++) {
				p.Wait(0.5f);
				if (g.showing_popup)
					Tap(p, 0, 0, 0.5f);
				else if (g.gp_logic_state == LogicState.PLAYER || g.gp_logic_state == LogicState.LEVEL_DYING)
					return;
			}
		}

		/// <summary>Pause, QUIT, YES: the game is saved and the main menu shows.</summary>
		public static void QuitGame(GamePlayer p) {
			Tap(p, -294, -450, 1f);
			Tap(p, 0, -75, 1f);
			Tap(p, 0, -75, 1.5f);
		}

		public static string Board(RGame g) => string.Join(" ", g.grid.blocks.Where(b => b.alive)
			.Select(b => $"{b.col},{b.row},{b.width},{b.color},{b.type},{b.state}").OrderBy(s => s));
	}

	[Collection("Game")]
	public class SaveTests {
		[Fact]
		public void RestartKeepsOptionsProgressAndTheGameToContinue() {
			string dir = SaveKit.NewData();
			var p = SaveKit.Start(dir);
			SaveKit.Tap(p, 0, 325);      // OPTIONS
			SaveKit.Tap(p, 0, -250, 0.2f);  // SOUND FX 4 -> 0
			SaveKit.Tap(p, 0, 150, 0.2f);   // COLOR BLIND
			p.Key(KeyCode.Escape);
			p.Wait(1.5f);
			SaveKit.PlayInfinite(p, -200, -200);
			SaveKit.Turn(p, true);
			SaveKit.Turn(p);
			Assert.Equal(2, p.Game.world_num);
			int score = p.Game.score;
			string board = SaveKit.Board(p.Game);
			Assert.NotEqual("", board);
			SaveKit.QuitGame(p);
			p.Quit();

			p = SaveKit.Start(dir, false);
			Assert.True(p.Game.tutorial_finished);
			Assert.Equal(0, p.Game.option_volume_sfx);
			Assert.True(p.Game.color_blind);
			Assert.Equal(2, p.Game.stats.high_world_normal);
			SaveKit.PlayInfinite(p, 0, -300);    // CONTINUE
			Assert.Equal(GameState.GS_GAMEPLAY, p.Game.game_state);
			Assert.Equal(2, p.Game.world_num);
			Assert.Equal(score, p.Game.score);
			Assert.Equal(board, SaveKit.Board(p.Game));
			Assert.Equal(LogicState.PLAYER, p.Game.gp_logic_state);
		}

		[Fact]
		public void ALostGameIsNotOfferedAndItsScoreIsKept() {
			string dir = SaveKit.NewData();
			var p = SaveKit.Start(dir);
			SaveKit.PlayInfinite(p, -200, -200);
			SaveKit.Turn(p, true);
			for (int i = 0; i < 80 && p.Game.gp_logic_state != LogicState.LEVEL_DYING; i++)
				SaveKit.Turn(p);
			Assert.Equal(LogicState.LEVEL_DYING, p.Game.gp_logic_state);
			int score = p.Game.score;
			p.Wait(3);
			SaveKit.Tap(p, 0, 0);    // past the FINAL SCORE
			p.Quit();

			p = SaveKit.Start(dir, false);
			Assert.False(p.Game.grid_states[0].saved);
			SaveKit.Tap(p, 0, -200);    // INFINITE
			SaveKit.Tap(p, 0, 25);      // BEST SCORES
			Assert.Equal(score, p.Game.sb_scores[0]);
			Assert.Equal("LEVEL 2", p.Game.sb_extras[0]);
			Assert.Equal("", p.Game.sb_extras[1]);
		}

		[Fact]
		public void EachModeKeepsItsOwnTopTen() {
			string dir = SaveKit.NewData();
			var p = SaveKit.Start(dir);
			RGame g = p.Game;
			for (int s = 1; s <= 11; s++)
				g.AddScoreToScoreboard(s * 100, s);
			g.mode_survival = true;
			g.AddScoreToScoreboard(50, 3);
			g.AddScoreToScoreboard(0, 1);
			g.mode_survival = false;
			g.mode_zen = true;
			g.AddScoreToScoreboard(5000, 1);
			p.Quit();

			g = SaveKit.Start(dir).Game;
			g.LoadSBData(0, 0);
			Assert.Equal(new[] { 1100, 1000, 900, 800, 700, 600, 500, 400, 300, 200 }, g.sb_scores);
			Assert.Equal("LEVEL 11", g.sb_extras[0]);
			g.LoadSBData(0, 1);
			Assert.Equal(new[] { 50, 0, 0, 0, 0, 0, 0, 0, 0, 0 }, g.sb_scores);
			Assert.Equal(new[] { "LEVEL 3", "" }, g.sb_extras.Take(2));
		}

		[Theory]
		[InlineData("none", true)]
		[InlineData("key", false)]
		[InlineData("short", false)]
		[InlineData("text", false)]
		public void ADamagedFileIsIgnored(string damage, bool kept) {
			string dir = SaveKit.NewData();
			var p = SaveKit.Start(dir);
			SaveKit.PlayInfinite(p, -200, -200);
			p.Game.option_volume_music = 1;
			SaveKit.QuitGame(p);
			p.Quit();
			foreach (string f in new[] { "StatsData.txt", "GridState0.txt" }.Select(n => Path.Combine(dir, n))) {
				var lines = File.ReadAllLines(f).ToList();
				if (damage == "key") lines[0] = "XXXX";
				if (damage == "short") lines.RemoveRange(lines.Count - 3, 3);
				if (damage == "text") lines[2] = "two";
				File.WriteAllLines(f, lines);
			}

			RGame g = new GamePlayer(new Settings { DataPath = dir }).Game;
			Assert.Equal(kept ? 1 : 4, g.option_volume_music);
			Assert.Equal(kept, g.tutorial_finished);
			Assert.Equal(kept, g.grid_states[0].saved);
		}
	}
}
