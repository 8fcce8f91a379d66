/*
 * Runs the pause menu and the death menu as small state machines on pause_state. State 0 builds
 * the menu element on the PAUSE layer and clears menu_selection, and state 1 acts on a completed
 * press by the menu_selection id under the pointer. Opening help from the pause menu parks the
 * gameplay sub_state and state_timer in the pause_old fields. Quitting saves the game, except in
 * the tutorial, before the board is cleared.
 */
using UnityEngine;

namespace Ralvelia {
	/// <summary>
	/// The pause menu, the death menu and help opened from a paused game.
	/// </summary>
	public partial class RGame {
		public bool paused;
		public int pause_state;
		public float pause_timer;
		/// <summary>
		/// Raised to 1 while the menu runs; Update lowers it once paused is false.
		/// </summary>
		public float pause_fade;
		public bool pause_help;
		/// <summary>
		/// Gameplay's sub_state and state_timer, held while help uses those fields.
		/// </summary>
		public int pause_old_state;
		public float pause_old_timer;

		/// <summary>
		/// pause_state 0 opens the menu, 1 takes a choice, 3 answers "QUIT PLAYING?".
		/// </summary>
		public void PauseMenu() {
			pause_timer += UI_FRAMETIME_ACTUAL;
			pause_fade = 1f;

			switch (pause_state) {
				case 0:
					ui_manager[(int)UILayerTypes.PAUSE].DestroyAll();
					ui_manager[(int)UILayerTypes.PAUSE].CreateUIElement(SCREEN_CENTER, 4000, UIElementType.PAUSE_MENU);
					audio.PauseMusic();
					pause_state = 1;
					pause_timer = 0;
					// Cleared so that a pick left over from gameplay cannot act on the first
					// release.
					menu_selection = -1;
					break;

				case 1:
					if (InputPressComplete()) {
						// Ids of items in the PAUSE_MENU element; any other id does nothing.
						switch (menu_selection) {
							case 2: // resume
								Resume();
								break;
							case 4: // quit?
								pause_state = 3;
								menu_selection = -1;
								audio.PlayCue((int)SoundEffect.ui_select);
								break;
							case 5: // help
								pause_help = true;
								pause_old_state = sub_state;
								pause_old_timer = state_timer;
								sub_state = 0;
								state_timer = 0;
								next_game_state = GameState.GS_HELP;
								ui_manager[(int)UILayerTypes.PAUSE].DestroyAll();
								audio.PlayCue((int)SoundEffect.ui_select);
								break;
							case 7: // music 01
							case 8: // music 02
							case 9: // music 03
								// Example: id 8 picks track 1.
								music_track = menu_selection - 7;
								PlayGameplayMusic();
								audio.PlayCue((int)SoundEffect.ui_select_minor);
								break;
							case 10: // darkness 00
							case 11: // darkness 01
							case 12: // darkness 02
								dark_type = menu_selection - 10;
								// Forces Update to call MakeColors on its next frame.
								old_color_profile = -1;
								audio.PlayCue((int)SoundEffect.ui_select_minor);
								break;
						}
					}
					else if (Input.GetKeyDown(KeyCode.Escape)) {
						Resume();
					}
					break;

				case 3:
					if (InputPressComplete()) {
						switch (menu_selection) {
							case 2: // yes
								// SaveGridState reads the live blocks, so it has to come before
								// LeaveGame clears the grid.
								if (!mode_tutorial)
									SaveGridState();
								paused = false;
								combo_bomb_active = false;
								LeaveGame();
								break;
							case 3: // no
								pause_state = 1;
								menu_selection = -1;
								audio.PlayCue((int)SoundEffect.ui_select);
								break;
						}
					}
					else if (Input.GetKeyDown(KeyCode.Escape)) {
						// Escape backs out of the question to the menu.
						pause_state = 1;
						audio.PlayCue((int)SoundEffect.ui_select);
					}
					break;
			}
		}

		void LeaveGame() {
			DestroyAllUI();
			grid.DestroyAll();
			sub_state = 0;
			state_timer = 0;
			next_game_state = GameState.GS_MAIN_MENU;
			audio.PlayCue((int)SoundEffect.ui_select);
		}

		void Resume() {
			ui_manager[(int)UILayerTypes.PAUSE].DestroyAll();
			paused = false;
			menu_selection = -1;
			audio.UnPauseMusic();
			audio.PlayCue((int)SoundEffect.ui_select);
		}

		/// <summary>
		/// After a loss: RESTART plays the same mode again, QUIT goes to the main menu.
		/// </summary>
		public void DeathMenu() {
			// Unlike the pause menu, this one has no Escape key handling.
			pause_timer += UI_FRAMETIME_ACTUAL;

			switch (pause_state) {
				case 0:
					ui_manager[(int)UILayerTypes.PAUSE].CreateUIElement(SCREEN_CENTER, 4000, UIElementType.DEATH_MENU);
					audio.PlayCue((int)SoundEffect.game_over);
					pause_state = 1;
					pause_timer = 0;
					menu_selection = -1;
					break;

				case 1:
					if (InputPressComplete()) {
						switch (menu_selection) {
							case 2: // restart
								DestroyAllUI();
								grid.DestroyAll();
								// Restart keeps world_num and starts again from wave 1 through
								// SPAWN_LEVEL.
								is_continue = false;
								wave_num = 1;
								sub_state = (int)GameSubState.SPAWN_LEVEL;
								state_timer = 0;
								audio.PlayCue((int)SoundEffect.ui_select);
								break;
							case 4: // quit
								LeaveGame();
								break;
						}
					}
					break;
			}
		}
	}
}
