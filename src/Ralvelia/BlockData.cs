using UnityEngine;

namespace Ralvelia {
	/// <summary>
	/// One block on the board: 1 to 4 cells wide, its leftmost cell at (col, row).
	/// </summary>
	public class BlockData {
		RGame game;

		public bool alive;
		public int col, row;
		public int width;
		public int color;
		public BlockType type;
		public BlockState state;
		public float alpha;
		// the drag (and, once let go, what is left of it), in units
		public float move_offset;
		// a flash on landing; a burster's pulse
		public float pulse1_out;
		// how far above its row the block shows (below it, negative, while rising)
		public float fall_offset;
		public float fall_speed;
		// growing and dying, 0 to 1
		public float timer;
		public bool highlight;
		// the empty cells beside it in its row (GridManager.MarkMoveableBlocks)
		public int move_left, move_right;
		// a magnet that has fallen, which never falls again; a shatter block that has landed,
		// which shatters no more
		public bool frozen;

		public BlockData(RGame g) {
			game = g;
			alpha = 1f;
		}
	}
}
