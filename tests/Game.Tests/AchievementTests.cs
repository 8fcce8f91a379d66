/*
 * Checks achievements as play and direct calls reach them: Kit's helpers tap and drag the player,
 * and the tests read achieve_value and achieve_complete, count live banners on the FRONT layer and
 * count printed lines caught by Log. Two tests start a second program on the same data folder to
 * read back what was saved. The "Game" collection makes xunit run these tests one at a time, which
 * matters because Log swaps the process-wide Console.Out.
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
	public class AchievementTests {
		/// <summary>
		/// Each met target leaves one live ACHIEVEMENT_TEXT, so the zen test reads this count as
		/// the number of targets met so far.
		/// </summary>
		static int Banners(RGame g) => g.ui_manager[(int)UILayerTypes.FRONT].ui_element.Count(e => e.alive && e.type == UIElementType.ACHIEVEMENT_TEXT);

		[Fact]
		public void ReachingATargetShowsTheBannerOnceAndTheValuesStay() {
			string dir = Kit.NewData();
			using (var log = new Log()) {
				var p = Kit.Start(dir);
				// With the highest world set to 12, the [+] tap below can raise the start world to
				// 12.
				p.Game.stats.high_world_normal = 12;
				Kit.Tap(p, 0, -200);      // INFINITE
				Kit.Tap(p, 200, -100, 0.5f);  // [+]
				Kit.PlayInfinite(p, 0, -200);  // world 12
				// level_up zeroes wave_goal, so this turn ends world 12; the target's value then
				// reads 13 and, after the next turn, 14, so it follows the world reached.
				Kit.Turn(p, true);
				RGame g = p.Game;
				Assert.Equal(13, g.achievements.achieve_value[(int)AchieveType.INF_LEVEL_12]);
				Assert.True(g.achievements.achieve_complete[(int)AchieveType.INF_LEVEL_12]);
				UIElement banner = g.ui_manager[(int)UILayerTypes.FRONT].ui_element.Single(e => e.alive && e.type == UIElementType.ACHIEVEMENT_TEXT);
				Assert.Equal("INFINITE - REACH LEVEL 12", banner.display_string2);
				Kit.Turn(p, true);
				Assert.Equal(14, g.world_num);
				// Both counts stay at one though the value went on rising: the sound and the
				// message come when the target is first met, not again.
				Assert.Equal(1, log.Count("[sound] achievement "));
				Assert.Equal(1, log.Count("ACHIEVEMENT UNLOCKED"));
				int score = g.score;
				Assert.Equal(score, g.achievements.achieve_value[(int)AchieveType.INF_SCORE_5M_TOTAL]);
				Kit.QuitGame(p);
				p.Quit();

				g = Kit.Start(dir).Game;
				Assert.Equal(14, g.achievements.achieve_value[(int)AchieveType.INF_LEVEL_12]);
				Assert.True(g.achievements.achieve_complete[(int)AchieveType.INF_LEVEL_12]);
				Assert.Equal(score, g.achievements.achieve_value[(int)AchieveType.INF_SCORE_500K_1GAME]);
			}
		}

		[Fact]
		public void ZenCountsNothingAndEachTargetIsMetOnce() {
			RGame g = Kit.New().Game;
			Achievements a = g.achievements;
			int combos = (int)AchieveType.ANY_GET_2_8X_COMBOS, lines = (int)AchieveType.ANY_CLEAR_200_1GAME;
			g.mode_zen = true;
			a.AchieveAdd(combos, 5);
			a.AchieveMax(lines, 300);
			Assert.Equal(0, a.achieve_value[combos] + a.achieve_value[lines]);

			g.mode_zen = false;
			// AchieveMax keeps the larger value: 150, then 90, leaves 150.
			a.AchieveMax(lines, 150);
			a.AchieveMax(lines, 90);
			a.AchieveAdd(combos);
			Assert.Equal(150, a.achieve_value[lines]);
			Assert.False(a.achieve_complete[combos] || a.achieve_complete[lines]);
			Assert.Equal(0, Banners(g));
			a.AchieveAdd(combos);
			a.AchieveAdd(combos);
			Assert.Equal(3, a.achieve_value[combos]);
			Assert.True(a.achieve_complete[combos]);
			Assert.Equal(1, Banners(g));
			a.AchieveMax(lines, 200);
			Assert.Equal(2, Banners(g));
		}

		[Theory]
		[InlineData(false)]
		[InlineData(true)]
		public void TheRatingPromptComesAfterTheLinesAndEndsAfterTwoAnswers(bool rate) {
			string dir = Kit.NewData();
			var p = Kit.Start(dir);
			p.Game.achievements.AchieveAdd((int)AchieveType.ANY_LINES_1000_TOTAL, 301);
			Kit.Revisit(p);
			Assert.Equal(3, p.Game.sub_state);
			// NOT NOW moves the threshold to 450, above the 301 lines so far, so the next start
			// shows the menu without the prompt.
			Kit.Tap(p, 0, 150);    // NOT NOW
			p.Quit();

			p = Kit.Start(dir);
			Assert.Equal(450, p.Game.rate_the_game_lines);
			Assert.Equal(1, p.Game.sub_state);
			p.Game.achievements.AchieveAdd((int)AchieveType.ANY_LINES_1000_TOTAL, 200);
			Kit.Revisit(p);
			Assert.Equal(3, p.Game.sub_state);
			using (var log = new Log()) {
				Kit.Tap(p, 0, rate ? 0 : 150);
				// Rating prints one [open] line as it opens a link, and NOT NOW opens nothing;
				// either way this is the second answer, after which rate_the_game_done keeps the
				// prompt away.
				Assert.Equal(rate ? 1 : 0, log.Count("[open] "));
			}
			Kit.Revisit(p);
			Assert.Equal(1, p.Game.sub_state);
			Assert.True(p.Game.rate_the_game_done);
		}
	}
}
