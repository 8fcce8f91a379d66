using System.Collections.Generic;
using UnityEngine;

namespace Ralvelia {
	/// <summary>
	/// A saved game of one mode: the counters of the game and every block on the board.
	/// </summary>
	public class GridSaveState {
		// col, row, width, color, type, state, frozen for each block
		const int BLOCK_VALUES = 7;
		// the values before the block count
		const int HEADER_VALUES = 18;

		public bool saved;
		public int score;
		public int world_num;
		public int wave_num;
		public int wave_goal;
		public int blocks_cleared;
		public int moves_made;
		public int combo_meter;
		public int chain_count;
		public int survival_lines;
		public float banked_time;
		public int next_growth_width;
		public int next_growth_col;
		public int color_bonus_blocks;
		public int[] color_bombs = new int[5];
		public List<int> blocks = new List<int>();

		/// <summary>
		/// Takes the game as it stands.
		/// </summary>
		public void Store(RGame game) {
			GridManager grid = game.grid;
			saved = true;
			score = game.score;
			world_num = game.world_num;
			wave_num = game.wave_num;
			wave_goal = game.wave_goal;
			blocks_cleared = game.blocks_cleared;
			moves_made = game.moves_made;
			combo_meter = game.combo_meter;
			chain_count = game.chain_count;
			survival_lines = game.survival_lines;
			banked_time = game.banked_time;
			next_growth_width = grid.next_growth_width;
			next_growth_col = grid.next_growth_col;
			color_bonus_blocks = grid.color_bonus_blocks;
			grid.color_bombs.CopyTo(color_bombs, 0);

			blocks.Clear();
			foreach (BlockData b in grid.blocks) {
				if (!b.alive)
					continue;
				blocks.AddRange(new int[] { b.col, b.row, b.width, b.color, (int)b.type, (int)b.state, b.frozen ? 1 : 0 });
			}
		}

		/// <summary>
		/// Puts the game back as it was stored.
		/// </summary>
		public void Restore(RGame game) {
			GridManager grid = game.grid;
			game.score = score;
			game.world_num = world_num;
			game.wave_num = wave_num;
			game.wave_goal = wave_goal;
			game.blocks_cleared = blocks_cleared;
			game.moves_made = moves_made;
			game.combo_meter = combo_meter;
			game.chain_count = chain_count;
			game.survival_lines = survival_lines;
			game.banked_time = banked_time;
			grid.next_growth_width = next_growth_width;
			grid.next_growth_col = next_growth_col;
			grid.color_bonus_blocks = color_bonus_blocks;
			color_bombs.CopyTo(grid.color_bombs, 0);

			grid.DestroyAll();
			for (int i = 0; i < blocks.Count; i += BLOCK_VALUES) {
				BlockData b = grid.AddBlock(blocks[i], blocks[i+1], blocks[i+2], blocks[i+3], (BlockType)blocks[i+4], (BlockState)blocks[i+5]);
				b.frozen = blocks[i+6] != 0;
			}
			grid.chosen_block = -1;
			grid.selected.col = -1;
			grid.selected.row = -1;
		}

		/// <summary>
		/// The values of the save file, one a line; banked time in milliseconds.
		/// </summary>
		public List<int> Values() {
			List<int> v = new List<int> { score, world_num, wave_num, wave_goal, blocks_cleared, moves_made, combo_meter,
				chain_count, survival_lines, Mathf.RoundToInt(banked_time*1000), next_growth_width, next_growth_col, color_bonus_blocks };
			v.AddRange(color_bombs);
			v.Add(blocks.Count / BLOCK_VALUES);
			v.AddRange(blocks);
			return v;
		}

		/// <summary>
		/// A saved game from the values of its file, or null when they are too few.
		/// </summary>
		public static GridSaveState FromValues(int[] v) {
			if (v.Length < HEADER_VALUES + 1 || v.Length < HEADER_VALUES + 1 + v[HEADER_VALUES]*BLOCK_VALUES)
				return null;
			GridSaveState gs = new GridSaveState();
			gs.saved = true;
			int n = 0;
			gs.score = v[n++];
			gs.world_num = v[n++];
			gs.wave_num = v[n++];
			gs.wave_goal = v[n++];
			gs.blocks_cleared = v[n++];
			gs.moves_made = v[n++];
			gs.combo_meter = v[n++];
			gs.chain_count = v[n++];
			gs.survival_lines = v[n++];
			gs.banked_time = v[n++] / 1000f;
			gs.next_growth_width = v[n++];
			gs.next_growth_col = v[n++];
			gs.color_bonus_blocks = v[n++];
			for (int i = 0; i < gs.color_bombs.Length; i++)
				gs.color_bombs[i] = v[n++];
			int count = v[n++];
			for (int i = 0; i < count*BLOCK_VALUES; i++)
				gs.blocks.Add(v[n++]);
			return gs;
		}
	}
}
