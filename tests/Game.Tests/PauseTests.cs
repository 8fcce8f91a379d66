/*
 * Tests the pause and death menus of an infinite game, and a tip shown right after a drag. Lose
 * builds a board that loses on its next move and waits to the death menu; Kit.Board snapshots the
 * live blocks so the tests can show that pausing and help leave the board untouched. Music and
 * sound lines are read from the console through Log.
 */
using System.Linq;
using Ralvelia;
using UnityEngine;
using Xunit;

namespace Game.Tests {
	[Collection("Game")]
	public class PauseTests {
		[Fact]
		public void PauseMenuResumesHelpsAndQuits() {
			var p = Kit.PlayingInfinite();
			RGame g = p.Game;
			using (var log = new Log()) {
				// A sorted text of every live block, compared after resume and after help.
				string board = Kit.Board(g);
				Kit.Tap(p, -294, -450, 1f);    // the pause button
				Assert.True(g.paused);
				Assert.True(Kit.Shows(g, UIElementType.PAUSE_MENU));
				Assert.Contains("[music] pause GAMEPLAY1", log.ToString());
				Kit.Tap(p, 0, -175, 1f);       // RESUME
				Assert.False(g.paused);
				Assert.Equal(board, Kit.Board(g));
				Assert.Contains("[music] play GAMEPLAY1", log.ToString());

				// Escape pauses as the button does.
				p.Key(KeyCode.Escape);
				p.Wait(1f);
				Assert.True(g.paused);
				Kit.Tap(p, 0, 350);            // HELP
				// HELP leaves for the help state, and its BACK returns to gameplay still paused,
				// with the pause menu showing.
				Assert.Equal(GameState.GS_HELP, g.game_state);
				Kit.Tap(p, 0, 400);            // its BACK
				Assert.Equal(GameState.GS_GAMEPLAY, g.game_state);
				Assert.True(g.paused);
				Assert.True(Kit.Shows(g, UIElementType.PAUSE_MENU));
				Assert.Equal(board, Kit.Board(g));

				Kit.Tap(p, 0, -75, 1f);        // QUIT
				// pause_state 3 is the quit question and 1 the pause menu; after YES the grid
				// state is saved.
				Assert.Equal(3, g.pause_state);
				Kit.Tap(p, 0, 25, 1f);         // NO
				Assert.Equal(1, g.pause_state);
				Kit.Tap(p, 0, -75, 1f);        // QUIT
				Kit.Tap(p, 0, -75, 1f);        // YES
				Assert.Equal(GameState.GS_MAIN_MENU, g.game_state);
				Assert.True(g.grid_states[0].saved);
			}
		}

		[Fact]
		public void TheAppGoingAwayPausesPlay() {
			var p = Kit.PlayingInfinite();
			// With no tap at all, p.Pause must bring up the pause menu.
			p.Pause();
			p.Wait(1f);
			Assert.True(p.Game.paused);
			Assert.True(Kit.Shows(p.Game, UIElementType.PAUSE_MENU));
		}

		/// <summary>A full column keeps row 0 blocked, so the next move loses.</summary>
		static void Lose(Player.GamePlayer p) {
			RGame g = p.Game;
			g.grid.DestroyAll();
			for (int row = 0; row < GridManager.GRID_HEIGHT; row++)
				g.grid.AddBlock(0, row, 1, row % 3, BlockType.NORMAL, BlockState.SETTLED);
			g.grid.AddBlock(5, 17, 1, 0, BlockType.NORMAL, BlockState.SETTLED);
			// AddBlock puts blocks down directly, so MarkMoveableBlocks sets move_left and
			// move_right before the drag can find the block movable.
			g.grid.MarkMoveableBlocks();
			// The lone block at column 5 of row 17 moves one cell right, a legal move that starts
			// the loss.
			Vector2 a = p.GameToScreen(g.grid.CellToCoord(5, 17)), b = p.GameToScreen(g.grid.CellToCoord(6, 17));
			p.Drag(a.x, a.y, b.x, b.y, 0.2f);
			p.Wait(1f);
			Assert.Equal(LogicState.LEVEL_DYING, g.gp_logic_state);
			// 2.5 s lets the loss play out to the FINAL SCORE, which one tap passes.
			p.Wait(2.5f);
			Kit.Tap(p, 0, 0, 1f);              // past the FINAL SCORE
			Assert.Equal((int)GameSubState.DEAD, g.sub_state);
			Assert.True(Kit.Shows(g, UIElementType.DEATH_MENU));
		}

		[Fact]
		public void DeathMenuRestartsOrQuits() {
			var p = Kit.PlayingInfinite();
			RGame g = p.Game;
			using (var log = new Log()) {
				Lose(p);
				Assert.Equal(1, log.Count("[sound] game_over "));
			}
			Kit.Tap(p, 0, -60, 1f);            // RESTART
			Assert.Equal((int)GameSubState.GAMEPLAY, g.sub_state);
			Assert.Equal(GameState.GS_GAMEPLAY, g.game_state);
			// RESTART begins play again at a score of 0, and a second loss reaches the same menu.
			Assert.Equal(0, g.score);
			Lose(p);
			Kit.Tap(p, 0, 60, 1f);             // QUIT
			Assert.Equal(GameState.GS_MAIN_MENU, g.game_state);
		}

		/// <summary>The drag's release leaves the pause button selected; the next turn shows the MAGNET tip.</summary>
		[Fact]
		public void ATipShownAfterADragLetGoOverThePauseButtonClosesOnTheFirstTap() {
			// Seed 1 fixes the spawns so that this drag's turn brings the MAGNET tip.
			var p = Kit.Start(seed: 1);
			Kit.PlayInfinite(p, -200, -200);
			RGame g = p.Game;
			BlockData k = g.grid.blocks.First(b => b.alive && b.move_left > 0 && b.type != BlockType.LOCKED);
			Vector2 from = p.GameToScreen(g.grid.CellToCoord(k.col, k.row)), to = p.GameToScreen(new Vector2(-294, -450));
			p.Drag(from.x, from.y, to.x, to.y, 0.3f);
			p.Wait(3f);
			Assert.True(g.showing_popup);
			using (var log = new Log()) {
				for (int i = 0; i < 3; i++)
					Kit.Tap(p, 200, -300, 1.5f);
				// Over the three taps only one ui_select_minor is heard, and the game ends neither
				// paused nor showing the tip.
				Assert.Equal(1, log.Count("[sound] ui_select_minor "));
			}
			Assert.False(g.showing_popup);
			Assert.False(g.paused);
		}
	}
}
