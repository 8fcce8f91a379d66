using UnityEngine;

namespace Ralvelia {
	/// <summary>
	/// The board: 10 columns by 18 rows, row 0 at the top. New rows hang in row 0 until they
	/// fall; a full row clears.
	/// </summary>
	public class GridManager {
		public const int GRID_WIDTH = 10;
		public const int GRID_HEIGHT = 18;
		public const float RENDER_SIZE = 50f;
		public const int MAX_BLOCKS = 200;

		// Falling: per frame, a block gains FALL_ACCEL units of speed up to FALL_MAX, plus
		// RGame.extra_fall cells. Growing and rising take GROW_TIME seconds, dying DIE_TIME.
		const float FALL_ACCEL = 1.5f;
		const float FALL_MAX = 25f;
		const float GROW_TIME = 0.4f;
		const float DIE_TIME = 0.25f;

		RGame game;
		public BlockData[] blocks;
		public int num_blocks;
		public int chosen_block = -1;
		public GridLoc selected;
		public int[] easy_spawn = { 2, 3, 3, 4, 4, 5 };
		public int extra_spawn;
		public int color_bonus_blocks;
		public int[] color_bombs = new int[5];
		public int next_growth_width;
		public int next_growth_col;

		// The block on each cell, rebuilt by MapCells: every alive block holds the cells of its
		// row (a falling block the row it is falling into).
		BlockData[,] cell = new BlockData[GRID_WIDTH, GRID_HEIGHT];
		// The cell the dragged block would snap to, for the slide sound.
		int move_cell;

		// The first sight of each kind of block: its flag, image and the help page's words.
		static readonly TutorialPopup[] TIP_FLAG = { TutorialPopup.LOCKED, TutorialPopup.UPCOMING,
			TutorialPopup.MAGNET, TutorialPopup.SHATTER, TutorialPopup.SAMEROW };
		static readonly TutorialTip[] TIP_IMAGE = { TutorialTip.TYPE_LOCKED, TutorialTip.TYPE_INVISIBLE,
			TutorialTip.TYPE_FREEZING, TutorialTip.TYPE_SHATTER, TutorialTip.TYPE_BOMB };
		static readonly string[][] TIP_TEXT = {
			new[] { "LOCKED BLOCK", "CANNOT BE MOVED", "LEFT OR RIGHT", "BUT WILL DROP AS NORMAL" },
			new[] { "UPCOMING BLOCK", "RISES FROM BELOW THE GRID", "BLOCKS ABOVE", "WILL BE PUSHED UP" },
			new[] { "MAGNET BLOCK", "FALLS ONCE, BUT NEVER AGAIN", "VERY DANGEROUS", "WHEN HIGH IN STACK" },
			new[] { "SHATTER BLOCK", "WHAT IT LANDS ON", "IS SHATTERED", "VERY USEFUL BUT HAS NO COLOR" },
			new[] { "COLOR BURSTER", "CLEAR LINE WITH 1 COLOR TO GET", "WHEN CLEARED,", "SHATTERS ITS COLOR" },
		};

		// The tutorial's boards, one per hint of RGame.TutorialMessage: "row:cells", a letter a-c
		// a block of colour 0-2 (a run of one letter is one block, the other case starts the next),
		// a digit a colour burster of that colour, '.' an empty cell. Blocks in row 0 hang.
		static readonly string[][] TUTORIAL_BOARDS = {
			// slide the block over the gap, it falls and clears the line
			new[] { "16:....a.....", "17:bbbCCaaaa." },
			// slide AA away and b falls into the gap under it
			new[] { "15:......b...", "16:......AA..", "17:aaaBBb.ccc" },
			// the hanging block slides too
			new[] { "00:.......b..", "17:aa.BBBccCC" },
			// uncover the well: four blocks fall in and clear four lines
			new[] { "09:a.........", "10:b.........", "11:c.........", "12:a.........", "13:BB........",
				"14:.aaaBBBccc", "15:.bbbbCCaaa", "16:.ccAAAbbbb", "17:.aaBBBBccc" },
			// a line of one colour
			new[] { "16:bb..a.....", "17:aaaAAAAaa." },
			// the burster's line clears, then its colour shatters
			new[] { "15:BBBcc...a.", "16:bbbbaBBBB.", "17:11aaCCCbb." },
		};

		public GridManager(RGame g) {
			game = g;
			blocks = new BlockData[MAX_BLOCKS];
			for (int i = 0; i < MAX_BLOCKS; i++)
				blocks[i] = new BlockData(g);
			selected.col = selected.row = -1;
		}

		// cells
		//------
		void MapCells() {
			System.Array.Clear(cell, 0, cell.Length);
			foreach (BlockData k in blocks)
				if (k.alive)
					Mark(k, k);
		}

		void Mark(BlockData k, BlockData v) {
			for (int c = k.col; c < k.col + k.width; c++)
				cell[c, k.row] = v;
		}

		bool Free(int col, int row, int width) {
			for (int c = col; c < col + width; c++)
				if (cell[c, row] != null)
					return false;
			return true;
		}

		bool CellAt(Vector2 pos, out int col, out int row) {
			col = Mathf.FloorToInt(pos.x / RENDER_SIZE + GRID_WIDTH * 0.5f);
			row = Mathf.FloorToInt(pos.y / RENDER_SIZE + GRID_HEIGHT * 0.5f);
			return col >= 0 && col < GRID_WIDTH && row >= 0 && row < GRID_HEIGHT;
		}

		// The block the player can take at pos: settled or hanging, -1 for none.
		int BlockAt(Vector2 pos) {
			if (!CellAt(pos, out int col, out int row))
				return -1;
			for (int b = 0; b < MAX_BLOCKS; b++) {
				BlockData k = blocks[b];
				if (k.alive && (k.state == BlockState.SETTLED || k.state == BlockState.HANGING)
				    && k.row == row && col >= k.col && col < k.col + k.width)
					return b;
			}
			return -1;
		}

		// Where a block shows: the centre of its leftmost cell, moved by its drag and its fall.
		Vector2 BlockPos(BlockData k) {
			return CellToCoord(k.col, k.row) + Vector2.right * k.move_offset - Vector2.up * k.fall_offset;
		}

		Vector2 BlockCenter(BlockData k) {
			return BlockPos(k) + Vector2.right * ((k.width - 1) * RENDER_SIZE * 0.5f);
		}

		// board setup
		//------------
		public void DestroyAll() {
			foreach (BlockData k in blocks)
				k.alive = false;
			num_blocks = 0;
			chosen_block = -1;
		}

		/// <summary>
		/// n random blocks dropped onto the bottom of the board, never completing a line.
		/// </summary>
		public void AddFloorBlocks(int n) {
			MapCells();
			for (int i = 0; i < n; i++) {
				for (int tries = 0; tries < 8; tries++) {
					int w = Random.Range(1, 5), col = Random.Range(0, GRID_WIDTH - w + 1), row = -1;
					while (row + 1 < GRID_HEIGHT && Free(col, row + 1, w))
						row++;
					if (row < 1)
						continue;
					int used = w;
					for (int c = 0; c < GRID_WIDTH; c++)
						if (cell[c, row] != null)
							used++;
					if (used >= GRID_WIDTH)
						continue;
					BlockData k = AddBlock(col, row, w, Random.Range(0, RGame.NUM_COLORS), BlockType.NORMAL, BlockState.SETTLED);
					Mark(k, k);
					break;
				}
			}
		}

		public void LoadTutorialLevel(int level) {
			foreach (string line in TUTORIAL_BOARDS[level]) {
				int row = int.Parse(line.Substring(0, 2));
				string cells = line.Substring(3);
				for (int c = 0; c < GRID_WIDTH; ) {
					char ch = cells[c];
					int w = 1;
					while (c + w < GRID_WIDTH && cells[c + w] == ch)
						w++;
					if (ch != '.') {
						bool burster = char.IsDigit(ch);
						AddBlock(c, row, w, burster ? ch - '0' : char.ToLowerInvariant(ch) - 'a',
						         burster ? BlockType.COLOR_BOMB : BlockType.NORMAL, row == 0 ? BlockState.HANGING : BlockState.SETTLED);
					}
					c += w;
				}
			}
		}

		/// <summary>
		/// Puts a block into the pool; null when the pool is full.
		/// </summary>
		public BlockData AddBlock(int col, int row, int width, int color, BlockType type, BlockState state) {
			foreach (BlockData k in blocks) {
				if (k.alive)
					continue;
				k.alive = true;
				k.col = col;
				k.row = row;
				k.width = width;
				k.color = color;
				k.type = type;
				k.state = state;
				k.alpha = 1f;
				k.move_offset = k.fall_offset = k.fall_speed = k.timer = k.pulse1_out = 0;
				k.highlight = k.frozen = false;
				k.move_left = k.move_right = 0;
				num_blocks++;
				return k;
			}
			return null;
		}

		/// <summary>
		/// The block starts dying: it fades out and Update frees it.
		/// </summary>
		public void KillBlock(int b) {
			blocks[b].state = BlockState.DYING;
			blocks[b].timer = 0;
		}

		// the player's hand
		//------------------
		public void ChooseBlock(Vector2 pos) {
			int b = BlockAt(pos);
			if (b < 0)
				return;
			if (blocks[b].type == BlockType.LOCKED) {
				game.PlayBoardCue(SoundEffect.block_click_locked);
				return;
			}
			MarkMoveableBlocks();
			chosen_block = b;
			move_cell = 0;
			blocks[b].move_offset = 0;
			blocks[b].highlight = true;
			game.PlayBoardCue(SoundEffect.block_click);
		}

		public void SelectCell(Vector2 pos) {
			if (!CellAt(pos, out selected.col, out selected.row))
				selected.col = selected.row = -1;
		}

		public void HighlightBlock(Vector2 pos) {
			int b = BlockAt(pos);
			if (b > -1)
				blocks[b].highlight = true;
		}

		public void UnhighlightBlocks() {
			foreach (BlockData k in blocks)
				k.highlight = false;
		}

		/// <summary>
		/// How many empty cells each block has beside it in its row; a locked block has none.
		/// </summary>
		public void MarkMoveableBlocks() {
			MapCells();
			foreach (BlockData k in blocks) {
				k.move_left = k.move_right = 0;
				if (!k.alive || k.type == BlockType.LOCKED || (k.state != BlockState.SETTLED && k.state != BlockState.HANGING))
					continue;
				while (k.col - k.move_left > 0 && cell[k.col - k.move_left - 1, k.row] == null)
					k.move_left++;
				while (k.col + k.width + k.move_right < GRID_WIDTH && cell[k.col + k.width + k.move_right, k.row] == null)
					k.move_right++;
			}
		}

		public void MoveChosenBlock(float dx) {
			if (chosen_block < 0)
				return;
			BlockData k = blocks[chosen_block];
			k.move_offset = Mathf.Clamp(dx, -k.move_left * RENDER_SIZE, k.move_right * RENDER_SIZE);
			int c = Mathf.RoundToInt(k.move_offset / RENDER_SIZE);
			if (c != move_cell) {
				move_cell = c;
				game.PlayBoardCue(SoundEffect.block_move);
			}
		}

		/// <summary>
		/// Drops the chosen block into the nearest cell; answers whether it changed cell.
		/// </summary>
		public bool CompleteMoveBlock() {
			if (chosen_block < 0)
				return false;
			BlockData k = blocks[chosen_block];
			int shift = Mathf.RoundToInt(k.move_offset / RENDER_SIZE);
			k.col += shift;
			// what is left of the drag eases into the cell in Update
			k.move_offset -= shift * RENDER_SIZE;
			k.highlight = false;
			chosen_block = -1;
			game.PlayBoardCue(SoundEffect.block_release);
			return shift != 0;
		}

		// falling
		//--------
		/// <summary>
		/// Every block with empty cells under its whole width starts falling, hanging ones too;
		/// a magnet that has fallen once stays.
		/// </summary>
		public void MakeFall() {
			MapCells();
			foreach (BlockData k in blocks) {
				if (k.alive && (k.state == BlockState.SETTLED || k.state == BlockState.HANGING) && !(k.frozen && k.type == BlockType.FREEZING)
				    && k.row + 1 < GRID_HEIGHT && Free(k.col, k.row + 1, k.width)) {
					k.state = BlockState.FALLING;
					k.fall_speed = 0;
				}
			}
		}

		public void Update() {
			float dt = RGame.FRAMETIME_ACTUAL;
			MapCells();
			// bottom row first, so a block only waits on a block below that has already moved
			for (int r = GRID_HEIGHT - 1; r >= 0; r--) {
				foreach (BlockData k in blocks) {
					if (k.alive && k.state == BlockState.FALLING && k.row == r)
						Fall(k);
				}
			}

			for (int b = 0; b < MAX_BLOCKS; b++) {
				BlockData k = blocks[b];
				if (!k.alive)
					continue;
				if (k.state == BlockState.DYING) {
					k.timer += dt / DIE_TIME;
					if (k.timer >= 1) {
						k.alive = false;
						num_blocks--;
						continue;
					}
				}
				else if (k.state == BlockState.GROWING) {
					k.timer += dt / GROW_TIME;
					if (k.timer >= 1) {
						k.state = BlockState.SETTLED;
						k.pulse1_out = 1;
					}
				}
				// rising with a growing block
				if (k.state != BlockState.FALLING && k.fall_offset < 0)
					k.fall_offset = Mathf.Min(0, k.fall_offset + RENDER_SIZE * dt / GROW_TIME);
				if (b != chosen_block) {
					float step = RENDER_SIZE * 0.3f * RGame.FRAMETIME_RATIO;
					k.move_offset -= Mathf.Clamp(k.move_offset, -step, step);
				}
				k.pulse1_out = k.type == BlockType.COLOR_BOMB ? game.pulse_out : Mathf.Max(0, k.pulse1_out - dt * 2);
				switch (k.state) {
					case BlockState.DYING: k.alpha = 1 - k.timer; break;
					case BlockState.GROWING: k.alpha = k.timer; break;
					case BlockState.HANGING: k.alpha = 0.6f; break;
					default: k.alpha = 1; break;
				}
			}
		}

		// Moves a falling block down; it lands on the floor or on a block that is not falling, and
		// keeps behind a falling one.
		void Fall(BlockData k) {
			k.fall_speed = Mathf.Min(k.fall_speed + FALL_ACCEL * RGame.FRAMETIME_RATIO, FALL_MAX);
			k.fall_offset -= (k.fall_speed + game.extra_fall * RENDER_SIZE) * RGame.FRAMETIME_RATIO;
			while (k.fall_offset <= 0) {
				if (k.row + 1 == GRID_HEIGHT) {
					Land(k);
					return;
				}
				float wait = -1;
				for (int c = k.col; c < k.col + k.width; c++) {
					BlockData o = cell[c, k.row + 1];
					if (o == null)
						continue;
					if (o.state != BlockState.FALLING) {
						Land(k);
						return;
					}
					wait = Mathf.Max(wait, o.fall_offset);
				}
				if (wait >= 0) {
					k.fall_offset = wait;
					return;
				}
				Mark(k, null);
				k.row++;
				Mark(k, k);
				k.fall_offset += RENDER_SIZE;
			}
		}

		void Land(BlockData k) {
			k.state = BlockState.SETTLED;
			k.fall_offset = 0;
			k.fall_speed = 0;
			k.pulse1_out = 1;
			game.PlayBoardCue(k.type == BlockType.FREEZING ? SoundEffect.magnet_land : SoundEffect.block_land);
			if (k.type != BlockType.SHATTER || k.frozen)
				return;
			// a shatter block shatters what it lands on, once
			k.frozen = true;
			if (k.row + 1 == GRID_HEIGHT)
				return;
			for (int b = 0; b < MAX_BLOCKS; b++) {
				BlockData o = blocks[b];
				if (o.alive && o.state != BlockState.DYING && o.row == k.row + 1 && o.col < k.col + k.width && k.col < o.col + o.width)
					Shatter(b);
			}
			game.PlayBoardCue(SoundEffect.shatter_effect1);
		}

		void Shatter(int b) {
			BlockData k = blocks[b];
			KillBlock(b);
			game.blocks_cleared += k.width;
			game.spread_manager.AddSpread(BlockCenter(k), k.width * RENDER_SIZE, game.C_blocks1[k.color], 4 * k.width);
		}

		public bool NoBlocksDyingOrFalling() {
			foreach (BlockData k in blocks)
				if (k.alive && (k.state == BlockState.DYING || k.state == BlockState.FALLING))
					return false;
			return true;
		}

		/// <summary>
		/// A magnet that has fallen never falls again.
		/// </summary>
		public void FreezeBlocks() {
			foreach (BlockData k in blocks)
				if (k.alive && k.type == BlockType.FREEZING && k.state == BlockState.SETTLED)
					k.frozen = true;
		}

		public bool NoBlocksGrowing() {
			foreach (BlockData k in blocks)
				if (k.alive && k.state == BlockState.GROWING)
					return false;
			return true;
		}

		// lines
		//------
		/// <summary>
		/// Clears every full row of settled blocks and counts it for the game.
		/// </summary>
		public void DestroyLines() {
			int lines = 0;
			for (int r = 0; r < GRID_HEIGHT; r++) {
				int cells = 0, color = -1;
				bool one_color = true;
				foreach (BlockData k in blocks) {
					if (!k.alive || k.state != BlockState.SETTLED || k.row != r)
						continue;
					cells += k.width;
					if (k.type == BlockType.SHATTER || (color > -1 && k.color != color))
						one_color = false;
					color = k.color;
				}
				if (cells < GRID_WIDTH)
					continue;

				lines++;
				for (int b = 0; b < MAX_BLOCKS; b++) {
					BlockData k = blocks[b];
					if (k.alive && k.state == BlockState.SETTLED && k.row == r)
						ClearBlock(b);
				}
				// the row is all dying now; its bursters shatter their colours
				foreach (BlockData k in blocks)
					if (k.alive && k.row == r && k.type == BlockType.COLOR_BOMB)
						Burst(k.color);
				game.spread_manager.AddSpread(CellToCoord(0, r) + Vector2.right * (RENDER_SIZE * 4.5f), GRID_WIDTH * RENDER_SIZE,
				                              one_color ? game.C_blocks3[color] : game.C_fg0, 24);
				if (one_color) {
					game.achievements.AchieveAdd((int)AchieveType.ANY_GET_25_COLOR_MATCH);
					if (color_bonus_blocks < color_bombs.Length)
						color_bombs[color_bonus_blocks++] = color;
					game.PlayBoardCue(SoundEffect.color_match);
				}
			}
			if (lines == 0)
				return;
			game.LinesCleared(lines);
			game.PlayBoardCue(SoundEffect.line_destroy);
			if (lines > 1)
				game.camera.PlayShake(CameraShakeType.UPDOWN_0 + Mathf.Min(lines - 2, 3), 1f);
		}

		// A block of a full row goes, and counts.
		void ClearBlock(int b) {
			BlockData k = blocks[b];
			KillBlock(b);
			game.blocks_cleared += k.width;
			if (k.type == BlockType.FREEZING) {
				game.AddToComboMeter(5);
				game.achievements.AchieveAdd((int)AchieveType.ANY_CLEAR_50_MAGNETS);
				game.PlayBoardCue(SoundEffect.magnet_destroy);
			}
			if (k.width == 4) {
				game.AddToComboMeter(1);
				game.achievements.AchieveAdd((int)AchieveType.ANY_CLEAR_10_4WIDE);
			}
		}

		void Burst(int color) {
			for (int b = 0; b < MAX_BLOCKS; b++) {
				BlockData k = blocks[b];
				if (k.alive && k.state != BlockState.DYING && k.type != BlockType.SHATTER && k.color == color)
					Shatter(b);
			}
			game.PlayBoardCue(SoundEffect.color_bomb);
			game.camera.PlayShake(CameraShakeType.POWER_1, 1f);
		}

		bool RowEmpty(int row, bool ignore_hanging) {
			foreach (BlockData k in blocks)
				if (k.alive && k.state != BlockState.DYING && k.row == row && !(ignore_hanging && k.state == BlockState.HANGING))
					return false;
			return true;
		}

		public bool RowClear(int row) {
			return RowEmpty(row, false);
		}

		/// <summary>
		/// The last of the clear rows counted from the top; -1 when row 0 holds a block.
		/// </summary>
		public int TopClearRow(bool ignore_hanging) {
			int top = -1;
			while (top + 1 < GRID_HEIGHT && RowEmpty(top + 1, ignore_hanging))
				top++;
			return top;
		}

		// new blocks
		//-----------
		/// <summary>
		/// Hangs a row of new blocks in row 0: the waiting colour bursters, then
		/// easy_spawn[difficulty] + extra_spawn blocks, locked 1 in 8, magnet and shatter 1 in 32.
		/// </summary>
		public void SpawnHanging(int difficulty) {
			MapCells();
			int tip = -1;
			for (int i = 0; i < color_bonus_blocks; i++)
				Hang(2, color_bombs[i], BlockType.COLOR_BOMB, ref tip);
			color_bonus_blocks = 0;

			for (int i = easy_spawn[difficulty] + extra_spawn; i > 0; i--) {
				int roll = Random.Range(0, 32), w = Random.Range(1, 5);
				BlockType type = BlockType.NORMAL;
				if (roll == 0)
					type = BlockType.FREEZING;
				else if (roll == 1) {
					type = BlockType.SHATTER;
					w = 1;
				}
				else if (roll < 6)
					type = BlockType.LOCKED;
				Hang(w, Random.Range(0, RGame.NUM_COLORS), type, ref tip);
			}
			if (tip > -1)
				FirstSight(tip);
		}

		// A new block hangs at a random free place of row 0; tip takes the first unseen tip.
		void Hang(int w, int color, BlockType type, ref int tip) {
			int places = 0;
			for (int c = 0; c + w <= GRID_WIDTH; c++)
				if (Free(c, 0, w))
					places++;
			if (places == 0)
				return;
			int pick = Random.Range(0, places), col = -1;
			for (int c = 0; col < 0; c++)
				if (Free(c, 0, w) && pick-- == 0)
					col = c;
			BlockData k = AddBlock(col, 0, w, color, type, BlockState.HANGING);
			Mark(k, k);

			int t = -1;
			switch (type) {
				case BlockType.LOCKED: t = 0; break;
				case BlockType.FREEZING: t = 2; game.PlayBoardCue(SoundEffect.magnet_spawn); break;
				case BlockType.SHATTER: t = 3; game.PlayBoardCue(SoundEffect.shatter_spawn1); break;
				case BlockType.COLOR_BOMB: t = 4; break;
			}
			if (tip < 0 && t > -1 && !game.tutorial_popup[(int)TIP_FLAG[t]])
				tip = t;
		}

		void FirstSight(int tip) {
			if (game.mode_tutorial || game.tutorial_popup[(int)TIP_FLAG[tip]])
				return;
			game.tutorial_popup[(int)TIP_FLAG[tip]] = true;
			string[] s = TIP_TEXT[tip];
			game.ShowTutorialPopup((int)TIP_IMAGE[tip], s[0], s[1], s[2], s[3]);
		}

		/// <summary>
		/// The upcoming block rises into the bottom row and lifts the blocks above it a row; then
		/// the next one is picked, 1 in 16.
		/// </summary>
		public void SpawnGrowing() {
			if (next_growth_width > 0) {
				MapCells();
				var lift = new System.Collections.Generic.HashSet<BlockData>();
				for (int c = next_growth_col; c < next_growth_col + next_growth_width; c++)
					Lift(cell[c, GRID_HEIGHT - 1], lift);
				foreach (BlockData l in lift) {
					l.row--;
					l.fall_offset = -RENDER_SIZE;
				}
				BlockData k = AddBlock(next_growth_col, GRID_HEIGHT - 1, next_growth_width, Random.Range(0, RGame.NUM_COLORS),
				                       BlockType.NORMAL, BlockState.GROWING);
				k.fall_offset = -RENDER_SIZE;
				game.PlayBoardCue(SoundEffect.growth_move);
			}

			next_growth_width = 0;
			// the tutorial's boards are fixed
			if (game.mode_tutorial || Random.Range(0, 16) != 0)
				return;
			next_growth_width = Random.Range(1, 5);
			next_growth_col = Random.Range(0, GRID_WIDTH - next_growth_width + 1);
			game.PlayBoardCue(SoundEffect.growth_spawn);
			FirstSight(1);
		}

		// k and everything resting on it
		void Lift(BlockData k, System.Collections.Generic.HashSet<BlockData> lift) {
			if (k == null || !lift.Add(k) || k.row == 0)
				return;
			for (int c = k.col; c < k.col + k.width; c++)
				Lift(cell[c, k.row - 1], lift);
		}

		/// <summary>
		/// Destroys the blocks of rows center-radius to center+radius; answers whether there were
		/// any. The 3-row bomb (bomb) throws their pieces.
		/// </summary>
		public bool DestroyRowRange(int center, int radius, int effect, bool bomb) {
			bool any = false;
			for (int b = 0; b < MAX_BLOCKS; b++) {
				BlockData k = blocks[b];
				if (!k.alive || k.state == BlockState.DYING || k.row < center - radius || k.row > center + radius)
					continue;
				KillBlock(b);
				any = true;
				if (bomb)
					game.spread_manager.AddSpread(BlockCenter(k), k.width * RENDER_SIZE, game.C_blocks1[k.color], 4 * k.width);
			}
			return any;
		}

		// drawing
		//--------
		public Vector2 CellToCoord(int col, int row) { return new Vector2((col - GRID_WIDTH * 0.5f + 0.5f) * RENDER_SIZE, (row - GRID_HEIGHT * 0.5f + 0.5f) * RENDER_SIZE); }

		public void Draw() {
			float half_w = GRID_WIDTH * RENDER_SIZE * 0.5f, half_h = GRID_HEIGHT * RENDER_SIZE * 0.5f;
			game.DrawQuadUI(Vector2.zero, half_w, half_h, game.C_bg1, 0.6f, (int)AtlasIndex.BOX_SOLID);
			for (int c = 1; c < GRID_WIDTH; c += 2)
				game.DrawQuadUI(new Vector2(CellToCoord(c, 0).x, 0), RENDER_SIZE * 0.5f, half_h, game.C_bg0, 0.3f, (int)AtlasIndex.BOX_SOLID);

			if (game.combo_bomb_active && game.combo_bomb_row > -1)
				game.DrawQuadUI(new Vector2(0, CellToCoord(0, game.combo_bomb_row).y), half_w, RENDER_SIZE * 1.5f, game.C_blocks2[0],
				                0.25f + 0.25f * game.pulse_out, (int)AtlasIndex.BOX_SOLID);

			for (int b = 0; b < MAX_BLOCKS; b++)
				if (blocks[b].alive && b != chosen_block)
					game.DrawBlockMain(blocks[b], BlockPos(blocks[b]));

			// the dragged block on top, in a glow that ZOOM ASSIST grows
			if (chosen_block > -1) {
				BlockData k = blocks[chosen_block];
				float zoom = game.option_zoom_glow / 4f;
				if (zoom > 0)
					game.DrawQuadUI(BlockCenter(k), (k.width * 0.5f + zoom) * RENDER_SIZE, (0.5f + zoom) * RENDER_SIZE, game.C_blocks2[k.color],
					                0.5f * zoom, (int)AtlasIndex.CIRCLE_GRADIENT_LIGHT);
				game.DrawBlockMain(k, BlockPos(k));
			}

			// the upcoming block, below the board
			if (next_growth_width > 0) {
				Vector2 p = CellToCoord(next_growth_col, GRID_HEIGHT) - Vector2.right * (RENDER_SIZE * 0.5f);
				Color c = game.C_fg1;
				c.a = 0.55f - 0.4f * game.pulse_out;
				game.DrawBarHorizontal(p, RENDER_SIZE * 0.55f, RENDER_SIZE * 0.55f, RENDER_SIZE * next_growth_width, c, (int)AtlasIndex.BLOCK_FADEOUT_LARGE);
				c.a = 0.15f + 0.4f * game.pulse_out;
				game.DrawBarHorizontal(p, RENDER_SIZE * 0.85f, RENDER_SIZE * 0.85f, RENDER_SIZE * next_growth_width, c, (int)AtlasIndex.BLOCK_FADEIN_GLOW1);
			}
		}
	}
}
