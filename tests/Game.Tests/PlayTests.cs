/*
 * Drives an RGame through the Kit helpers (screen taps at x, y with an optional wait, single
 * frames and timed waits) and checks the results on the live game. The tests cover line scoring,
 * combos and the meter, the bomb, level advance, survival timing, zen and the tutorial. Several
 * tests build a fixed board with TwoLineBoard so that one drop clears two rows. The rest call
 * RGame methods directly on a freshly started game. The shared "Game" collection keeps xUnit from
 * running these tests alongside the others in it.
 */
using System.Linq;
using Ralvelia;
using UnityEngine;
using Xunit;

namespace Game.Tests {
	/// <summary>
	/// Scores, combos, the 3-row bomb, levels and the modes, played through the game.
	/// </summary>
	[Collection("Game")]
	public class PlayTests {
		/// <summary>
		/// Looks only at living elements on the FRONT layer and matches either of their two display
		/// strings.
		/// </summary>
		static bool HasText(RGame g, string s) =>
			g.ui_manager[(int)UILayerTypes.FRONT].ui_element.Any(e => e.alive && (e.display_string == s || e.display_string2 == s));

		/// <summary>Rows 16 and 17 full but for column 9, and two hanging blocks over the gap.</summary>
		static void TwoLineBoard(RGame g) {
			g.grid.DestroyAll();
			// col steps through 0, 3 and 6, so col / 3 passes 0, 1 and 2.
			for (int row = 16; row < 18; row++)
				for (int col = 0; col < 9; col += 3)
					g.grid.AddBlock(col, row, 3, col / 3, BlockType.NORMAL, BlockState.SETTLED);
			// Both hanging blocks sit in column 9 at rows 0 and 1, above the gap in rows 16 and
			// 17.
			g.grid.AddBlock(9, 0, 1, 0, BlockType.NORMAL, BlockState.HANGING);
			g.grid.AddBlock(9, 1, 1, 1, BlockType.NORMAL, BlockState.HANGING);
			g.grid.MarkMoveableBlocks();
		}

		[Fact]
		public void InfiniteScoresCombosLevelsAndTheBomb() {
			var p = Kit.PlayingInfinite();
			RGame g = p.Game;
			TwoLineBoard(g);
			// A goal of 2 lets this drop's two lines finish level 1, which the world_num check
			// below relies on.
			g.wave_goal = 2;
			Kit.Tap(p, 0, 0, 0);               // DROP
			// Frames are stepped one at a time so the combo can be read while the cascade is still
			// running.
			while (g.blocks_cleared < 20)
				p.Frame();
			// This is read before the wait because CompleteCombo sets current_combo back to 0.
			Assert.Equal(2, g.current_combo);      // the cascade's combo readout
			Assert.Equal(2, g.ui_manager[(int)UILayerTypes.FRONT].ui_element[g.num_ui].counter1);
			p.Wait(2f);
			Assert.Equal(20, g.blocks_cleared);
			Assert.Equal(2, g.world_num);
			// 1x and 2x lines at level 1, the level bonus, and the chain the first turn began
			Assert.Equal(2, g.chain_count);
			// Worked number: 100 + 200 for the 1x and 2x lines at level 1, plus 2 * 2000 for the
			// level bonus, is 4300. The remainder must be the chain score plus at most 20 speed
			// bonuses.
			Assert.InRange(g.score - (100 + 200 + 2 * 2000), RGame.CHAIN_SCORE, RGame.CHAIN_SCORE + 20 * RGame.CHAIN_SPEED_BONUS);
			// The 3 is the triangle for a two-line cascade (1 + 2).
			Assert.Equal(3 + 5, g.combo_meter);
			Assert.True(HasText(g, "LEVEL 2"));

			g.grid.DestroyAll();
			g.grid.AddBlock(0, 17, 4, 0, BlockType.NORMAL, BlockState.SETTLED);
			// Filling the meter to its goal is what lets the tap below arm the bomb.
			g.combo_meter = g.combo_meter_goal;
			p.Wait(0.5f);
			Kit.Tap(p, 294, -450, 0.2f);       // the full meter arms the bomb
			Assert.True(g.combo_bomb_active);
			Kit.Tap(p, 0, 425, 0.2f);          // a tap on a row fires it
			Assert.False(g.combo_bomb_active);
			Assert.Equal(0, g.combo_meter);
			// Once the bomb fires, any block left in row 17 must be dying.
			Assert.DoesNotContain(g.grid.blocks, b => b.alive && b.row == 17 && b.state != BlockState.DYING);
		}

		[Fact]
		public void SurvivalCountsInDropsItsLinesAndBanksTime() {
			var p = Kit.Start(tips_seen: true);
			using (var log = new Log()) {
				// The stats are set before SURVIVAL is tapped, while the menus are still being
				// built.
				p.Game.stats.high_world_normal = 1;
				Kit.Tap(p, 0, 50);             // SURVIVAL
				Kit.Tap(p, -200, -200, 2.5f);  // world 1
				p.Wait(3f);
				RGame g = p.Game;
				Assert.Contains("[sound] sur_ready", log.ToString());
				Assert.Contains("[sound] sur_slide", log.ToString());
				Assert.Equal(LogicState.PLAYER, g.gp_logic_state);
				// Waiting 10.5 seconds with no move lets the turn timer expire.
				p.Wait(10.5f);                     // the turn runs out and the lines drop
				Assert.NotEqual(LogicState.PLAYER, g.gp_logic_state);
				p.Wait(12f);
				Assert.Equal(2, g.wave_num);
				Assert.Equal(5, g.achievements.achieve_value[(int)AchieveType.SUR_DROPS_1000]);

				// Steps frames until the player has the turn and at most one second is left on the
				// timer.
				while (g.gp_logic_state != LogicState.PLAYER || g.survival_timer > 1)
					p.Frame();
				g.grid.DestroyAll();
				p.Wait(2f);
				Kit.Tap(p, 0, 0, 0.1f);        // FINISH with about 8 seconds left
				// With about 8 seconds left, a range of 3.5 to 4.5 means roughly half of the
				// remaining time is banked.
				Assert.InRange(g.banked_time, 3.5f, 4.5f);
			}
		}

		[Fact]
		public void ZenCountsMovesAndNeverScores() {
			var p = Kit.Start(tips_seen: true);
			Kit.Tap(p, 0, -100);               // ZEN
			Kit.Tap(p, 0, -50, 2.5f);          // NEW GAME
			RGame g = p.Game;
			TwoLineBoard(g);
			Kit.Tap(p, 0, 0, 2f);              // DROP
			// In zen, one drop counts as one move and still clears 20 blocks, yet the score stays
			// 0 and the turn returns to the player.
			Assert.Equal(1, g.moves_made);
			Assert.Equal(20, g.blocks_cleared);
			Assert.Equal(0, g.score);
			Assert.Equal(LogicState.PLAYER, g.gp_logic_state);
		}

		[Fact]
		public void TutorialShowsSixHintsThenTheMainMenu() {
			var p = Kit.Start(tutorial_done: false);
			Kit.Tap(p, 0, -100, 1.5f);         // PLAY
			RGame g = p.Game;
			foreach (string hint in new[] { "THE BASICS", "FALLING DOWN", "HANGING", "COMBOS", "COLOR MATCH", "COLOR BURSTER" }) {
				Assert.Equal((int)GameSubState.TUTORIAL_GAMEPLAY, g.sub_state);
				Assert.True(HasText(g, hint));
				// Setting blocks_cleared to 31 and waiting 1.2 seconds moves the tutorial on to
				// the next hint.
				g.blocks_cleared = 31;
				p.Wait(1.2f);
			}
			Assert.True(HasText(g, "COMPLETE!"));
			p.Wait(5f);
			Assert.Equal(GameState.GS_MAIN_MENU, g.game_state);
			Assert.True(g.tutorial_finished);
		}

		[Theory]
		[InlineData(1, 1)]
		[InlineData(2, 3)]
		[InlineData(3, 6)]
		[InlineData(4, 10)]
		public void ACascadeFillsTheMeterByItsTriangle(int lines, int meter) {
			// n single-line clears followed by CompleteCombo give 1 + 2 + … + n on the meter; for
			// example, 4 lines give 10.
			RGame g = Kit.Start().Game;
			for (int i = 0; i < lines; i++)
				g.LinesCleared(1);
			g.CompleteCombo();
			Assert.Equal(meter, g.combo_meter);
			Assert.Equal(0, g.current_combo);
		}

		[Fact]
		public void ScoreRules() {
			RGame g = Kit.Start().Game;
			Assert.Equal("1,000,000", g.ConvertToScore(1000000));
			Assert.Equal("999", g.ConvertToScore(999));
			g.world_num = 3;
			// (100 + 200) * 3 = 900, and the wave goal drops by one for each line.
			g.LinesCleared(2);                     // 1x and 2x at level 3
			Assert.Equal(300 * 3, g.score);
			Assert.Equal(RGame.WAVE_GOAL - 2, g.wave_goal);
			// 80 goes past the goal, and the meter stops at combo_meter_goal.
			g.AddToComboMeter(80);
			Assert.Equal(g.combo_meter_goal, g.combo_meter);
			// In zen mode neither AddNonComboScore nor LinesCleared changes the score, which stays
			// at 900.
			g.mode_zen = true;
			g.AddNonComboScore(500);
			g.LinesCleared(1);
			Assert.Equal(900, g.score);
			Assert.Equal(0, g.GetZenDifficulty(3));
			// At 17 the zen difficulty reaches the last index of easy_spawn.
			Assert.Equal(g.grid.easy_spawn.Length - 1, g.GetZenDifficulty(17));
		}

		[Fact]
		public void ALossStopsGameTimeThenLetsItRecover() {
			var p = Kit.Start();
			p.Game.SlowdownEffect(0);
			p.Frame();
			// SlowdownEffect(0) brings the game's frame time down to zero on the very next frame.
			Assert.Equal(0, RGame.FRAMETIME_ACTUAL, 3);
			p.Wait(2.1f);
			Assert.Equal(RGame.UI_FRAMETIME_ACTUAL, RGame.FRAMETIME_ACTUAL, 4);
		}
	}
}
