/*
 * Each test gets a new data folder from Kit.NewData, plays in it, and then starts a second game on
 * the same folder to read back what was written. The tests check that options, progress and an
 * unfinished board survive a restart. They also check that a lost game is not offered again but
 * its score is kept, that each mode keeps its own scoreboard, and that damaged save files are
 * ignored as a whole.
 */
using System;
using System.IO;
using System.Linq;
using Player;
using Ralvelia;
using UnityEngine;
using Xunit;

namespace Game.Tests {
	[Collection("Game")]
	public class SaveTests {
		[Fact]
		public void RestartKeepsOptionsProgressAndTheGameToContinue() {
			string dir = Kit.NewData();
			var p = Kit.Start(dir);
			// The options are changed before play so that the restart below shows whether they
			// were stored.
			Kit.Tap(p, 0, 325);      // OPTIONS
			Kit.Tap(p, 0, -250, 0.2f);  // SOUND FX 4 -> 0
			Kit.Tap(p, 0, 150, 0.2f);   // COLOR BLIND
			p.Key(KeyCode.Escape);
			p.Wait(1.5f);
			Kit.PlayInfinite(p, -200, -200);
			Kit.Turn(p, true);
			Kit.Turn(p);
			Assert.Equal(2, p.Game.world_num);
			int score = p.Game.score;
			string board = Kit.Board(p.Game);
			Assert.NotEqual("", board);
			Kit.QuitGame(p);
			p.Quit();

			// After the restart, CONTINUE must bring back the same world, score, board text and
			// player turn.
			p = Kit.Start(dir, false);
			Assert.True(p.Game.tutorial_finished);
			Assert.Equal(0, p.Game.option_volume_sfx);
			Assert.True(p.Game.color_blind);
			Assert.Equal(2, p.Game.stats.high_world_normal);
			Kit.PlayInfinite(p, 0, -300);    // CONTINUE
			Assert.Equal(GameState.GS_GAMEPLAY, p.Game.game_state);
			Assert.Equal(2, p.Game.world_num);
			Assert.Equal(score, p.Game.score);
			Assert.Equal(board, Kit.Board(p.Game));
			Assert.Equal(LogicState.PLAYER, p.Game.gp_logic_state);
		}

		[Fact]
		public void ALostGameIsNotOfferedAndItsScoreIsKept() {
			string dir = Kit.NewData();
			var p = Kit.Start(dir);
			Kit.PlayInfinite(p, -200, -200);
			Kit.Turn(p, true);
			// Takes up to 80 turns, stopping once the game reaches LEVEL_DYING.
			for (int i = 0; i < 80 && p.Game.gp_logic_state != LogicState.LEVEL_DYING; i++)
				Kit.Turn(p);
			Assert.Equal(LogicState.LEVEL_DYING, p.Game.gp_logic_state);
			int score = p.Game.score;
			p.Wait(3);
			Kit.Tap(p, 0, 0);    // past the FINAL SCORE
			p.Quit();

			p = Kit.Start(dir, false);
			// Losing clears the saved board for slot 0, so the next start has nothing to continue.
			Assert.False(p.Game.grid_states[0].saved);
			Kit.Tap(p, 0, -200);    // INFINITE
			Kit.Tap(p, 0, 25);      // BEST SCORES
			Assert.Equal(score, p.Game.sb_scores[0]);
			// Only the first entry shows a level; the second is still empty.
			Assert.Equal("LEVEL 2", p.Game.sb_extras[0]);
			Assert.Equal("", p.Game.sb_extras[1]);
		}

		[Fact]
		public void EachModeKeepsItsOwnTopTen() {
			string dir = Kit.NewData();
			var p = Kit.Start(dir);
			RGame g = p.Game;
			// Eleven scores from 100 to 1100 leave a top ten of 200 to 1100, so 100 is dropped.
			for (int s = 1; s <= 11; s++)
				g.AddScoreToScoreboard(s * 100, s);
			// Scores added in survival and in zen go to their own lists, separate from infinite.
			g.mode_survival = true;
			g.AddScoreToScoreboard(50, 3);
			g.AddScoreToScoreboard(0, 1);
			g.mode_survival = false;
			g.mode_zen = true;
			g.AddScoreToScoreboard(5000, 1);
			p.Quit();

			g = Kit.Start(dir).Game;
			g.LoadSBData(0, 0);
			Assert.Equal(new[] { 1100, 1000, 900, 800, 700, 600, 500, 400, 300, 200 }, g.sb_scores);
			Assert.Equal("LEVEL 11", g.sb_extras[0]);
			g.LoadSBData(0, 1);
			// Here the second argument 1 reads the survival list, which holds only the 50 and the
			// 0.
			Assert.Equal(new[] { 50, 0, 0, 0, 0, 0, 0, 0, 0, 0 }, g.sb_scores);
			Assert.Equal(new[] { "LEVEL 3", "" }, g.sb_extras.Take(2));
		}

		[Theory]
		[InlineData("none", true)]
		[InlineData("key", false)]
		[InlineData("short", false)]
		[InlineData("text", false)]
		public void ADamagedFileIsIgnored(string damage, bool kept) {
			string dir = Kit.NewData();
			var p = Kit.Start(dir);
			Kit.PlayInfinite(p, -200, -200);
			p.Game.option_volume_music = 1;
			Kit.QuitGame(p);
			p.Quit();
			// "key" overwrites the first line, "short" drops the last three lines, "text" puts a
			// word on the third line, and "none" rewrites each file unchanged.
			foreach (string f in new[] { "StatsData.txt", "GridState0.txt" }.Select(n => Path.Combine(dir, n))) {
				var lines = File.ReadAllLines(f).ToList();
				if (damage == "key") lines[0] = "XXXX";
				if (damage == "short") lines.RemoveRange(lines.Count - 3, 3);
				if (damage == "text") lines[2] = "two";
				File.WriteAllLines(f, lines);
			}

			RGame g = Kit.New(dir).Game;
			// A damaged file loses everything in it: music volume goes back to 4, the tutorial is
			// no longer finished and no board is saved.
			Assert.Equal(kept ? 1 : 4, g.option_volume_music);
			Assert.Equal(kept, g.tutorial_finished);
			Assert.Equal(kept, g.grid_states[0].saved);
		}
	}
}
