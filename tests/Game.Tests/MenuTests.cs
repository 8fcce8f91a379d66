/*
 * Walks the menus with taps and keys at fixed game positions and checks game_state, sub_state,
 * help_page and which screens the PAUSE layer shows. The first test uses Kit.New, so it sees the
 * intro that Kit.Start waits past; the others start at the main menu.
 */
using System.Linq;
using Ralvelia;
using UnityEngine;
using Xunit;

namespace Game.Tests {
	[Collection("Game")]
	public class MenuTests {
		[Fact]
		public void IntroLeadsToTheMainMenuAndEveryItemOpensItsScreen() {
			var p = Kit.New();
			p.Game.tutorial_finished = true;
			p.Wait(1f);
			// The intro is the first live element on the PAUSE layer one second in.
			UIElement intro = p.Game.ui_manager[(int)UILayerTypes.PAUSE].ui_element.First(e => e.alive);
			Assert.Equal("BROUGHT TO YOU BY", intro.display_string);
			Assert.Equal("RALVELIA", intro.display_string2);
			p.Wait(2.5f);
			Assert.True(Kit.Shows(p.Game, UIElementType.MAIN_MENU));

			// Each item's y on the main menu, the state it enters and the screen it shows; every
			// one must lead back to the main menu.
			var items = new (float y, GameState state, UIElementType screen)[] {
				(-200, GameState.GS_MODE_SELECT, UIElementType.MODE_SELECT),
				(-100, GameState.GS_ZEN_SELECT, UIElementType.ZEN_SELECT),
				(225, GameState.GS_ACHIEVEMENTS, UIElementType.ACHIEVEMENTS),
				(325, GameState.GS_OPTIONS, UIElementType.OPTIONS_MENU),
				(425, GameState.GS_MORE_GAMES, UIElementType.MORE_GAMES_MENU),
			};
			foreach (var item in items) {
				Kit.Tap(p, 0, item.y);
				Assert.Equal(item.state, p.Game.game_state);
				Assert.True(Kit.Shows(p.Game, item.screen));
				// ZEN_SELECT is left with Escape, the others with BACK at y 400, whose wait of 0
				// leaves the 1.5 s wait after it for the way back.
				if (item.screen == UIElementType.ZEN_SELECT)
					p.Key(KeyCode.Escape);
				else
					Kit.Tap(p, 0, 400, 0);    // BACK
				p.Wait(1.5f);
				Assert.Equal(GameState.GS_MAIN_MENU, p.Game.game_state);
				Assert.True(Kit.Shows(p.Game, UIElementType.MAIN_MENU));
			}
		}

		[Fact]
		public void OptionsLeadToCreditsAndThreeHelpPages() {
			var p = Kit.Start();
			Kit.Tap(p, 0, 325);          // OPTIONS
			Kit.Tap(p, 200, 275);        // CREDITS
			Assert.True(Kit.Shows(p.Game, UIElementType.CREDITS));
			Kit.Tap(p, 0, 400);          // BACK
			Assert.True(Kit.Shows(p.Game, UIElementType.OPTIONS_MENU));
			Kit.Tap(p, 0, 275);          // HELP
			Assert.Equal(GameState.GS_HELP, p.Game.game_state);
			Kit.Tap(p, 225, 400, 0.2f);  // NEXT
			Kit.Tap(p, 225, 400, 0.2f);
			// Pages count from 0: two NEXTs reach page 2, a third wraps to 0, and PREV from 0
			// wraps back to 2.
			Assert.Equal(2, p.Game.help_page);
			Kit.Tap(p, 225, 400, 0.2f);  // wraps to the first page
			Kit.Tap(p, -225, 400, 0.2f); // PREV wraps to the last
			Assert.Equal(2, p.Game.help_page);
			Kit.Tap(p, 0, 400);          // BACK to the options
			Assert.Equal(GameState.GS_OPTIONS, p.Game.game_state);
		}

		[Fact]
		public void EscapeAsksBeforeQuittingAndExitQuits() {
			var p = Kit.Start();
			p.Key(KeyCode.Escape);
			p.Wait(0.5f);
			// Escape on the main menu opens the quit prompt, sub_state 4; CANCEL returns to 1, and
			// only EXIT sets quitRequested.
			Assert.Equal(4, p.Game.sub_state);
			Kit.Tap(p, 0, 150, 0.5f);    // CANCEL
			Assert.Equal(1, p.Game.sub_state);
			Assert.False(Application.quitRequested);
			p.Key(KeyCode.Escape);
			p.Wait(0.5f);
			Kit.Tap(p, 0, 0, 0.5f);      // EXIT
			Assert.True(Application.quitRequested);
		}

		[Fact]
		public void LockedItemsTakeNoTap() {
			var p = Kit.Start(tutorial_done: false);
			Kit.Tap(p, 0, 75);           // ACHIEVEMENTS, locked before the tutorial
			Assert.Equal(GameState.GS_MAIN_MENU, p.Game.game_state);
			p.Game.tutorial_finished = true;
			Kit.Tap(p, 0, -200);         // INFINITE
			// The same point on the mode screen is a world not yet open on fresh data, so the tap
			// leaves the game there at sub_state 1.
			Kit.Tap(p, 0, -200);         // world 2, locked on a new data folder
			Assert.Equal(GameState.GS_MODE_SELECT, p.Game.game_state);
			Assert.Equal(1, p.Game.sub_state);
		}
	}
}
