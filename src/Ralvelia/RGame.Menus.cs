using UnityEngine;

namespace Ralvelia {
	public partial class RGame {
		// sequence update functions
		//--------------------------
		public void MainMenuUpdate() {
			// these must poll the mouse for button press states even if
			// no buttons are currently focused
			if(sub_state == 1 ||
			   sub_state == 3 ||
			   sub_state == 4) {
			   // Only the sub_states that show clickable UI poll the mouse; the timed transition
			   // states ignore input.
			   MouseSelectUpdate();
			}
			
			// do nonchanging vars first
			Vector2	pos = SCREEN_CENTER;
			
			state_timer += FRAMETIME_ACTUAL;
			
			// choose branch based on substate
			switch(sub_state) {
			
			// enter from intro - clean up old data
			case 0:
				// Each screen waits half a second before building its UI, and the timer is then
				// reset so later waits count from the moment the UI appears.
				if(state_timer > 0.5f) {
					// reset pause data
	        		paused = false;

					ui_manager[(int)UILayerTypes.PAUSE].CreateUIElement(pos, 4000, UIElementType.MAIN_MENU);
					
					// The rate prompt replaces the normal menu only while it has not been answered
					// and rate_the_game_lines is still below the total lines cleared; after a first
					// decline has set it to 450, it comes back only while that value is above 450.
					if(!rate_the_game_done &&
					   rate_the_game_lines < achievements.achieve_value[(int)AchieveType.ANY_LINES_1000_TOTAL]) {
						sub_state = 3;
					} else {
						sub_state = 1;
						
						// see if we will show new game on more games
						MoreGames.MaybeShowNews(2);
					}
		        	
		        	state_timer = 0.0f;
		        	// Selection is cleared so a choice left over from the previous screen cannot
		        	// trigger a button here.
		        	menu_selection = -1;
				}				
				
				// start music if not started
		       	PlayMusicTrack(0);
		       	
				break;
				
			// wait for a selection or mouseclick
			case 1:
				if(InputPressComplete()) {
					switch(menu_selection) {
					case 0:	// play
						mode_zen = false;
						mode_survival = false;
						
						state_timer = 0.0f;
						ui_manager[(int)UILayerTypes.PAUSE].DestroyAll();
						
						// Until the tutorial is finished, continue skips mode selection and sends
						// the player into the tutorial at level 0.
						if(tutorial_finished) {
							// goto mode select instead of directly to game
							sub_state = 0;
							next_game_state = GameState.GS_MODE_SELECT;
							// The colour profile is marked stale on every route into a play mode,
							// so colours are applied again for the new mode.
							old_color_profile = -1;
							
							// not in tutorial
							mode_tutorial = false;
						} else {
							// enter sub_stateFIRST_TIME
							sub_state = 5;
							
							mode_tutorial = true;
							
							is_continue = false;
							
							tutorial_level = 0;
						}
		        		audio.PlayCue((int)SoundEffect.ui_select);
						break;
					case 1:	// survival mode
						mode_zen = false;
						mode_survival = true;
						mode_tutorial = false;
						
						sub_state = 0;
						state_timer = 0.0f;
						ui_manager[(int)UILayerTypes.PAUSE].DestroyAll();
						
						next_game_state = GameState.GS_MODE_SELECT;
						old_color_profile = -1;
						
		        		audio.PlayCue((int)SoundEffect.ui_select);						
						break;
					case 2:	// zen mode
						mode_zen = true;
						mode_survival = false;

						mode_tutorial = false;
						
						sub_state = 0;
						state_timer = 0.0f;
						ui_manager[(int)UILayerTypes.PAUSE].DestroyAll();
						
						next_game_state = GameState.GS_ZEN_SELECT;
						old_color_profile = -1;
						
		        		audio.PlayCue((int)SoundEffect.ui_select);						
						break;
					case 3:	// achievements
						sub_state = 0;
						state_timer = 0.0f;
						ui_manager[(int)UILayerTypes.PAUSE].DestroyAll();
						next_game_state = GameState.GS_ACHIEVEMENTS;
						
		        		audio.PlayCue((int)SoundEffect.ui_select);						
						break;
					case 4:	// options
						sub_state = 0;
						state_timer = 0.0f;
						ui_manager[(int)UILayerTypes.PAUSE].DestroyAll();
						next_game_state = GameState.GS_OPTIONS;
						
		        		audio.PlayCue((int)SoundEffect.ui_select);						
						break;
					case 5:	// More Games
						sub_state = 0;
						state_timer = 0.0f;
						ui_manager[(int)UILayerTypes.PAUSE].DestroyAll();
						next_game_state = GameState.GS_MORE_GAMES;
						
		        		audio.PlayCue((int)SoundEffect.ui_select);						
						break;
					}
				} else if(Input.GetKeyDown(KeyCode.Escape)) {
					// Escape from the main menu opens the quit confirmation instead of quitting at
					// once.
					sub_state = 4;
					state_timer = 0.0f;

	        		audio.PlayCue((int)SoundEffect.ui_select);				
				}
				break;
				
			// quit
			case 2:
				// wait a bit before quit
				if(state_timer > 1.0f) {
					// Quitting is delayed by one second after entering this sub_state.
					Application.Quit();
				}
				break;
				
			// rate the game page
			case 3:
				if(InputPressComplete()) {
					switch(menu_selection) {
					case 0:	// rate the game
						// rate_the_game_done is set and saved before the menu resumes, so the
						// prompt never shows again once the player chooses to rate.
						rate_the_game_done = true;
						
						// go rate game
						MoreGames.OpenThisGame();

						SaveStats();							
						
						menu_selection = -1;
						sub_state = 1;
						state_timer = 0;

		        		audio.PlayCue((int)SoundEffect.ui_select);						
						break;
					case 1:	// not now
						// The first "not now" only moves rate_the_game_lines to 450; a second "not
						// now" while it is still 450 sets rate_the_game_done, so the prompt is
						// declined at most twice before it stops for good.
						if(rate_the_game_lines == 450) {
							rate_the_game_done = true;
						} else {
							rate_the_game_lines = 450;
						}
						
						SaveStats();							
						
						menu_selection = -1;
						sub_state = 1;
						state_timer = 0;

		        		audio.PlayCue((int)SoundEffect.ui_select);						
						break;
					}
				} else if(Input.GetKeyDown(KeyCode.Escape)) {
					// Escape on the rate prompt counts exactly like "not now", including the
					// two-step move from 450 to done.
					if(rate_the_game_lines == 450) {
						rate_the_game_done = true;
					} else {
						rate_the_game_lines = 450;
					}
					
					SaveStats();							
					
					menu_selection = -1;
					sub_state = 1;
					state_timer = 0;

	        		audio.PlayCue((int)SoundEffect.ui_select);
				}
				break;

			// confirm quit
			case 4:
				if(InputPressComplete()) {
					switch(menu_selection) {
					case 0:	// quit
						// Stats are saved before quitting so nothing from this session is lost.
						SaveStats();							
						Application.Quit();

		        		audio.PlayCue((int)SoundEffect.ui_select_minor);						
						break;
					case 1:	// otherwise
						menu_selection = -1;
						sub_state = 1;
						state_timer = 0;

		        		audio.PlayCue((int)SoundEffect.ui_select);						
						break;
					}
				} else if(Input.GetKeyDown(KeyCode.Escape)) {
					// Escape on the quit confirmation quits, the same as choosing quit.
					SaveStats();							
					Application.Quit();

	        		audio.PlayCue((int)SoundEffect.ui_select_minor);						
				}
				break;

			// notify if first time game
			case 5:
				if(state_timer > 0.5f) {
					// goto gameplay
					next_game_state = GameState.GS_GAMEPLAY;
					sub_state = 0;
					state_timer = 0.0f;
				}
				break;
			}
			
			MenuUpdate();	
		}
		
		public void ZenSelectUpdate() {
			// these must poll the mouse for button press states even if
			// no buttons are currently focused
			if(sub_state == 1 ||
			   sub_state == 4) {
			   MouseSelectUpdate();
			}
			
			// do nonchanging vars first
			Vector2	pos = SCREEN_CENTER;

			state_timer += FRAMETIME_ACTUAL;
			
			// choose branch based on substate
			switch(sub_state) {
			
			// enter from intro - clean up old data
			case 0:
				if(state_timer > 0.5f) {
					ui_manager[(int)UILayerTypes.PAUSE].CreateUIElement(pos, 4000, UIElementType.ZEN_SELECT);

					sub_state = 1;
					state_timer = 0.0f;

		        	menu_selection = -1;
				}				
				break;				

			// select zen or load
			case 1:
				if(InputPressComplete()) {
					switch(menu_selection) {
					case 0:	// continue
						world_num = 1;
						wave_num = 1;
						is_continue = true;
						state_timer = 0;
						sub_state = 2;
						ui_manager[(int)UILayerTypes.PAUSE].DestroyAll();

		        		audio.PlayCue((int)SoundEffect.ui_select);						
						break;
					case 1:	// new game
						world_num = 1;
						wave_num = 1;
						is_continue = false;
						
						// confirm overwrite if a game is being overwritten
						if(grid_states[2].saved) {
							sub_state = 3;
						} else {
							sub_state = 2;
						}
						
						state_timer = 0;					
						ui_manager[(int)UILayerTypes.PAUSE].DestroyAll();
						
		        		audio.PlayCue((int)SoundEffect.ui_select);						
						break;
					case 7:	// music 01
				    case 8:	// music 02
				    case 9: // music 03
		        		// Buttons 7 to 9 select music tracks 0 to 2.
		        		music_track = menu_selection - 7;
						
		        		PlayGameplayMusic();
						
		        		audio.PlayCue((int)SoundEffect.ui_select_minor);						
				    	break;
					case 10:// darkness 00
				    case 11:// darkness 01
				    case 12:// darkness 02
		        		// Buttons 10 to 12 select dark types 0 to 2.
		        		dark_type = menu_selection - 10;
						
						old_color_profile = -1;	// forces force change						
						audio.PlayCue((int)SoundEffect.ui_select_minor);						
				    	break;
					case 13:// back
						sub_state = 0;
						state_timer = 0.0f;
						ui_manager[(int)UILayerTypes.PAUSE].DestroyAll();
						next_game_state = GameState.GS_MAIN_MENU;
		        		audio.PlayCue((int)SoundEffect.ui_select);						
						break;
					}
				} else if(Input.GetKeyDown(KeyCode.Escape)) {
					sub_state = 0;
					state_timer = 0;
					ui_manager[(int)UILayerTypes.PAUSE].DestroyAll();
					next_game_state = GameState.GS_MAIN_MENU;
					
	        		audio.PlayCue((int)SoundEffect.ui_select);						
				}
				break;
				
			// start new zen game
			case 2:
				if(state_timer > 0.5f) {
					// goto gameplay
					next_game_state = GameState.GS_GAMEPLAY;
					sub_state = 0;
					state_timer = 0.0f;
				}
				break;
				
			// overwrite
			case 3:
				if(state_timer > 0.5f) {
					sub_state = 4;
					
					state_timer = 0;
					menu_selection = -1;
					
					ui_manager[(int)UILayerTypes.PAUSE].CreateUIElement(pos, 4000,  UIElementType.CONFIRM,  "CONFIRM", "OVERWRITE PREVIOUS PROGRESS?");
				}
				break;
				
			// result from overwrite / confirm dialog
			case 4:
				if(InputPressComplete()) {
					switch(menu_selection) {
					case 0:	// yes
						is_continue = false;
						state_timer = 0;
						sub_state = 2;						
						ui_manager[(int)UILayerTypes.PAUSE].DestroyAll();

		        		audio.PlayCue((int)SoundEffect.ui_select);						
						break;
					case 1:	// no - back to selection
						sub_state = 0;
						state_timer = 0;
						ui_manager[(int)UILayerTypes.PAUSE].DestroyAll();

		        		audio.PlayCue((int)SoundEffect.ui_select);						
						break;
					}
				}
				break;
			}
			
			MenuUpdate();
		}
		
	    /// <summary>
	    /// Maps the extra level buttons 23 to 29 onto world numbers; for example 26 gives world 15.
	    /// Every other value, including button 22, falls to world 6.
	    /// </summary>
	    public int ConvertMoreLevels(int sel) {
	    	switch(sel) {
	    	case 23:
	    		return 8;
	    	case 24:
	    		return 10;
	    	case 25:
	    		return 12;
	    	case 26:
	    		return 15;
	    	case 27:
	    		return 19;
	    	case 28:
	    		return 24;
	    	case 29:
	    		return 30;
	    	default:
	    		return 6;
	    	}
	    }
		
		public void ModeSelectUpdate() {
			// these must poll the mouse for button press states even if
			// no buttons are currently focused
			if(sub_state == 1 ||
			   sub_state == 4) {
			    MouseSelectUpdate();
			}
			
			// do nonchanging vars first
			Vector2	pos = SCREEN_CENTER;

			state_timer += FRAMETIME_ACTUAL;
			
			GridSaveState gs;
			
			// choose branch based on substate
			switch(sub_state) {
			
			// enter from intro - clean up old data
			case 0:
				if(state_timer > 0.5f) {
					ui_manager[(int)UILayerTypes.PAUSE].CreateUIElement(pos, 4000, UIElementType.MODE_SELECT);

					sub_state = 1;
					state_timer = 0.0f;

		        	menu_selection = -1;
				}
				
				// init more levels
				show_more_levels = false;
		        PlayMusicTrack(0);
				break;				

			// select mode or load
			case 1:
				if(InputPressComplete()) {
					switch(menu_selection) {
					case 0:	// continue
						world_num = 1;
						wave_num = 1;

						is_continue = true;

						state_timer = 0;
						sub_state = 2;
						ui_manager[(int)UILayerTypes.PAUSE].DestroyAll();

		        		audio.PlayCue((int)SoundEffect.ui_select);						
						break;
					case 6: // show more levels
						show_more_levels = true;
						
		        		audio.PlayCue((int)SoundEffect.ui_select_minor);						
						break;
					case 1:	// world 1
					case 2: // 2
					case 3: // 3
					case 4: // 4
					case 5: // 5
						world_num = menu_selection;
						wave_num = 1;
						state_timer = 0;

						is_continue = false;
						
						if(mode_survival) {
							// Survival progress lives in grid_states[1] and the other mode in
							// grid_states[0]; zen selection checks grid_states[2] instead.
							gs = grid_states[1];
						} else {
							gs = grid_states[0];
						}
						
						// confirm overwrite if a game is being overwritten
						if(gs.saved) {
							sub_state = 3;
						} else {
							sub_state = 2;
						}
						
						ui_manager[(int)UILayerTypes.PAUSE].DestroyAll();
						
		        		audio.PlayCue((int)SoundEffect.ui_select);						
						break;
					case 21: // less levels
						show_more_levels = false;
		        		audio.PlayCue((int)SoundEffect.ui_select_minor);						
						break;
					case 22:// world 6
					case 23:// 8
					case 24:// 10
					case 25:// 12
					case 26:// 15
					case 27:// 19
					case 28:// 24
					case 29:// 30
						world_num = ConvertMoreLevels(menu_selection);
						wave_num = 1;
						state_timer = 0;

						is_continue = false;
						
						if(mode_survival) {
							gs = grid_states[1];
						} else {
							gs = grid_states[0];
						}
						
						// confirm overwrite if a game is being overwritten
						if(gs.saved) {
							sub_state = 3;
						} else {
							sub_state = 2;
						}
						
						ui_manager[(int)UILayerTypes.PAUSE].DestroyAll();
						
		        		audio.PlayCue((int)SoundEffect.ui_select);						
						break;
					case 7:	// music 01
				    case 8:	// music 02
				    case 9: // music 03
		        		music_track = menu_selection - 7;
						
		        		PlayGameplayMusic();
						
		        		audio.PlayCue((int)SoundEffect.ui_select_minor);						
				    	break;
					case 10:// darkness 00
				    case 11:// darkness 01
				    case 12:// darkness 02
		        		dark_type = menu_selection - 10;
						
						old_color_profile = -1;	// forces force change						
						audio.PlayCue((int)SoundEffect.ui_select_minor);						
				    	break;
					case 13:// back
						sub_state = 0;
						state_timer = 0.0f;
						ui_manager[(int)UILayerTypes.PAUSE].DestroyAll();
						next_game_state = GameState.GS_MAIN_MENU;
		        		audio.PlayCue((int)SoundEffect.ui_select);						
						break;
					case 20:// leaderboards
						state_timer = 0.0f;
						sub_state = 0;
						ui_manager[(int)UILayerTypes.PAUSE].DestroyAll();
						next_game_state = GameState.GS_LEADERBOARDS;
		        		audio.PlayCue((int)SoundEffect.ui_select);						
						break;
					}
				} else if(Input.GetKeyDown(KeyCode.Escape)) {
					sub_state = 0;
					state_timer = 0;
					ui_manager[(int)UILayerTypes.PAUSE].DestroyAll();
					next_game_state = GameState.GS_MAIN_MENU;
					
	        		audio.PlayCue((int)SoundEffect.ui_select);						
				}
				break;
				
			// start new game
			case 2:
				if(state_timer > 0.5f) {
					// goto gameplay
					next_game_state = GameState.GS_GAMEPLAY;
					sub_state = 0;
					state_timer = 0.0f;
				}
				break;
				
			// overwrite
			case 3:
				if(state_timer > 0.5f) {
					sub_state = 4;
					
					state_timer = 0;
					menu_selection = -1;
					
					ui_manager[(int)UILayerTypes.PAUSE].CreateUIElement(pos, 4000,  UIElementType.CONFIRM,  "CONFIRM", "OVERWRITE PREVIOUS PROGRESS?");
				}
				break;
				
			// result from overwrite / confirm dialog
			case 4:
				if(InputPressComplete()) {
					switch(menu_selection) {
					case 0:	// yes
						if(mode_survival) {
							gs = grid_states[1];
						} else {
							gs = grid_states[0];
						}						

						// add any existing grid state to scoreboard if it has one
						AddScoreToScoreboard(gs.score, gs.world_num);
						
						state_timer = 0;
						sub_state = 2;						
						ui_manager[(int)UILayerTypes.PAUSE].DestroyAll();

		        		audio.PlayCue((int)SoundEffect.ui_select);						
						break;
					case 1:	// no - back to selection
						sub_state = 0;
						state_timer = 0;
						ui_manager[(int)UILayerTypes.PAUSE].DestroyAll();

		        		audio.PlayCue((int)SoundEffect.ui_select);						
						break;
					}
				} else if(Input.GetKeyDown(KeyCode.Escape)) {
					sub_state = 0;
					state_timer = 0;
					ui_manager[(int)UILayerTypes.PAUSE].DestroyAll();

	        		audio.PlayCue((int)SoundEffect.ui_select);						
				}
				break;
			}
			
			MenuUpdate();
		}
		
		public void LeaderboardsUpdate() {
			// these must poll the mouse for button press states even if
			// no buttons are currently focused
			if(sub_state == 1) {
			   MouseSelectUpdate();
			}
			
			// do nonchanging vars first
			Vector2	pos = SCREEN_CENTER;

			state_timer += FRAMETIME_ACTUAL;
			
			// choose branch based on substate
			switch(sub_state) {
			
			// enter from intro - clean up old data
			case 0:
				if(state_timer > 0.5f) {
					// The leaderboard title and the data slot follow the mode: slot 1 and
					// "SURVIVAL" for survival mode, slot 0 and "INFINITE" otherwise.
					ui_manager[(int)UILayerTypes.PAUSE].CreateUIElement(pos, 4000, UIElementType.LEADERBOARD_MENU, (mode_survival?"SURVIVAL":"INFINITE"));

					sub_state = 1;
					state_timer = 0.0f;

		        	menu_selection = -1;
		        	
		        	LoadSBData(sb_page, (mode_survival?1:0));
				}				
		        PlayMusicTrack(0);
				break;				

			// select mode or load
			case 1:
				if(InputPressComplete()) {
					switch(menu_selection) {
					case 0: // exit
						next_game_state = GameState.GS_MODE_SELECT;
						sub_state = 0;
						state_timer = 0.0f;
						ui_manager[(int)UILayerTypes.PAUSE].DestroyAll();

		        		audio.PlayCue((int)SoundEffect.ui_select);						
						break;
					case 1:	// no action / title
		        		audio.PlayCue((int)SoundEffect.ui_select);						
						break;
					}
				} else if(Input.GetKeyDown(KeyCode.Escape)) {
					sub_state = 0;
					state_timer = 0;
					ui_manager[(int)UILayerTypes.PAUSE].DestroyAll();
					next_game_state = GameState.GS_MODE_SELECT;
					
	        		audio.PlayCue((int)SoundEffect.ui_select);						
				}
				break;
			}
			
			MenuUpdate();
		}
		
		public void OptionsUpdate() {
			// these must poll the mouse for button press states even if
			// no buttons are currently focused
			if(sub_state == 1 ||
			   sub_state == 4) {
			    MouseSelectUpdate();
			}
			
			// do nonchanging vars first
			Vector2	pos = SCREEN_CENTER;

			state_timer += FRAMETIME_ACTUAL;
			
			int i;
			
			// choose branch based on substate
			switch(sub_state) {
			
			// enter from intro - clean up old data
			case 0:
				if(state_timer > 0.5f) {
					ui_manager[(int)UILayerTypes.PAUSE].CreateUIElement(pos, 4000, UIElementType.OPTIONS_MENU);

					sub_state = 1;
					state_timer = 0.0f;

		        	menu_selection = -1;
				}				
				
				// play cue doesn't have to be played again.  already being played.
		        PlayMusicTrack(0);
				break;				

			// select the option control
			case 1:
				if(InputPressComplete()) {
					switch(menu_selection) {
					case 0:	// sound fx
						// Volume steps cycle 0 to 4; a press at 4 wraps back to 0.
						option_volume_sfx = (option_volume_sfx + 1) % 5;
						
						ResetSound();
						
		        		audio.PlayCue((int)SoundEffect.ui_select_minor);						
						break;
					case 1:	// music
						option_volume_music = (option_volume_music + 1) % 5;
						
						ResetSound();
						
						audio.PlayCurrentTrack();			// restart music at new volume
						
		        		audio.PlayCue((int)SoundEffect.ui_select_minor);						
						break;
					case 7:	// glow
						// Glow uses the same five-step cycle as the volumes.
						option_zoom_glow = (option_zoom_glow + 1) % 5;
						
		        		audio.PlayCue((int)SoundEffect.ui_select_minor);						
						break;
					case 2:	// high resolution
						option_force_hi_res = !option_force_hi_res;
						if(option_force_hi_res) {
							// The flag is passed inverted: forcing high resolution calls
							// UpdateBaseLayer with false.
							game_manager.UpdateBaseLayer(false);
						} else {
							game_manager.UpdateBaseLayer(true);
						}
						
		        		audio.PlayCue((int)SoundEffect.ui_select_minor);						
						break;
					case 3:	// color blind
						color_blind = !color_blind;
						// Colour-blind mode changes the palette, so the stale marker makes it
						// apply again.
						old_color_profile = -1;	// forces force change
						
		        		audio.PlayCue((int)SoundEffect.ui_select_minor);						
						break;
					case 4:	// reset tutorial
						// Sub_state 5 waits half a second and then enters gameplay with the
						// tutorial flags set above.
						sub_state = 5;
						state_timer = 0.0f;
						ui_manager[(int)UILayerTypes.PAUSE].DestroyAll();
						
						mode_survival = false;
						mode_zen = false;
						mode_tutorial = true;
						
						is_continue = false;
						
						tutorial_level = 0;
						
						// All 12 tutorial popup flags are cleared so every hint shows again in the
						// replayed tutorial.
						for(i = 0;i < 12;i++) {
							tutorial_popup[i] = false;
						}
						
		        		audio.PlayCue((int)SoundEffect.ui_select);						
						break;
					case 5:	// credits
						sub_state = 3;
						state_timer = 0.0f;
						ui_manager[(int)UILayerTypes.PAUSE].DestroyAll();
						
		        		audio.PlayCue((int)SoundEffect.ui_select);						
						break;
					case 6:	// how to play
						sub_state = 0;
						state_timer = 0.0f;
						next_game_state = GameState.GS_HELP;
						// Cleared so that leaving help returns to options rather than to a paused
						// game.
						pause_help = false;
						
						ui_manager[(int)UILayerTypes.PAUSE].DestroyAll();
						
		        		audio.PlayCue((int)SoundEffect.ui_select);						
						break;
					case 10:// back
						sub_state = 0;
						state_timer = 0.0f;
						ui_manager[(int)UILayerTypes.PAUSE].DestroyAll();
						next_game_state = GameState.GS_MAIN_MENU;

						// Options are saved only when leaving the screen, not on each change.
						SaveStats();
						
		        		audio.PlayCue((int)SoundEffect.ui_select);						
						break;
					}
				} else if(Input.GetKeyDown(KeyCode.Escape)) {
					sub_state = 0;
					state_timer = 0;
					ui_manager[(int)UILayerTypes.PAUSE].DestroyAll();
					next_game_state = GameState.GS_MAIN_MENU;

					SaveStats();
						
	        		audio.PlayCue((int)SoundEffect.ui_select);						
				}
				break;
			
			// how to play
			case 2:
				if(state_timer > 0.5f) {
					ui_manager[(int)UILayerTypes.PAUSE].CreateUIElement(pos, 4000, UIElementType.HOW_TO_PLAY);

					sub_state = 4;
					state_timer = 0.0f;

		        	menu_selection = -1;
				}				
				
				break;
				
			// credits sequence
			case 3:
				if(state_timer > 0.5f) {
					ui_manager[(int)UILayerTypes.PAUSE].CreateUIElement(pos, 4000, UIElementType.CREDITS);

					sub_state = 4;
					state_timer = 0.0f;

		        	menu_selection = -1;
				}				
				
				break;
				
			// result from cancel acknowledge dialog
			case 4:
				if(InputPressComplete()) {
					switch(menu_selection) {
					case 0:	// back to selection
						sub_state = 0;
						state_timer = 0;
						ui_manager[(int)UILayerTypes.PAUSE].DestroyAll();

		        		audio.PlayCue((int)SoundEffect.ui_select);						
						break;
					}
				} else if(Input.GetKeyDown(KeyCode.Escape)) {
					sub_state = 0;
					state_timer = 0;
					ui_manager[(int)UILayerTypes.PAUSE].DestroyAll();

	        		audio.PlayCue((int)SoundEffect.ui_select);						
				}
				break;
				
			// tutorial reset
			case 5:
				if(state_timer > 0.5f) {
					// goto gameplay
					next_game_state = GameState.GS_GAMEPLAY;
					sub_state = 0;
					state_timer = 0.0f;
				}
				break;
			}
			
			MenuUpdate();
		}
		
		public void MoreGamesUpdate() {
			// these must poll the mouse for button press states even if
			// no buttons are currently focused
			if(sub_state == 1 ||
			   sub_state == 4) {
			   MouseSelectUpdate();
			}
			
			// do nonchanging vars first
			Vector2	pos = SCREEN_CENTER;

			state_timer += FRAMETIME_ACTUAL;
			
			// choose branch based on substate
			switch(sub_state) {
			
			// enter from intro - clean up old data
			case 0:
				if(state_timer > 0.5f) {
					ui_manager[(int)UILayerTypes.PAUSE].CreateUIElement(pos, 4000, UIElementType.MORE_GAMES_MENU);

					sub_state = 1;
					state_timer = 0.0f;

		        	menu_selection = -1;
				}				
				
				// play cue doesn't have to be played again.  already being played.
		        PlayMusicTrack(0);
				break;				

			// select the option control
			case 1:
				if(InputPressComplete()) {
					switch(menu_selection) {
					case 0:	// url 0
					case 1:	// url 1
					case 2: // url 2
					case 3: // url 3
						MoreGames.OpenGameLink(menu_selection);
	
		        		audio.PlayCue((int)SoundEffect.ui_select);						
						break;
					case 10:// back
						// The more-games screen is marked as seen whenever it is left, by Back or
						// by Escape.
						MoreGames.SetMoreGamesUsed();
							
						sub_state = 0;
						state_timer = 0.0f;
						ui_manager[(int)UILayerTypes.PAUSE].DestroyAll();
						next_game_state = GameState.GS_MAIN_MENU;
						
		        		audio.PlayCue((int)SoundEffect.ui_select);						
						break;
					}
				} else if(Input.GetKeyDown(KeyCode.Escape)) {
					MoreGames.SetMoreGamesUsed();
						
					sub_state = 0;
					state_timer = 0;
					ui_manager[(int)UILayerTypes.PAUSE].DestroyAll();
					next_game_state = GameState.GS_MAIN_MENU;
					
	        		audio.PlayCue((int)SoundEffect.ui_select);						
				}
				break;
			}
			
			MenuUpdate();
		}
		
		public void AchievementsUpdate() {
			// these must poll the mouse for button press states even if
			// no buttons are currently focused
			if(sub_state == 1) {
			   MouseSelectUpdate();
			}
			
			Vector2	pos = Vector2.zero;

			state_timer += FRAMETIME_ACTUAL;
			
			// choose branch based on substate
			switch(sub_state) {
			
			// enter from intro - clean up old data
			case 0:
				// state_timer is not reset when the UI appears; sub_state 1 never reads it.
				if(state_timer > 0.5f) {
					pos = SCREEN_CENTER;
					ui_manager[(int)UILayerTypes.PAUSE].CreateUIElement(pos, 4000, UIElementType.ACHIEVEMENTS);

					sub_state = 1;
					menu_selection = -1;

					PlayMusicTrack(0);
				}				
				break;				

			// wait for back
			case 1:
				if(InputPressComplete()) {
					switch(menu_selection) {
					case 0:	// back
						sub_state = 0;
						state_timer = 0.0f;
						ui_manager[(int)UILayerTypes.PAUSE].DestroyAll();
						next_game_state = GameState.GS_MAIN_MENU;
						
		        		audio.PlayCue((int)SoundEffect.ui_select);						
						break;
					case 1:	// no action
						break;
					}
				} else if(Input.GetKeyDown(KeyCode.Escape)) {
					sub_state = 0;
					state_timer = 0;
					ui_manager[(int)UILayerTypes.PAUSE].DestroyAll();
					next_game_state = GameState.GS_MAIN_MENU;
						
	        		audio.PlayCue((int)SoundEffect.ui_select);						
				}
				break;
			}
			
			MenuUpdate();
		}	
		
		public void HelpUpdate() {
			// these must poll the mouse for button press states even if
			// no buttons are currently focused
			if(sub_state == 1) {
			   MouseSelectUpdate();
			}
			
			Vector2	pos = Vector2.zero;

			state_timer += FRAMETIME_ACTUAL;
			
			// choose branch based on substate
			switch(sub_state) {
			
			// enter from intro - clean up old data
			case 0:
				if(state_timer > 0.5f) {
					pos = SCREEN_CENTER;
					ui_manager[(int)UILayerTypes.PAUSE].CreateUIElement(pos, 4000, UIElementType.HELP_SCREEN);

					sub_state = 1;
					menu_selection = -1;

					help_page = 0;
				}				
				break;				

			// take page left / right selection
			case 1:
				if(InputPressComplete()) {
					switch(menu_selection) {
					case 0:	// back
						ui_manager[(int)UILayerTypes.PAUSE].DestroyAll();
						// pause_help decides where Back leads; when help was opened from a pause,
						// the saved sub_state and timer are restored so gameplay picks up where it
						// was paused.
						if(!pause_help) {
							next_game_state = GameState.GS_OPTIONS;
							sub_state = 0;
							state_timer = 0.0f;
						} else {
							next_game_state = GameState.GS_GAMEPLAY;
							
							pause_state = 0;
							pause_timer = 0.0f;
							sub_state = pause_old_state;
							state_timer = pause_old_timer;
						}
						
		        		audio.PlayCue((int)SoundEffect.ui_select);						
						break;
					case 1:	// back page
						// Adding 3 before subtracting 1 keeps the value from going negative; page
						// 0 goes to (0 + 2) % 3 = 2, so paging wraps both ways over pages 0 to 2.
						help_page = (help_page + 3 - 1) % 3;
						
		        		audio.PlayCue((int)SoundEffect.ui_select_minor);						
						break;
					case 2:	// next page
						help_page = (help_page + 1) % 3;
						
		        		audio.PlayCue((int)SoundEffect.ui_select_minor);						
						break;
					}
				} else if(Input.GetKeyDown(KeyCode.Escape)) {
					ui_manager[(int)UILayerTypes.PAUSE].DestroyAll();
					if(!pause_help) {
						next_game_state = GameState.GS_OPTIONS;
						sub_state = 0;
						state_timer = 0.0f;
					} else {
						next_game_state = GameState.GS_GAMEPLAY;
						pause_state = 0;
						pause_timer = 0.0f;
						sub_state = pause_old_state;
						state_timer = pause_old_timer;
					}
						
	        		audio.PlayCue((int)SoundEffect.ui_select);						
				}
				break;
			}
			
			MenuUpdate();
		}
		
		public void IntroUpdate() {
			Vector2	pos = Vector2.zero;

			state_timer += FRAMETIME_ACTUAL;
			
			// choose branch based on substate
			switch(sub_state) {
			
			// enter from intro - clean up old data
			case 0:
				// The intro builds its text on the first frame with no delay, then holds it for
				// two seconds.
				pos = SCREEN_CENTER;
				ui_manager[(int)UILayerTypes.PAUSE].CreateUIElement(pos, 4000, UIElementType.FLASHY_TEXT_SMALL, "BROUGHT TO YOU BY", "RALVELIA");

				sub_state = 1;
				menu_selection = -1;

				PlayMusicTrack(0);
				break;				

			// wait before the main menu
			case 1:
				// After two seconds the intro clears its UI and moves on to the main menu.
				if(state_timer > 2.0f) {
					sub_state = 0;
					state_timer = 0;
					ui_manager[(int)UILayerTypes.PAUSE].DestroyAll();
					next_game_state = GameState.GS_MAIN_MENU;
				}
				break;
			}
			
			MenuUpdate();
		}

		// generic menu background managment
		//----------------------------------
		public void MenuUpdate() {
			// Every menu screen ends its frame here, so the camera, both UI layers and the
			// background update even while the screen waits on a timer.
			camera.Update();	// camera update
			
	    	// general update
		    ui_manager[(int)UILayerTypes.FRONT].Update();
		    ui_manager[(int)UILayerTypes.PAUSE].Update();
		    
		    BackgroundUpdate();
		}
		
		public void DestroyAllUI() {
		    // Layer 1 holds the menu widgets built by each screen; this clears it and then layer
		    // 0.
		    ui_manager[(int)UILayerTypes.PAUSE].DestroyAll();
		    ui_manager[(int)UILayerTypes.FRONT].DestroyAll();
		}
	}
}
