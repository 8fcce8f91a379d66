using System.Globalization;
using UnityEngine;

namespace Ralvelia {
	/// <summary>
	/// Scores, combos, chains, the 3-row bomb meter, the play's messages and the end of a game.
	/// </summary>
	public partial class RGame {
		public const int WAVE_GOAL = 25;
		public const int LINE_SCORE = 100;
		public const int CHAIN_SCORE = 250;
		public const int CHAIN_SPEED_BONUS = 25;

		public int score;
		public int wave_goal = WAVE_GOAL;
		public int blocks_cleared;
		public int moves_made;
		public int current_combo;
		public int combo_meter;
		public int combo_meter_goal = 50;
		public bool combo_bomb_active;
		public int combo_bomb_row = -1;
		public int old_combo_bomb_row = -2;

		public float survival_timer;
		public int survival_state;
		public int survival_lines;
		public int survival_next_num;
		public float banked_time;

		public int chain_count;
		public float chain_timer;
		public bool chain_active;

		public float logic_timer;
		public float extra_fall;
		public int death_row;
		public int last_row_streak;
		public int last_row_moved = -1;
		public bool player_move_done;
		public bool player_moved;
		public bool[] alive_blocks = new bool[GridManager.MAX_BLOCKS];

		public int score_ui = -1, combo_ui = -1, num_ui = -1, bank_ui = -1, tutorial_ui = -1;
		public bool showed_tutorial;
		public bool showing_popup;
		public bool debug_commands = false;
		public bool is_continue;
		public int tutorial_level;

		/// <summary>
		/// Points earned outside a combo, and a combo's lines too; none in zen or the tutorial.
		/// </summary>
		public void AddNonComboScore(int points) {
			if (mode_zen || mode_tutorial || points <= 0)
				return;
			score += points;
			if (score_ui > -1)
				ui_manager[(int)UILayerTypes.FRONT].ui_element[score_ui].anim_state6 = 1;
			if (mode_survival) {
				achievements.AchieveAdd((int)AchieveType.SUR_SCORE_1M_TOTAL, points);
				achievements.AchieveMax((int)AchieveType.SUR_SCORE_100K_1GAME, score);
			}
			else {
				achievements.AchieveAdd((int)AchieveType.INF_SCORE_5M_TOTAL, points);
				achievements.AchieveMax((int)AchieveType.INF_SCORE_500K_1GAME, score);
			}
		}

		/// <summary>
		/// The board cleared lines: each one raises the combo, and scores more the longer the
		/// combo runs. The move that cleared them keeps the chain alive.
		/// </summary>
		public void LinesCleared(int lines) {
			if (lines <= 0)
				return;
			chain_active = true;
			int points = 0;
			for (int i = 0; i < lines; i++) {
				current_combo++;
				points += LINE_SCORE * current_combo * world_num;
			}
			wave_goal -= lines;
			AddNonComboScore(points);
			achievements.AchieveAdd((int)AchieveType.ANY_LINES_1000_TOTAL, lines);
			achievements.AchieveMax((int)AchieveType.ANY_CLEAR_200_1GAME, blocks_cleared / GridManager.GRID_WIDTH);
			if (num_ui > -1)
				ui_manager[(int)UILayerTypes.FRONT].ui_element[num_ui].counter1 = current_combo;
		}

		/// <summary>
		/// Ends a cascade: the meter gains 1, 3, 6, 10… for a 1x, 2x, 3x, 4x… combo and the combo
		/// readout ends.
		/// </summary>
		public void CompleteCombo() {
			if (current_combo > 0) {
				AddToComboMeter(current_combo * (current_combo + 1) / 2);
				if (current_combo >= 8)
					achievements.AchieveAdd((int)AchieveType.ANY_GET_2_8X_COMBOS);
				if (current_combo >= 6)
					achievements.AchieveAdd((int)AchieveType.ANY_GET_5_6X_COMBOS);
				if (current_combo >= 4)
					achievements.AchieveAdd((int)AchieveType.ANY_GET_10_4X_COMBOS);
			}
			if (num_ui > -1) {
				ui_manager[(int)UILayerTypes.FRONT].ui_element[num_ui].counter1 = 0;
				ui_manager[(int)UILayerTypes.FRONT].ui_element[num_ui].counter2 = 1;
			}
			current_combo = 0;
		}

		public void AddToComboMeter(int amount) {
			bool was_full = combo_meter >= combo_meter_goal;
			combo_meter = Mathf.Min(combo_meter + amount, combo_meter_goal);
			if (!was_full && combo_meter >= combo_meter_goal) {
				audio.PlayCue((int)SoundEffect.threerowbomb_ready);
				if (!tutorial_popup[(int)TutorialPopup.THREEROW] && !mode_tutorial) {
					ShowTutorialPopup((int)TutorialTip.TYPE_COMBO, "3-ROW BOMB", "THE METER IS FULL", "TAP IT TO ARM", "THEN TAP A ROW");
					tutorial_popup[(int)TutorialPopup.THREEROW] = true;
				}
			}
		}

		public void Trigger3RowBomb() {
			combo_meter = 0;
			combo_bomb_active = false;
			combo_bomb_row = -1;
			old_combo_bomb_row = -2;
			if (combo_ui > -1)
				ui_manager[(int)UILayerTypes.FRONT].ui_element[combo_ui].anim_state6 = 1;
			audio.PlayCue((int)SoundEffect.threerowbomb_use);
			audio.PlayCue((int)SoundEffect.threerowbomb_use2);
			camera.PlayShake(CameraShakeType.POWER_3, 1f);
			achievements.AchieveAdd((int)AchieveType.ANY_USE_10_BOMBS);
		}

		public string ConvertToScore(int n) {
			return n.ToString("#,0", CultureInfo.InvariantCulture);
		}

		// messages
		//---------
		public int AddFlashyText(float x, float y, string s1, string s2, int sort, float life) {
			return AddFlashy(UIElementType.FLASHY_TEXT, x, y, s1, s2, sort, life);
		}

		public int AddFlashyTextLarge(float x, float y, string s1, string s2, int sort, float life, float size) {
			int e = AddFlashy(UIElementType.FLASHY_TEXT_LARGE, x, y, s1, s2, sort, life);
			if (e > -1)
				ui_manager[(int)UILayerTypes.FRONT].ui_element[e].anim_state7 = size;
			return e;
		}

		public int AddFlashyTextSmall(float x, float y, string s1, string s2, int sort, float life) {
			return AddFlashy(UIElementType.FLASHY_TEXT_SMALL, x, y, s1, s2, sort, life);
		}

		public int AddFlashyTextChain(int count) {
			return AddFlashy(UIElementType.FLASHY_TEXT_CHAIN, 0, 200, "CHAIN x" + count, string.Empty, 6000, 1.5f);
		}

		int AddFlashy(UIElementType type, float x, float y, string s1, string s2, int sort, float life) {
			int e = ui_manager[(int)UILayerTypes.FRONT].CreateUIElement(SCREEN_CENTER + new Vector2(x, y), sort, type, s1, s2);
			if (e > -1)
				ui_manager[(int)UILayerTypes.FRONT].ui_element[e].death_timer = life;
			return e;
		}

		/// <summary>
		/// A tip that holds play until it is tapped; tip is its TutorialTip image, -1 for none.
		/// </summary>
		public void ShowTutorialPopup(int tip, string title, string line1, string line2, string line3) {
			ui_manager[(int)UILayerTypes.FRONT].DestroyType(UIElementType.TUTORIAL_TEXT);
			int e = ui_manager[(int)UILayerTypes.FRONT].CreateUIElement(SCREEN_CENTER - Vector2.up * 100, 8000, UIElementType.TUTORIAL_TEXT, title, line1);
			if (e > -1) {
				UIElement el = ui_manager[(int)UILayerTypes.FRONT].ui_element[e];
				el.display_string3 = line2;
				el.display_string4 = line3;
				el.tex_index = tip;
				el.anim_state3 = 1;
			}
			showing_popup = true;
			paused = true;
			pause_timer = 0;
			menu_selection = -1;
			audio.PlayCue((int)SoundEffect.ui_effect2);
		}

		/// <summary>
		/// Slows game time to amount (0 stops it); it recovers over two seconds.
		/// </summary>
		public void SlowdownEffect(float amount) {
			time_scale = Mathf.Clamp01(amount);
		}

		/// <summary>
		/// The board breaks up under the FINAL SCORE, a block at a time.
		/// </summary>
		public void DeathEffect() {
			death_row += 1;
			if (death_row % 4 != 0)
				return;
			int alive = 0;
			for (int b = 0; b < GridManager.MAX_BLOCKS; b++)
				if (grid.blocks[b].alive && grid.blocks[b].state != BlockState.DYING)
					alive++;
			if (alive == 0)
				return;
			int pick = Random.Range(0, alive);
			for (int b = 0; b < GridManager.MAX_BLOCKS; b++) {
				if (grid.blocks[b].alive && grid.blocks[b].state != BlockState.DYING && pick-- == 0) {
					grid.KillBlock(b);
					break;
				}
			}
		}

		/// <summary>
		/// Zen spawns harder the more free rows there are: an easy_spawn index.
		/// </summary>
		public int GetZenDifficulty(int top_clear_row) {
			return Mathf.Clamp((top_clear_row - 2) / 3, 0, grid.easy_spawn.Length - 1);
		}
	}
}
