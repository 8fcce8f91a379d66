/*
 * Tests the board's rules on a GridManager, either of a fresh game outside play or of an infinite
 * game at the player's turn. Put builds an exact board from a text layout, Settle runs the
 * falling, line and update steps many times over, and At and Alive read the result back; the
 * played tests instead drag with the player and wait out the turn. Clears are read from the game's
 * blocks_cleared, wave_goal and combo_meter.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Player;
using Ralvelia;
using UnityEngine;
using Xunit;

namespace Game.Tests {
	/// <summary>
	/// The board. Boards are written "row:cells" with rows joined by '|': a run of one letter is a
	/// block, a/A colour 0, b/B 1, c/C 2 (the other case starts the next block), L locked, M magnet,
	/// S shatter (colour 0), a digit a colour burster of that colour, '.' empty. Row 0 hangs.
	/// </summary>
	[Collection("Game")]
	public class GridTests {
		/// <summary>A game's board, outside play: one frame sets the game's frame time.</summary>
		static GridManager Fresh(out RGame g) {
			// Kit.New gives a game that has not reached the menu, and its board is empty, which
			// the empty-layout case of TopClearRowCountsFromTheTop relies on.
			GamePlayer p = Kit.New();
			p.Frame();
			g = p.Game;
			return g.grid;
		}

		/// <summary>Drags the block on a cell some cells sideways, then lets the turn play out.</summary>
		static void Drag(GamePlayer p, int col, int row, int cells) {
			// Both ends are cell centres on the same row, so the pointer moves exactly the given
			// number of cells; the 2.5 s wait lets falls and clears finish.
			Vector2 a = p.GameToScreen(p.Game.grid.CellToCoord(col, row)), b = p.GameToScreen(p.Game.grid.CellToCoord(col + cells, row));
			p.Drag(a.x, a.y, b.x, b.y, 0.3f);
			p.Wait(2.5f);
		}

		static void Put(GridManager grid, string board) {
			foreach (string line in board.Split('|')) {
				// The row is the first two characters, so rows are written with two digits, as
				// "05"; cell c is character 3 + c, and a line shorter than the grid width throws.
				int row = int.Parse(line.Substring(0, 2));
				for (int c = 0; c < GridManager.GRID_WIDTH; ) {
					char ch = line[3 + c];
					int w = 1;
					// The run ends at the grid's edge or at the first other character. In
					// "17:aaBB......" the a run gives a block at column 0 of width 2, colour
					// "aAbBcC".IndexOf('a') / 2 = 0; B gives column 2, width 2, colour 3 / 2 = 1;
					// the six dots add nothing.
					while (c + w < GridManager.GRID_WIDTH && line[3 + c + w] == ch)
						w++;
					if (ch != '.') {
						BlockType t = ch == 'L' ? BlockType.LOCKED : ch == 'M' ? BlockType.FREEZING : ch == 'S' ? BlockType.SHATTER
							: char.IsDigit(ch) ? BlockType.COLOR_BOMB : BlockType.NORMAL;
						// L, M and S are not in "aAbBcC": -1 / 2 is colour 0
						int color = char.IsDigit(ch) ? ch - '0' : "aAbBcC".IndexOf(ch) / 2;
						// Row 0 blocks hang like a spawned row, every other row is put down
						// settled, and nothing checks for overlap with blocks already there.
						grid.AddBlock(c, row, w, color, t, row == 0 ? BlockState.HANGING : BlockState.SETTLED);
					}
					c += w;
				}
			}
		}

		/// <summary>What the falling states do, for ten seconds.</summary>
		static void Settle(GridManager grid) {
			// The passes take the place of frames; BlocksFallOnlyWithTheirWholeWidthFree checks
			// with NoBlocksDyingOrFalling that 600 are enough for its boards.
			for (int i = 0; i < 600; i++) {
				grid.MakeFall();
				grid.DestroyLines();
				grid.Update();
			}
		}

		/// <summary>
		/// The block covering a cell, not only one starting there: a block at column 2 of width 2
		/// is found for columns 2 and 3; null when the cell is empty.
		/// </summary>
		static BlockData At(GridManager grid, int col, int row) =>
			grid.blocks.FirstOrDefault(b => b.alive && b.row == row && col >= b.col && col < b.col + b.width);

		static IEnumerable<BlockData> Alive(GridManager grid) => grid.blocks.Where(b => b.alive);

		// the jobs, played
		//-----------------
		[Fact]
		public void DragSlidesABlockAndItsReleaseDropsTheHangingBlocks() {
			GamePlayer p = Kit.PlayingInfinite();
			GridManager grid = p.Game.grid;
			// DestroyAll clears the spawned board, so Put leaves exactly the layout written.
			grid.DestroyAll();
			Put(grid, "00:..b.......|17:aa........");
			// Sliding aa from columns 0-1 to 3-4 frees column 2 of row 17, so the hanging b
			// released by the move falls there.
			Drag(p, 0, 17, 3);
			Assert.Equal(3, At(grid, 3, 17).col);
			Assert.Equal(BlockState.SETTLED, At(grid, 2, 17).state);
			// the next row hangs for the next turn
			Assert.Contains(Alive(grid), b => b.row == 0 && b.state == BlockState.HANGING);
			Assert.Equal(LogicState.PLAYER, p.Game.gp_logic_state);
		}

		[Fact]
		public void AFullRowClearsAndCounts() {
			GamePlayer p = Kit.PlayingInfinite();
			GridManager grid = p.Game.grid;
			grid.DestroyAll();
			Put(grid, "16:....a.....|17:bbbCCaaaa.");
			// The a moved to column 9 falls into the one gap of row 17 and fills it.
			Drag(p, 4, 16, 5);
			// A full row counts ten cleared cells; the integer division also accepts a count of 10
			// to 19.
			Assert.Equal(1, p.Game.blocks_cleared / 10);   // CLEARED
			Assert.Equal(RGame.WAVE_GOAL - 1, p.Game.wave_goal);
			Assert.True(grid.RowClear(16) && grid.RowClear(17));
		}

		[Fact]
		public void ADragAgainstABlockLeavesItInItsCell() {
			GamePlayer p = Kit.PlayingInfinite();
			GridManager grid = p.Game.grid;
			grid.DestroyAll();
			Put(grid, "00:.....c....|17:aaBB......");
			// aa has BB right beside it, so a two-cell drag cannot move it.
			Drag(p, 0, 17, 2);
			Assert.Equal(0, At(grid, 0, 17).col);
			// no move was made: the turn goes on and nothing fell
			Assert.Equal(LogicState.PLAYER, p.Game.gp_logic_state);
			Assert.Equal(BlockState.HANGING, At(grid, 5, 0).state);
		}

		[Fact]
		public void ABoardThatReachesRowZeroEndsTheGame() {
			GamePlayer p = Kit.PlayingInfinite();
			GridManager grid = p.Game.grid;
			grid.DestroyAll();
			Put(grid, "00:a.........|17:a....b....");
			// Column 0 is filled from row 0 to 17, one Put per row since each line names its own
			// row; the one-cell move then lets the board reach row 0.
			for (int r = 1; r < 17; r++)
				Put(grid, $"{r:00}:b.........");
			Drag(p, 5, 17, 1);
			Assert.Equal(LogicState.LEVEL_DYING, p.Game.gp_logic_state);
		}

		// the rules
		//----------
		[Theory]
		[InlineData("17:B..aa.C...", 500f, 4, true)]    // the room on the right is one cell
		[InlineData("17:B..aa.C...", -500f, 1, true)]   // two on the left
		[InlineData("17:B..aa.C...", 20f, 3, false)]    // snaps back to its cell
		[InlineData("17:B..aa.C...", -30f, 2, true)]    // snaps on to the nearer cell
		[InlineData("17:B..LL.C...", 50f, 3, false)]    // a locked block cannot slide
		public void ASlideStaysWithinItsRoomAndSnaps(string board, float dx, int col, bool moved) {
			// In "B..aa.C..." the aa block starts at column 3 with free columns 1-2 on its left
			// and only 5 on its right, so it can reach columns 1 to 4.
			GridManager grid = Fresh(out _);
			Put(grid, board);
			grid.ChooseBlock(grid.CellToCoord(3, 17));
			grid.MoveChosenBlock(dx);
			// CompleteMoveBlock returns whether the block ends in another cell, and leaves
			// chosen_block at -1 either way.
			Assert.Equal(moved, grid.CompleteMoveBlock());
			// The two-wide block is aa or, in the last case, LL; it is the only block of width 2
			// on each board.
			Assert.Equal(col, Alive(grid).Single(b => b.width == 2).col);
			Assert.Equal(-1, grid.chosen_block);
		}

		[Theory]
		[InlineData("16:aa........|17:.b........", "0,16 1,17")]             // held up by one cell
		[InlineData("00:..cc......|17:.b........", "1,17 2,17")]             // a hanging block falls
		[InlineData("00:S.........|16:a.........|17:bb........", "0,16 0,17")]  // shatters a, then lands on bb
		public void BlocksFallOnlyWithTheirWholeWidthFree(string board, string cells) {
			GridManager grid = Fresh(out RGame g);
			// In the third layout S falls from row 0, shatters the a on row 16 and stops on bb, so
			// S is at 0,16 and blocks_cleared is 1.
			Put(grid, board);
			Settle(grid);
			// Strings sort as text, which is enough to give one fixed order.
			Assert.Equal(cells, string.Join(" ", Alive(grid).Select(b => b.col + "," + b.row).OrderBy(s => s)));
			Assert.True(grid.NoBlocksDyingOrFalling());
			Assert.Equal(board.Contains('S') ? 1 : 0, g.blocks_cleared);
		}

		[Theory]
		[InlineData(true, 16)]
		[InlineData(false, 17)]
		public void AMagnetFallsOnceAndNeverAgain(bool freeze, int row) {
			GridManager grid = Fresh(out _);
			// M falls from row 0 onto the a at row 17 and rests at row 16; after a is killed, a
			// frozen magnet stays at 16 and the other falls to 17.
			Put(grid, "00:M.........|17:a.........");
			Settle(grid);
			if (freeze)
				grid.FreezeBlocks();
			// KillBlock takes an index into grid.blocks, so the block's index is looked up.
			grid.KillBlock(Array.IndexOf(grid.blocks, At(grid, 0, 17)));
			Settle(grid);
			Assert.Equal(row, Alive(grid).Single().row);
		}

		[Theory]
		[InlineData("17:aaaBBBccCC", 1, 10, 0, 0)]
		[InlineData("16:aaaBBBccCC|17:bbbCCCaaAA", 2, 20, 0, 0)]
		[InlineData("17:aaaBBBcccc", 1, 10, 1, 0)]         // a 4-wide block
		[InlineData("17:MaaBBBcccc", 1, 10, 6, 0)]         // a magnet and a 4-wide block
		[InlineData("17:aaaAAAaaAA", 1, 10, 0, 1)]         // one colour: a burster waits
		[InlineData("16:bbb.BB..c.|17:11aaAAAccc", 1, 15, 0, 0)]  // the burster shatters colour 1
		public void FullRowsClearAndCount(string board, int lines, int cleared, int meter, int bursters) {
			GridManager grid = Fresh(out RGame g);
			Put(grid, board);
			Settle(grid);
			Assert.Equal(RGame.WAVE_GOAL - lines, g.wave_goal);
			// blocks_cleared counts cells: a full row is 10. In the last case row 17 clears 10 and
			// its burster of colour 1 shatters bbb and BB on row 16, 3 + 2 more, so 15, leaving c.
			Assert.Equal(cleared, g.blocks_cleared);
			// A 4-wide block adds 1 to combo_meter and a magnet with it 6; a row of one colour
			// leaves one burster waiting in color_bonus_blocks.
			Assert.Equal(meter, g.combo_meter);
			Assert.Equal(bursters, grid.color_bonus_blocks);
		}

		[Theory]
		[InlineData("", 17, 17)]
		[InlineData("06:b.........", 5, 5)]
		[InlineData("00:a.........|06:b.........", -1, 5)]
		public void TopClearRowCountsFromTheTop(string board, int top, int top_without_hanging) {
			GridManager grid = Fresh(out _);
			if (board != "")
				Put(grid, board);
			// With a block on row 6 the top clear row is 5. A hanging block on row 0 gives -1,
			// unless true is passed, which looks past hanging blocks and gives 5 again.
			Assert.Equal(top, grid.TopClearRow(false));
			Assert.Equal(top_without_hanging, grid.TopClearRow(true));
			Assert.Equal(top > -1, grid.RowClear(0));
		}

		[Fact]
		public void SpawnHangsARowWithTheWaitingBursters() {
			GridManager grid = Fresh(out _);
			// Two bursters wait, of colours color_bombs[0] and [1]; the spawn puts both in the
			// hanging row and the waiting count goes back to 0.
			grid.color_bonus_blocks = 2;
			grid.color_bombs[0] = 1;
			grid.color_bombs[1] = 2;
			grid.SpawnHanging(0);
			Assert.All(Alive(grid), b => Assert.True(b.row == 0 && b.state == BlockState.HANGING));
			Assert.Equal(new[] { 1, 2 }, Alive(grid).Where(b => b.type == BlockType.COLOR_BOMB).Select(b => b.color).OrderBy(c => c));
			// The row holds the two bursters and between one and easy_spawn[0] other blocks.
			Assert.InRange(grid.num_blocks, 3, 2 + grid.easy_spawn[0]);
			Assert.Equal(0, grid.color_bonus_blocks);
			// no two blocks share a cell
			Assert.Equal(Alive(grid).Sum(b => b.width), Enumerable.Range(0, 10).Count(c => At(grid, c, 0) != null));
		}

		[Fact]
		public void SpawnedBlocksAreLockedOneIn8AndMagnetsOneIn32() {
			GridManager grid = Fresh(out _);
			var types = new List<BlockType>();
			for (int i = 0; i < 1000; i++) {
				grid.DestroyAll();
				grid.SpawnHanging(0);
				types.AddRange(Alive(grid).Select(b => b.type));
			}
			// Locked blocks must be 10 to 15 percent of all spawned blocks (0.8 / 8 to 1.2 / 8),
			// and magnets, typed FREEZING, about 1.9 to 4.4 percent (0.6 / 32 to 1.4 / 32).
			Assert.InRange(types.Count(t => t == BlockType.LOCKED) * 8f / types.Count, 0.8f, 1.2f);
			Assert.InRange(types.Count(t => t == BlockType.FREEZING) * 32f / types.Count, 0.6f, 1.4f);
		}

		[Fact]
		public void TheUpcomingBlockRisesAndLiftsWhatRestsOnIt() {
			GridManager grid = Fresh(out _);
			Put(grid, "15:....a.....|16:...bb.....|17:..cccc...a");
			grid.next_growth_width = 2;
			grid.next_growth_col = 3;
			// The new two-wide block grows at columns 3-4 of row 17; the stack over it, cccc, bb
			// and a, goes up a row at once, while the a at column 9 has nothing growing under it.
			grid.SpawnGrowing();
			Assert.False(grid.NoBlocksGrowing());
			Assert.Equal(BlockState.GROWING, At(grid, 3, 17).state);
			// a, bb and cccc a row up, the block at column 9 left
			string layout = "4:1 3:2 2:4 3:2 9:1";
			Assert.Equal(layout, Layout(grid));
			Settle(grid);
			Assert.True(grid.NoBlocksGrowing());
			Assert.Equal(layout, Layout(grid));
		}

		static string Layout(GridManager grid) {
			// One cell of each block, the four lifted ones at their new rows and the one at column
			// 9, each giving column and width.
			var cells = new[] { (4, 14), (3, 15), (2, 16), (3, 17), (9, 17) };
			return string.Join(" ", cells.Select(c => At(grid, c.Item1, c.Item2)).Select(b => b.col + ":" + b.width));
		}

		[Fact]
		public void DestroyRowRangeTakesItsRowsAndSaysSo() {
			GridManager grid = Fresh(out RGame g);
			Put(grid, "05:a.........|06:b.........|07:c.........|08:a.........|09:b.........");
			// The arguments 7 and 1 take rows 6 to 8, leaving the blocks on 5 and 9; taken blocks
			// are DYING until they go, so they are left out. Around row 12 there is nothing, so
			// false.
			Assert.True(grid.DestroyRowRange(7, 1, 0, true));
			Assert.Equal(new[] { 5, 9 }, Alive(grid).Where(b => b.state != BlockState.DYING).Select(b => b.row));
			Assert.False(grid.DestroyRowRange(12, 1, 0, true));
			Assert.Equal(0, g.blocks_cleared);   // the bomb is not lines
		}

		[Fact]
		public void FloorBlocksSettleWithoutALine() {
			GridManager grid = Fresh(out RGame g);
			// Asked for 30, the board gets 25 to 30 floor blocks, and one fall pass settles them
			// all without completing a row or touching row 0.
			grid.AddFloorBlocks(30);
			Assert.InRange(grid.num_blocks, 25, 30);
			grid.MakeFall();
			grid.DestroyLines();
			Assert.All(Alive(grid), b => Assert.Equal(BlockState.SETTLED, b.state));
			Assert.Equal(0, g.blocks_cleared);
			Assert.True(grid.RowClear(0));
		}

		[Theory]
		[InlineData(0, 4, 16, 5, 0)]
		[InlineData(1, 6, 16, 1, 0)]
		[InlineData(2, 7, 0, -5, 0)]
		[InlineData(3, 0, 13, 1, 30)]
		[InlineData(4, 4, 16, 5, 0)]
		[InlineData(5, 8, 15, 1, 20)]
		public void EachTutorialBoardCanMeetItsEnd(int level, int col, int row, int cells, int past) {
			GridManager grid = Fresh(out RGame g);
			g.mode_tutorial = true;
			grid.LoadTutorialLevel(level);
			grid.ChooseBlock(grid.CellToCoord(col, row));
			// cells times RENDER_SIZE is the drag distance for that many cells; a negative count
			// moves left.
			grid.MoveChosenBlock(cells * GridManager.RENDER_SIZE);
			Assert.True(grid.CompleteMoveBlock());
			Settle(grid);
			// past is the cleared count the level's move must go beyond.
			Assert.True(g.blocks_cleared > past);
		}

		[Fact]
		public void EachKindOfBlockShowsItsTipOnceAndNotInTheTutorial() {
			GridManager grid = Fresh(out RGame g);
			var shown = new List<int>();
			void Spawns() {
				// Each round clears the board and queues one burster, then spawns a hanging row
				// and a growing block; showing_popup is reset before each so a popup shown by that
				// spawn is caught.
				for (int i = 0; i < 200; i++) {
					grid.DestroyAll();
					grid.color_bonus_blocks = 1;
					foreach (Action spawn in new Action[] { () => grid.SpawnHanging(0), grid.SpawnGrowing }) {
						g.showing_popup = false;
						spawn();
						if (g.showing_popup)
							shown.Add(g.ui_manager[(int)UILayerTypes.FRONT].ui_element.Single(e => e.alive && !e.fade_die && e.type == UIElementType.TUTORIAL_TEXT).tex_index);
					}
				}
			}
			Spawns();
			// Each of the five tips is shown once over the 200 rounds, and the matching
			// tutorial_popup flags are set.
			Assert.Equal(new[] { TutorialTip.TYPE_BOMB, TutorialTip.TYPE_INVISIBLE, TutorialTip.TYPE_SHATTER, TutorialTip.TYPE_FREEZING, TutorialTip.TYPE_LOCKED },
			             shown.Select(t => (TutorialTip)t).OrderBy(t => t));
			foreach (TutorialPopup f in new[] { TutorialPopup.LOCKED, TutorialPopup.UPCOMING, TutorialPopup.MAGNET, TutorialPopup.SHATTER, TutorialPopup.SAMEROW })
				Assert.True(g.tutorial_popup[(int)f]);

			// With the flags cleared but mode_tutorial on, no spawn shows a tip.
			Array.Clear(g.tutorial_popup, 0, g.tutorial_popup.Length);
			g.mode_tutorial = true;
			shown.Clear();
			Spawns();
			Assert.Empty(shown);
		}
	}
}
