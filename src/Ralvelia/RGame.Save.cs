using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace Ralvelia {
	/// <summary>
	/// Saved data: options, progress, achievements and best scores in one file, and a file per
	/// saved game. Each is a key line, then one value a line; a damaged file is ignored.
	/// </summary>
	public partial class RGame {
		public const string KEY_STATS = "RGST";
		public const string KEY_GRID = "RGGS";
		public const int SB_SIZE = 10;

		public int[] sb_scores = new int[10];
		public string[] sb_extras = new string[10];
		public int sb_page;

		// best scores and the level they reached: [0] infinite, [1] survival
		int[][] sb_table_score = { new int[SB_SIZE], new int[SB_SIZE] };
		int[][] sb_table_world = { new int[SB_SIZE], new int[SB_SIZE] };

		static string stats_filename { get { return Application.persistentDataPath + "/StatsData.txt"; } }
		static string GridFilename(int slot) { return Application.persistentDataPath + "/GridState" + slot + ".txt"; }

		// 0 infinite, 1 survival, 2 zen
		int GridSlot() { return mode_zen ? 2 : (mode_survival ? 1 : 0); }

		public void LoadStats() {
			int[] v = ReadSaveFile(stats_filename, KEY_STATS);
			int n = 0;
			// twelve single values, the popup flags, the achievements, two tables of score and level
			int count = 12 + tutorial_popup.Length + achievements.achieve_value.Length + 4*SB_SIZE;
			if (v == null || v.Length < count)
				return;

			option_volume_sfx = v[n++];
			option_volume_music = v[n++];
			option_zoom_glow = v[n++];
			option_force_hi_res = v[n++] != 0;
			color_blind = v[n++] != 0;
			dark_type = v[n++];
			music_track = v[n++];
			tutorial_finished = v[n++] != 0;
			for (int i = 0; i < tutorial_popup.Length; i++)
				tutorial_popup[i] = v[n++] != 0;
			rate_the_game_done = v[n++] != 0;
			rate_the_game_lines = v[n++];
			stats.high_world_normal = v[n++];
			stats.high_world_survival = v[n++];

			int[] values = new int[achievements.achieve_value.Length];
			for (int i = 0; i < values.Length; i++)
				values[i] = v[n++];
			achievements.SetValues(values);

			for (int t = 0; t < 2; t++) {
				for (int i = 0; i < SB_SIZE; i++) {
					sb_table_score[t][i] = v[n++];
					sb_table_world[t][i] = v[n++];
				}
			}
		}

		public void SaveStats() {
			List<int> v = new List<int> { option_volume_sfx, option_volume_music, option_zoom_glow, option_force_hi_res ? 1 : 0,
				color_blind ? 1 : 0, dark_type, music_track, tutorial_finished ? 1 : 0 };
			foreach (bool b in tutorial_popup)
				v.Add(b ? 1 : 0);
			v.Add(rate_the_game_done ? 1 : 0);
			v.Add(rate_the_game_lines);
			v.Add(stats.high_world_normal);
			v.Add(stats.high_world_survival);
			v.AddRange(achievements.achieve_value);
			for (int t = 0; t < 2; t++) {
				for (int i = 0; i < SB_SIZE; i++) {
					v.Add(sb_table_score[t][i]);
					v.Add(sb_table_world[t][i]);
				}
			}
			WriteSaveFile(stats_filename, KEY_STATS, v);
		}

		/// <summary>
		/// The saved games of the three modes, so that CONTINUE shows from the start.
		/// </summary>
		public void LoadAllGridStates() {
			for (int i = 0; i < grid_states.Length; i++) {
				int[] v = ReadSaveFile(GridFilename(i), KEY_GRID);
				GridSaveState gs = v != null ? GridSaveState.FromValues(v) : null;
				if (gs != null)
					grid_states[i] = gs;
			}
		}

		public void SaveGridState() {
			int slot = GridSlot();
			grid_states[slot].Store(this);
			WriteSaveFile(GridFilename(slot), KEY_GRID, grid_states[slot].Values());
		}

		public void LoadGridState() {
			grid_states[GridSlot()].Restore(this);
		}

		/// <summary>
		/// The game is lost: CONTINUE no longer offers it.
		/// </summary>
		public void KillSaveState() {
			int slot = GridSlot();
			grid_states[slot] = new GridSaveState();
			File.Delete(GridFilename(slot));
		}

		/// <summary>
		/// Puts a score into the current mode's top ten; zen keeps none.
		/// </summary>
		public void AddScoreToScoreboard(int score, int world) {
			if (mode_zen || score <= 0)
				return;
			int[] scores = sb_table_score[mode_survival ? 1 : 0];
			int[] worlds = sb_table_world[mode_survival ? 1 : 0];
			for (int i = 0; i < SB_SIZE; i++) {
				if (score > scores[i]) {
					for (int j = SB_SIZE - 1; j > i; j--) {
						scores[j] = scores[j-1];
						worlds[j] = worlds[j-1];
					}
					scores[i] = score;
					worlds[i] = world;
					SaveStats();
					return;
				}
			}
		}

		/// <summary>
		/// Fills the BEST SCORES rows of a mode (0 infinite, 1 survival): the score and the level
		/// it reached. Only a top ten is kept, so there is one page.
		/// </summary>
		public void LoadSBData(int page, int mode) {
			sb_page = page;
			for (int i = 0; i < SB_SIZE; i++) {
				sb_scores[i] = sb_table_score[mode][i];
				sb_extras[i] = sb_scores[i] > 0 ? "LEVEL " + sb_table_world[mode][i] : string.Empty;
			}
		}

		/// <summary>
		/// The unlock banner at the side of the board; it flashes in with the unlock sound once.
		/// Banners that come together follow one another.
		/// </summary>
		public void NewAchievement(string name, int id) {
			Debug.Log("ACHIEVEMENT UNLOCKED " + id + ": " + name);

			float delay = 0.5f;
			foreach (UIElement el in ui_manager[(int)UILayerTypes.FRONT].ui_element)
				if (el.alive && el.type == UIElementType.ACHIEVEMENT_TEXT)
					delay = Mathf.Max(delay, el.anim_state3 + el.death_timer + 0.5f);

			int e = ui_manager[(int)UILayerTypes.FRONT].CreateUIElement(SCREEN_CENTER + Vector2.right*255, 7000, UIElementType.ACHIEVEMENT_TEXT, "ACHIEVEMENT UNLOCKED", name);
			if (e > -1) {
				ui_manager[(int)UILayerTypes.FRONT].ui_element[e].anim_state3 = delay;
				ui_manager[(int)UILayerTypes.FRONT].ui_element[e].death_timer = 4;
				ui_manager[(int)UILayerTypes.FRONT].ui_element[e].flash = true;
			}
		}

		/// <summary>
		/// The values of a save file after its key line, or null when it is missing, has another
		/// key or holds a line that is not a number.
		/// </summary>
		static int[] ReadSaveFile(string filename, string key) {
			if (!File.Exists(filename))
				return null;
			StreamReader reader = new StreamReader(filename);
			string[] s_arr = reader.ReadToEnd().Split(new char[] { '\r', '\n' }, System.StringSplitOptions.RemoveEmptyEntries);
			reader.Close();
			if (s_arr.Length == 0 || s_arr[0] != key)
				return null;
			try {
				int[] v = new int[s_arr.Length - 1];
				for (int i = 0; i < v.Length; i++)
					v[i] = int.Parse(s_arr[i+1]);
				return v;
			}
			catch {
				Debug.Log("Failed to read " + filename);
				return null;
			}
		}

		static void WriteSaveFile(string filename, string key, List<int> values) {
			StreamWriter writer = new StreamWriter(filename);
			writer.Write(key + "\n" + string.Join("\n", values) + "\n");
			writer.Close();
		}
	}
}
