/*
 * Runs the per-frame game loop for the playing screen, from setup of a new, continued or tutorial
 * game through play, game over and the tutorial's level sequence. GameplayUpdate first handles
 * pointer selection, the pause button and a snapshot of live blocks, then advances the sub_state
 * machine. While unpaused it then ticks the grid, effects, UI layers and background; while paused
 * it shows either a popup or the pause menu. GameplayLogic is called from the play and tutorial
 * sub-states and runs a second machine on gp_logic_state, with separate branches for survival and
 * for the other modes. Both machines share state_timer, logic_timer, player_move_done, the chain
 * fields and the combo-bomb fields. TutorialMessage creates the tutorial text element that
 * SetTutorialText then fills, so it must run first.
 */
using System;

using UnityEngine;

namespace Ralvelia
{
	public partial class RGame
	{
		public void GameplayUpdate()
		{
			// Begin queueing touches (Mouse button down)
			if ((grid.chosen_block == -1) || (sub_state == (int)GameSubState.DEAD) || (paused))
			{
				// While paused, menu selection is tracked only in pause_state 1 or 3, and on the
				// death screen only in pause_state 1. The final else is reached only when
				// grid.chosen_block is -1, so a drag in progress blocks menu hover.
				if (paused)
				{
					if (pause_state == 1 || pause_state == 3)
					{
						MouseSelectUpdate();
					}
				}
				else if (sub_state == (int)GameSubState.DEAD)
				{
					if (pause_state == 1)
					{
						MouseSelectUpdate();
					}
				}
				else
				{
					MouseSelectUpdate();
				}
			}
			
			// Begin pressing menu buttons (mouse button up)
			if ((menu_selection == 1) && (InputPressComplete()) && (grid.chosen_block == -1) && gp_logic_state != LogicState.LEVEL_DYING)
			{
				// Opening the pause menu resets pause_state and pause_timer so the menu starts
				// from its first phase. It is refused while a block is held or once the game-over
				// sequence has begun.
				pause_state = 0;
				pause_timer = 0;
				paused = true;
				audio.PlayCue((int)SoundEffect.ui_select);
			}
			
			// Take note of which blocks are alive
			for(int b = 0; b < GridManager.MAX_BLOCKS; b++)
			{
				// Taken before the sub-state logic and grid.Update run, so alive_blocks holds each
				// block's alive flag as it stood at the start of this frame.
				alive_blocks[b] = grid.blocks[b].alive;
			}
			
			// If not paused...
			if (!paused)
			{
				// Advance the state timer
				state_timer += FRAMETIME_ACTUAL;
					
				// PARTIAL GAME LOGIC (not mid move or transitioning to another state)
				
				float ystart;
				// ystart and dx are only used by the phone layout in SPAWN_LEVEL.
				float dx;
				
				switch(sub_state)
				{					
					// Initialize gameplay
					case (int)GameSubState.SPAWN_LEVEL:
						// Play the gameplay music
						PlayGameplayMusic();
					
						// Reset the input state
						player_move_done = false;
					
						// Everything below is reset before the continue branch calls
						// LoadGridState, so restored values replace these defaults rather than the
						// reverse.
						grid.DestroyAll();
						wave_goal = WAVE_GOAL;
					
						blocks_cleared = 0;
						combo_bomb_active = false;
						grid.extra_spawn = 0;
						grid.color_bonus_blocks = 0;
					
						// Reset combo meter
						current_combo = 0;
						combo_meter = 0;
						death_row = 0;
					
						// Reset the score
						score = 0;
					
						// Reset survival mode
						survival_state = 0;
						last_row_streak = 0;
						last_row_moved = -1;
						moves_made = 0;
					
						// Reset chains
						chain_count = 0;
						chain_timer = 0;
						// Starts true so that the first move of a game can already count toward a
						// chain.
						chain_active = true;
					
						grid.next_growth_width = 0;
					
						if (UnityManager.ipad)
						{
							// Tablet layout: the score panel sits at (-310, +45) from centre, and
							// the combo meter and pause button mirror each other at x = +310 and x
							// = -310, both at y = -435.
							score_ui = ui_manager[(int)UILayerTypes.FRONT].CreateUIElement(SCREEN_CENTER - Vector2.right*310 + Vector2.up*45, VIEWPORT_HEIGHT, UIElementType.GAMEPLAY_INFO);
							combo_ui = ui_manager[(int)UILayerTypes.FRONT].CreateUIElement(SCREEN_CENTER + Vector2.right*310 - Vector2.up*435, 1500, UIElementType.COMBO_METER);
							ui_manager[(int)UILayerTypes.FRONT].CreateUIElement(SCREEN_CENTER - Vector2.right*310 - Vector2.up*435, 1500, UIElementType.PAUSE_BUTTON);
						}
						else
						{
							// Phone layout: by default dx = 294 and ystart = 450, putting the
							// combo meter at (+294, -450) and the pause button at (-294, -450). On
							// iphone5, ystart becomes 544 and dx 291, and the score panel is
							// centred instead of sitting at (-294, +30).
							ystart = 450.0f;
							dx = 294;
							
							if (UnityManager.iphone5)
							{
								ystart += 94;
								dx -= 3;
								score_ui = ui_manager[(int)UILayerTypes.FRONT].CreateUIElement(SCREEN_CENTER, VIEWPORT_HEIGHT, UIElementType.GAMEPLAY_INFO);
							}
							else
							{
								score_ui = ui_manager[(int)UILayerTypes.FRONT].CreateUIElement(SCREEN_CENTER - Vector2.right*dx + Vector2.up*30, VIEWPORT_HEIGHT, UIElementType.GAMEPLAY_INFO);
							}
							combo_ui = ui_manager[(int)UILayerTypes.FRONT].CreateUIElement(SCREEN_CENTER + Vector2.right*dx - Vector2.up*ystart, 1500, UIElementType.COMBO_METER);
							ui_manager[(int)UILayerTypes.FRONT].CreateUIElement(SCREEN_CENTER - Vector2.right*dx - Vector2.up*ystart, 1500, UIElementType.PAUSE_BUTTON);
						}
					
						// CreateUIElement returns -1 when nothing was created, so the counters are
						// initialised only for a real element. The same -1 check guards every
						// later use of num_ui, bank_ui and combo_ui.
						num_ui = ui_manager[(int)UILayerTypes.FRONT].CreateUIElement(SCREEN_CENTER, 2000, UIElementType.COMBO_NUMBER);
						bank_ui = ui_manager[(int)UILayerTypes.FRONT].CreateUIElement(SCREEN_CENTER, -1, UIElementType.BANK_BUTTON);
						if (num_ui > -1)
						{
							ui_manager[(int)UILayerTypes.FRONT].ui_element[num_ui].counter1 = 0;
							ui_manager[(int)UILayerTypes.FRONT].ui_element[num_ui].counter2 = 1;
						}
					
						// Show initial text for tutorial
						if (mode_tutorial)
						{
							// With state_timer at 0, TUTORIAL_LOAD waits half a second before
							// loading the first tutorial board.
							sub_state = (int)GameSubState.TUTORIAL_LOAD;
							state_timer = 0;
						}
						else
						{
							// Load the saved gamestate if continuing
							if (is_continue)
							{
								Debug.Log("LOADING CONTINUE STATE");
								LoadGridState();
								showed_tutorial = true;
							}
							else
							{
								Debug.Log("NEW GAME, NOT CONTINUING");
							}
						
							sub_state = (int)GameSubState.GAMEPLAY;
						
							// Show text for selected game mode
							if (mode_survival)
							{
								// Show appropriate popup
								if (!tutorial_popup[(int)TutorialPopup.SURVIVAL])
								{
									// Each mode's popup appears only once, because its
									// tutorial_popup flag is set right after it is shown.
									ShowTutorialPopup(-1, "SURVIVAL MODE", "LOTS OF NEW BLOCKS", "WILL BE FALLING", "IN 10 SECONDS");
									tutorial_popup[(int)TutorialPopup.SURVIVAL] = true;
								}
							
								if (is_continue)
								{
									AddFlashyText(0, -100, "", "LEVEL "+world_num.ToString(), 5000, 2.0f);
									audio.PlayCue((int)SoundEffect.level_sub_up);
								}
								else
								{
									audio.PlayCue((int)SoundEffect.level_up);
									AddFlashyTextLarge(0, -100, "", "LEVEL "+world_num.ToString(), 5000, 2.0f, 1.0f);
									// A new survival game starts with min(12 + 2 × world_num, 30)
									// floor blocks, so world 1 gives 14 and world 9 onward gives
									// the cap of 30. A continued game skips this because its grid
									// was restored above.
									grid.AddFloorBlocks(Mathf.Min(12+world_num*2, 30));
								}
							
								// survival_state 2 keeps the timeout check in GameplayLogic idle
								// during the countdown. Starting the timer at 7 with
								// survival_next_num 3 gives roughly a three-second count: 3 passes
								// silently, then READY? appears after 8 and SLYDE! after 9.
								// survival_lines gives the rows per wave: 5 for worlds 1–5, 6 for
								// worlds 6–10, then 7 at most.
								survival_timer = 7;
								survival_next_num = 3;
								survival_state = 2;
								survival_lines = Mathf.Min(7, 5 + ((world_num-1)/5));
								gp_logic_state = LogicState.COUNTDOWN;
							}
							else
							{							
								if (is_continue)
								{
									if (!mode_zen)
									{
										AddFlashyText(0, -100, "", "LEVEL "+world_num.ToString(), 5000, 2.0f);
									}
									gp_logic_state = LogicState.PLAYER;
									audio.PlayCue((int)SoundEffect.level_sub_up);
								}
								else
								{
									if (!mode_zen)
									{
										AddFlashyTextLarge(0, -100, "", "LEVEL "+world_num.ToString(), 5000, 2.0f, 1.0f);
									}
									audio.PlayCue((int)SoundEffect.level_up);
									// The other modes start with min(4 + 2 × world_num, 30) floor
									// blocks, for example 6 in world 1. They begin in SPAWN so
									// that a hanging row is added before the first move.
									grid.AddFloorBlocks(Mathf.Min(4+world_num*2, 30));
									gp_logic_state = LogicState.SPAWN;
								}
							
								if (mode_zen)
								{
									if (!tutorial_popup[(int)TutorialPopup.ZEN])
									{
										ShowTutorialPopup(-1, "ZEN MODE", "NO SCORE", "NO ACHIEVEMENTS", "NO WORRIES");
										tutorial_popup[(int)TutorialPopup.ZEN] = true;
									}
									
									AddFlashyText(0, 0, "", "ZEN", 5000, 1.5f);
								}
								else
								{
									if (!tutorial_popup[(int)TutorialPopup.INFINITE])
									{
										ShowTutorialPopup(-1, "INFINITE MODE", "WHEN YOU MOVE", "NEW BLOCKS FALL", "TAKE YOUR TIME");
										tutorial_popup[(int)TutorialPopup.INFINITE] = true;
									}
								}
							}
						}
					
						grid.MarkMoveableBlocks();
					    // Cleared so that the next SPAWN_LEVEL starts a fresh game unless
					    // is_continue is set again.
					    is_continue = false;
						break;
					
					// Normal gameplay
					case (int)GameSubState.GAMEPLAY:
						// Escape pauses only outside the tutorial and while no popup is up. The
						// tutorial handles Escape itself in TUTORIAL_GAMEPLAY.
						GameplayLogic();
					
						// Check for pause
						if  ((Input.GetKeyDown(KeyCode.Escape)) && (!mode_tutorial) && (!showing_popup))
						{
							audio.PlayCue((int)SoundEffect.ui_select);
							paused = true;
							pause_timer = 0;
							pause_state = 0;
						}
						
						break;
					
					case (int)GameSubState.DEAD:
						DeathMenu();
						break;
					
					// Tutorial
					case (int)GameSubState.TUTORIAL_LOAD:
						// GameplayLogic keeps running during the half-second delay, so blocks in
						// motion from the previous tutorial board can settle before the next board
						// replaces them.
						GameplayLogic();
					
						if (state_timer > 0.5f)
						{
							grid.DestroyAll();
							grid.LoadTutorialLevel(tutorial_level);
							grid.MarkMoveableBlocks();
						
							gp_logic_state = LogicState.PLAYER;
							sub_state = (int)GameSubState.TUTORIAL_GAMEPLAY;
						
							// Show hints
							TutorialMessage(tutorial_level);
						}
					
						break;
						
					// Tutorial
					case (int)GameSubState.TUTORIAL_GAMEPLAY:
						// Exit early
						if (Input.GetKeyDown(KeyCode.Escape))
						{
							// Quitting the tutorial goes to the main menu and marks the tutorial
							// finished.
							next_game_state = GameState.GS_MAIN_MENU;
							// sub_state returns to SPAWN_LEVEL so the next entry into gameplay
							// reinitialises everything.
							tutorial_finished = true;
							state_timer = 0;
							sub_state = (int)GameSubState.SPAWN_LEVEL;
							audio.PlayCue((int)SoundEffect.ui_select);
				
							DestroyAllUI();
							grid.DestroyAll();
						}
						else
						{	
							GameplayLogic();
					
							// Return to state 2 if level is done
							switch(tutorial_level)
							{
								case 0:
								case 1:	
								case 2:
								case 4:
									if (blocks_cleared > 0)
									{
										sub_state = (int)GameSubState.TUTORIAL_CLEAR;
										state_timer = 0;
									}
									break;
							
								case 3:
									if (blocks_cleared > 30)
									{
										sub_state = (int)GameSubState.TUTORIAL_CLEAR;
										state_timer = 0;
									}
									break;
							
								case 5:
									if (blocks_cleared > 20)
									{
										sub_state = (int)GameSubState.TUTORIAL_CLEAR;
										state_timer = 0;
									}
									break;
							}
						}
					
						break;
					
					// Next level transition
					case (int)GameSubState.TUTORIAL_CLEAR:
						GameplayLogic();
					
						if (state_timer > 0.5f)
						{	
							// blocks_cleared is reset so the next level's threshold counts from
							// zero. The board is wiped with the same DestroyRowRange(0, 18, 0,
							// false) call used before the death screen.
							tutorial_level++;
							blocks_cleared = 0;
							state_timer = 0;
							grid.DestroyRowRange(0, 18, 0, false);
					
							// Tutorial levels run from 0 to 5, so the sixth clear finishes the
							// tutorial.
							if (tutorial_level > 5)
							{
								sub_state = (int)GameSubState.TUTORIAL_DONE;
								AddFlashyTextLarge(0, -100, "TUTORIAL", "COMPLETE!", 7000, 3, 1.25f);
								ui_manager[(int)UILayerTypes.FRONT].DestroyType(UIElementType.TUTORIAL_TEXT);
							}
							else
							{
								sub_state = (int)GameSubState.TUTORIAL_LOAD;
							}
						}
						break;
						
					// Level over
					case (int)GameSubState.TUTORIAL_DONE:
						// The completion text stays for 4 seconds before the game returns to the
						// main menu and saves stats.
						if (state_timer > 4)
						{
							next_game_state = GameState.GS_MAIN_MENU;
							tutorial_finished = true;
							state_timer = 0;
							sub_state = (int)GameSubState.SPAWN_LEVEL;
							ui_manager[(int)UILayerTypes.FRONT].DestroyAll();
							SaveStats();
						}
						break;
				}
			
				// CORE GAME LOGIC UPDATE
			
				// Grid update (block logic)
				grid.Update();
			
				// Sounds that can only play once a frame
				ResetSoundCounts();
			
				// These updates run every unpaused frame, whatever the sub-state, after the
				// sub-state logic has acted.
				spread_manager.Update();
				glow_fg.Update();
				glow_bg.Update();
				ui_manager[(int)UILayerTypes.FRONT].Update();
				ui_manager[(int)UILayerTypes.PAUSE].Update();
			
				// Update background
				BackgroundUpdate();
			}
			else
			{
				// If showing a popup, show it instead of the pause menu
				if (showing_popup)
				{
					// A popup advances on UI_FRAMETIME_ACTUAL and keeps the board animating, but
					// GameplayLogic is not called, so gp_logic_state and the gameplay timers stay
					// frozen until it closes.
					pause_timer += UI_FRAMETIME_ACTUAL;
				
					// Draw the game in the background
					grid.Update();
					ResetSoundCounts();
					spread_manager.Update();
					glow_fg.Update();
					glow_bg.Update();
					ui_manager[(int)UILayerTypes.FRONT].Update();
					ui_manager[(int)UILayerTypes.PAUSE].Update();
				
					// Exit the popup with a button press
					if ((pause_timer > 1.0f) && (InputPressComplete()))
					{
						// A press is accepted only after one second, so a tap still in progress
						// when the popup opens cannot dismiss it at once.
						showing_popup = false;
						paused = false;
						ui_manager[(int)UILayerTypes.FRONT].DestroyType(UIElementType.TUTORIAL_TEXT);
						audio.PlayCue((int)SoundEffect.ui_select_minor);
					}
				} else
				{
					// Pause menu
					PauseMenu();
					// Only the PAUSE layer is updated here. The grid, effects and FRONT layer stay
					// frozen under the pause menu.
					ui_manager[(int)UILayerTypes.PAUSE].Update();
				}
			
				// Update background
				BackgroundUpdate();
			}
		}
	
		/// <summary>
		/// Removes any earlier tutorial text before creating the new element, so only one tutorial
		/// text exists at a time. For a level outside 0–5 no text is set, but the sound still
		/// plays.
		/// </summary>
		public void TutorialMessage(int level)
		{
			ui_manager[(int)UILayerTypes.FRONT].DestroyType(UIElementType.TUTORIAL_TEXT);
			tutorial_ui = ui_manager[(int)UILayerTypes.FRONT].CreateUIElement(SCREEN_CENTER - Vector2.up*100, 0, UIElementType.TUTORIAL_TEXT);
		
			switch(level)
			{
				case 0: 
					SetTutorialText("THE BASICS", "SLIDE THE BLOCK", "LET IT FALL", "CLEAR THE LINE");
					break;
				case 1: 
					SetTutorialText("FALLING DOWN", "MAKE A GAP", "AND IF IT FITS", "A BLOCK WILL FALL");
					break;
				case 2: 
					SetTutorialText("HANGING", "NEW BLOCKS APPEAR", "FAR ABOVE", "THEY SLIDE TOO");
					break;
				case 3: 
					SetTutorialText("COMBOS", "BLOCKS KEEP DROPPING", "LINES KEEP CLEARING", "AND CLEARING AND...");
					break;
				case 4: 
					SetTutorialText("COLOR MATCH", "CLEAR ONE LINE", "WITH ONE COLOR", "GET ONE BONUS");
					break;
				case 5: 
					SetTutorialText("COLOR BURSTER", "YOUR COLORFUL BONUS", "CLEAR THE BURSTER", "BURST THAT COLOR");
					break;
			}
			
			audio.PlayCue((int)SoundEffect.level_sub_up);
		}
	
		/// <summary>
		/// Does nothing when the element could not be created (tutorial_ui is -1). anim_state3 is
		/// set to 1 together with the four strings.
		/// </summary>
		public void SetTutorialText(string s1, string s2, string s3, string s4)
		{
			if (tutorial_ui > -1)
			{
				ui_manager[(int)UILayerTypes.FRONT].ui_element[tutorial_ui].display_string = s1;
				ui_manager[(int)UILayerTypes.FRONT].ui_element[tutorial_ui].display_string2 = s2;
				ui_manager[(int)UILayerTypes.FRONT].ui_element[tutorial_ui].display_string3 = s3;
				ui_manager[(int)UILayerTypes.FRONT].ui_element[tutorial_ui].display_string4 = s4;
				ui_manager[(int)UILayerTypes.FRONT].ui_element[tutorial_ui].anim_state3 = 1;
			}
		}

		/// <summary>
		/// Advances gp_logic_state one frame at a time. Survival uses countdown, player, fall,
		/// spawn and check states. The other modes run each turn as player, fall, grow, fall, check
		/// and spawn.
		/// </summary>
		public void GameplayLogic()
		{
		
			// The falling states reset logic_timer to 0 while anything moves, so there it measures
			// how long the board has been still. Other states zero it before timing a delay.
			logic_timer += FRAMETIME_ACTUAL;
		
			// Clear selected cell if not awaiting player
			if(gp_logic_state != LogicState.PLAYER)
			{
				// Outside the player's turn no cell remains selected, so a stale selection cannot
				// carry into the next turn.
				grid.selected.col = -1;
				grid.selected.row = -1;
			}
		
		
			// SURVIVAL MODE
			if (mode_survival)
			{
				// Once survival_timer passes 10 with survival_state 0, state 1 forces the current
				// turn to end; see the survival_state check further down.
				survival_timer += FRAMETIME_ACTUAL;
			
				// Delay the start
				if ((survival_state == 0) && (survival_timer > 10))
				{
					survival_state = 1;
					audio.PlayCuePitched((int)SoundEffect.block_click2, -0.1f, 1.0f);
				}
			
							
				// Move new blocks onto the bottom
				switch(gp_logic_state)
				{
					case LogicState.COUNTDOWN:
						// Counts down from survival_next_num as the timer nears 10. With the timer
						// starting at 7, 10 - 7.02 < 3 passes the value 3 silently; past 8 READY?
						// is shown, and past 9 SLYDE!.
						if ((10-survival_timer) < survival_next_num)
						{
							switch(survival_next_num)
							{
								case 2:
									AddFlashyText(0, 0, "", "READY?", 7500, 0.25f);
									audio.PlayCue((int)SoundEffect.sur_ready);
									break;
								case 1:
									AddFlashyText(0, -0, "", "SLYDE!", 7500, 0.25f);
									audio.PlayCue((int)SoundEffect.sur_slide);
									break;
							}
							survival_next_num--;
						}
						if (survival_timer > 10)
						{
							survival_state = 0;
							// Banked time pushes the timer negative, so the next forced drop comes
							// after 10 + banked_time seconds; banking 3 seconds gives 13.
							// survival_next_num then becomes 10 - (int)survival_timer, which is 13
							// in that example.
							survival_timer = -banked_time;
							banked_time = 0;
							gp_logic_state = LogicState.PLAYER;
							survival_next_num = 10 - (int)survival_timer;
							ResetPress();
							player_moved = false;
						}
						break;
				
					case LogicState.PLAYER:
					
						// Track time between moves
						chain_timer += FRAMETIME_ACTUAL;
					
						// Record player input
						if (InputPressed())
						{
							// A new press picks up a block, but not while combo-bomb aiming is
							// active.
							if (!combo_bomb_active)
							{
								grid.ChooseBlock(mouse_position);
							}
						}
						else
						{
							// While aiming the bomb, the row under the pointer is clamped to 1–16,
							// so pointing at row 0 targets row 1 and row 17 targets 16. The sounds
							// play only when the row changes. Resetting old_combo_bomb_row to -2,
							// which no clamped row can equal, makes re-entering the grid replay
							// them.
							if (combo_bomb_active)
							{
								grid.SelectCell(mouse_position);
								if (grid.selected.row > -1 && grid.selected.col > -1)
								{
									combo_bomb_row = Mathf.Clamp(grid.selected.row, 1, 16);
									if (combo_bomb_row != old_combo_bomb_row)
									{
										audio.PlayCuePitched((int)SoundEffect.threerowbomb_use, 1.0f, 0.3f);
										audio.PlayCuePitched((int)SoundEffect.block_move, -0.1f, 1.2f);
									}
									old_combo_bomb_row = combo_bomb_row;
								}
								else
								{
									combo_bomb_row = -1;
									old_combo_bomb_row = -2;
								}
							}
							else
							{
								combo_bomb_row = -1;
								
								if (!InputPressing())
								{
									grid.UnhighlightBlocks();
									
									if (InputPressing())
									{
										grid.HighlightBlock(mouse_position);
									}
								}
								else
								{
									// The drag distance is the horizontal offset of the pointer
									// from where the press began.
									grid.MoveChosenBlock(mouse_position.x - mouse_position_down.x);
								}
							}

							// On release, a bomb row fires Trigger3RowBomb only when
							// DestroyRowRange returns true. Otherwise the drag ends the turn only
							// if CompleteMoveBlock reports that the move was accepted.
							if (grid.chosen_block > -1 || combo_bomb_row > -1)
							{
								if (InputPressComplete())
								{
									if (combo_bomb_row > -1)
									{
										if (grid.DestroyRowRange(combo_bomb_row, 1, 0, true))
											Trigger3RowBomb();
									}
									else
									{
										if (grid.CompleteMoveBlock())
										{
											player_move_done = true;
											player_moved = true;
										}
									}
								}
							}
						}
					
						if ((menu_selection == 0) && (InputPressComplete()) && (grid.chosen_block == -1))
						{
							// Toggles aiming mode with the combo button, but only when no block is
							// held. The row tracking is reset so aiming starts without a target.
							if (combo_ui > -1) ui_manager[(int)UILayerTypes.FRONT].ui_element[combo_ui].anim_state6 = 1;
							combo_bomb_active = !combo_bomb_active;
							audio.PlayCue((int)SoundEffect.ui_select_minor);
							combo_bomb_row = -1;
							old_combo_bomb_row = -2;
						}
					
						if (!player_move_done)
						{
							// The bank button flashes while TopClearRow(false) is above 13.
							if (grid.TopClearRow(false) > 13)
							{
								if (bank_ui > -1) ui_manager[(int)UILayerTypes.FRONT].ui_element[bank_ui].flash = true;
							}
							else
							{
								if (bank_ui > -1) ui_manager[(int)UILayerTypes.FRONT].ui_element[bank_ui].flash = false;
							}
						
							// Check for bank button
							if ((menu_selection == 2) && (InputPressComplete()) && (grid.chosen_block == -1))
							{
								
								// Banking stores half the time left before the 10-second limit;
								// pressing at 4 seconds stores (10 - 4) × 0.5 = 3. Setting
								// survival_state to 1 forces the turn to end later in this same
								// frame.
								if (!tutorial_popup[(int)TutorialPopup.FINISH])
								{
									ShowTutorialPopup(-1, "FINISH BUTTON", "3 ROWS OR LESS", "HALF THE TIME LEFT", "ADDED TO THE NEXT");
									tutorial_popup[(int)TutorialPopup.FINISH] = true;
								}
								
								audio.PlayCue((int)SoundEffect.ui_select_minor);
								survival_state = 1;
								banked_time = (0.0f-(survival_timer-10)) * 0.5f;
							
								audio.PlayCuePitched((int)SoundEffect.block_click2, -0.1f, 1.0f);
								
								if (bank_ui > -1) ui_manager[(int)UILayerTypes.FRONT].ui_element[bank_ui].anim_state3 = 1;
							}
						}
					
					
						// Debug player cheats
						if (debug_commands)
						{							
							// Debug only: the middle button adds a colour bomb of kind 0 or 1, up
							// to 5, and the right button adds 10 to the combo meter.
							if (Input.GetMouseButtonDown(2) && (grid.color_bonus_blocks < 5))
							{
								grid.color_bombs[grid.color_bonus_blocks] = (int)UnityEngine.Random.Range(0, 2);
								grid.color_bonus_blocks++;
							}
							
							if (Input.GetMouseButtonDown(1))
							{
								combo_meter += 10;
							}
						}
					
						// When time has run out or the player banked, a pending bomb row fires.
						// Otherwise the turn ends and any drag in progress is committed.
						// player_moved is set only if the held block was actually offset.
						// survival_state stays 1 until the next countdown, so later turns also end
						// at once and rows keep dropping.
						if (survival_state == 1)
						{
							if (combo_bomb_row > -1)
							{
								if (grid.DestroyRowRange(combo_bomb_row, 1, 0, true))
									Trigger3RowBomb();
							}
							else
							{
								player_move_done = true;
				
								if ((grid.chosen_block > -1) && (grid.blocks[grid.chosen_block].move_offset != 0)) player_moved = true;
								grid.CompleteMoveBlock();
							}

							if (bank_ui > -1) ui_manager[(int)UILayerTypes.FRONT].ui_element[bank_ui].flash = false;
						}
					
						// Starting the fall clears chain_active, so the chain check after the fall
						// sees true only if it has been set again in the meantime.
						if (player_move_done)
						{
							extra_fall = 0;
							grid.MakeFall();
							grid.UnhighlightBlocks();					
							current_combo = 0;
							gp_logic_state = LogicState.FALLING1;
							chain_active = false;
						}
						break;

					case LogicState.FALLING1:
					case LogicState.FALLING2:
						grid.MakeFall();
						grid.DestroyLines();
					
						// When no blocks are falling
						if (grid.NoBlocksDyingOrFalling())
						{
							// The board must be still for more than 0.1 s. Survival only ever
							// enters FALLING1, so FALLING2 is never advanced here. Once timed out,
							// the game alternates between spawning and falling until
							// survival_lines reaches 0, then checks the level.
							if ((logic_timer > 0.1f) && (gp_logic_state == LogicState.FALLING1))
							{
								// Halt blocks in their tracks
								grid.FreezeBlocks();
						
								// Update movability
								grid.MarkMoveableBlocks();
						
								// Spawn next row
								if (survival_state == 1)
								{
									if (survival_lines > 0)
									{
										// Goto next line
										gp_logic_state = LogicState.SPAWN;
									}
									else
									{
										// else, advance level
										gp_logic_state = LogicState.LEVEL_CHECK;
									}
								}
								else
								{
									player_move_done = false;
									gp_logic_state = LogicState.PLAYER;
									ResetPress();
								}
							
								if (player_moved)
								{
									// Chain-speed bonus
									if (chain_active)
									{
										if (chain_count > 0)
										{
											// Faster chains score more. chain_timer is clamped to
											// 0.99–6 s and bonus_1 is CHAIN_SPEED_BONUS × (int)(4
											// × (6 - t)): t = 2 gives 16×, t = 0.99 gives 20× and
											// t = 6 gives 0. A bonus is paid only from the second
											// linked move on, since chain_count starts at 0.
											chain_timer = Mathf.Clamp(chain_timer, 0.99f, 6.0f);
											int bonus_1 = CHAIN_SPEED_BONUS * (int)(4.0f * (6-chain_timer));
											int bonus_2 = CHAIN_SCORE * chain_count;
									
											AddNonComboScore(bonus_1 + bonus_2);
										}
						
										chain_count++;
									}
									else
									{
										chain_count = 0;
									}
							
									chain_timer = 0;
									chain_active = false;
									player_moved = false;
								}
							
								// Stop combos
								CompleteCombo();
								current_combo = 0;
							}
						}
						else
						{
							logic_timer = 0;
						}
						// extra_fall grows by 0.002 per frame, scaled by FRAMETIME_RATIO, and is
						// reset to 0 whenever a fall begins.
						extra_fall += 0.002f * FRAMETIME_RATIO;
						break;
					
					
					// WAIT FOR BLOCKS TO FINISH GROWING
					case LogicState.GROW:
						// Survival never enters GROW in this file.
						break;
					
						
					// A clear top row completes the wave. There are 5 waves per world, so the
					// sixth increment resets wave_num to 1 and advances the world, with a bonus of
					// world_num × VIEWPORT_HEIGHT. A blocked top row ends the game and deletes the
					// save.
					case LogicState.LEVEL_CHECK:
						// Check if level is clear
						if (grid.RowClear(0))
						{
							wave_num++;
																										
							// Next level
							if (wave_num > 5)
							{
								wave_num = 1;
								world_num++;
								
								stats.high_world_survival = Mathf.Max(stats.high_world_survival, world_num);
								achievements.AchieveMax((int)AchieveType.SUR_LEVEL_8, world_num);
					
								gp_logic_state = LogicState.LEVEL_NEXT;
								AddToComboMeter(5);
								
								// Score bonus
								AddNonComboScore(world_num * VIEWPORT_HEIGHT);
								
								AddFlashyTextLarge(0, -100, "", "LEVEL "+world_num.ToString(), 5000, 2.0f, 1.0f);
								audio.PlayCue((int)SoundEffect.level_up);
							}
							else
							{
								gp_logic_state = LogicState.LEVEL_NEXT;
								
								AddNonComboScore(1000);
								AddToComboMeter(2);
								
								audio.PlayCue((int)SoundEffect.level_sub_up);
							}
						}
						else
						{
							ui_manager[(int)UILayerTypes.FRONT].DestroyAll();	
							AddFlashyTextLarge(0, 0, "FINAL SCORE", ConvertToScore(score), 7500, 30.0f, 1.25f);
							
							KillSaveState();
							
							gp_logic_state = LogicState.LEVEL_DYING;
							logic_timer = 0;
							SlowdownEffect(0);
							bg_flash = 1.0f;
							
							audio.PlayCue((int)SoundEffect.game_over3);
							audio.PlayCue((int)SoundEffect.game_over4);
						}
						break;
					
					
					// Short delay between levels
					case LogicState.LEVEL_NEXT:
						// After one second the level is saved and a shorter countdown starts. With
						// the timer at 8, value 3 passes and READY? appears almost at once, and
						// SLYDE! follows past 9.
						if (logic_timer > 1.0f)
						{
							SaveGridState();
							
							gp_logic_state = LogicState.COUNTDOWN;
							player_move_done = false;
							survival_next_num = 3;
							survival_state = 2;
							survival_timer = 8;
							survival_lines = Mathf.Min(7, 5 + ((world_num-1)/5));
						}
						break;
				
					// Level failed game over
					case LogicState.LEVEL_DYING:
						DeathEffect();
					
						// The final score stays up for 30 seconds, or until a press after the
						// first second. Then the score is recorded, the board wiped and the death
						// menu takes over.
						if ((logic_timer > 30) || ((logic_timer > 1.0f) && (InputPressComplete())))
						{
							ui_manager[(int)UILayerTypes.FRONT].DestroyType(UIElementType.FLASHY_TEXT_LARGE);
							pause_state = 0;
							pause_timer = 0;
							sub_state = (int)GameSubState.DEAD;
							AddScoreToScoreboard(score, world_num);
							grid.DestroyRowRange(0, 18, 0, false);
						}
						break;
					
					// Spawn blocks
					case LogicState.SPAWN:
						// Check if level is clear
						if (grid.RowClear(0))
						{

							// Spawn the next line of blocks
							grid.SpawnHanging(Mathf.Min(grid.easy_spawn.Length-1, world_num-1));
				
							// Each hanging row uses up one of the wave's survival_lines. The spawn
							// index is capped at easy_spawn.Length - 1, so later worlds reuse the
							// last entry.
							survival_lines--;
							achievements.AchieveAdd((int)AchieveType.SUR_DROPS_1000);
				
							extra_fall = 0;
							current_combo = 0;
							survival_state = 1;
				
							grid.MakeFall();
																	
							audio.PlayCue((int)SoundEffect.block_spawn);
							gp_logic_state = LogicState.FALLING1;
						}
						else
						{
							// A row cannot spawn while the top row is occupied, so this ends the
							// game.
							KillSaveState();
							
							// Level failed game over							
							ui_manager[(int)UILayerTypes.FRONT].DestroyAll();
							AddFlashyTextLarge(0, 0, "FINAL SCORE", ConvertToScore(score), 7500, 30.0f, 1.25f);					
							gp_logic_state = LogicState.LEVEL_DYING;
							logic_timer = 0;
							SlowdownEffect(-0);
							bg_flash = 1.0f;
							
							audio.PlayCue((int)SoundEffect.game_over3);
							audio.PlayCue((int)SoundEffect.game_over4);
						}
						break;
				}				
			}
			// TRADITIONAL MODE
			else
			{
				// Same input handling as survival, but without player_moved tracking or timed turn
				// ends.
				switch(gp_logic_state)
				{
					case LogicState.PLAYER:

						// Track time between moves
						chain_timer += FRAMETIME_ACTUAL;
					
						// Record player input
						if (InputPressed())
						{
							if (!combo_bomb_active)
							{
								grid.ChooseBlock(mouse_position);
							}
						}
						else
						{
							if (combo_bomb_active)
							{
								grid.SelectCell(mouse_position);
								if (grid.selected.row > -1 && grid.selected.col > -1)
								{
									combo_bomb_row = Mathf.Clamp(grid.selected.row, 1, 16);
									if (combo_bomb_row != old_combo_bomb_row)
									{
										audio.PlayCuePitched((int)SoundEffect.threerowbomb_use, 1.0f, 0.3f);
										audio.PlayCuePitched((int)SoundEffect.block_move, -0.1f, 1.2f);
									}
									old_combo_bomb_row = combo_bomb_row;
								}
								else
								{
									combo_bomb_row = -1;
									old_combo_bomb_row = -2;
								}
							}
							else
							{
								combo_bomb_row = -1;
								
								if (!InputPressing())
								{
									grid.UnhighlightBlocks();
									
									if (InputPressing())
									{
										grid.HighlightBlock(mouse_position);
									}
								}
								else
								{
									grid.MoveChosenBlock(mouse_position.x - mouse_position_down.x);
								}
							}
						
							if (grid.chosen_block > -1 || combo_bomb_row > -1)
							{
								if (InputPressComplete())
								{
									if (combo_bomb_row > -1)
									{
										if (grid.DestroyRowRange(combo_bomb_row, 1, 0, true))
											Trigger3RowBomb();
									}
									else
									{
										if (grid.CompleteMoveBlock())
										{
											player_move_done = true;
										}
									}
								}
							}
						}
					
						if ((menu_selection == 0) && (InputPressComplete()) && (grid.chosen_block == -1))
						{
							if (combo_ui > -1) ui_manager[(int)UILayerTypes.FRONT].ui_element[combo_ui].anim_state6 = 1;
							combo_bomb_active = !combo_bomb_active;
							audio.PlayCue((int)SoundEffect.ui_select_minor);
							combo_bomb_row = -1;
							old_combo_bomb_row = -2;
						}
					
						// Debug player cheats
						if (debug_commands)
						{
							if (Input.GetMouseButtonDown(2))
							{
								// Debug only: the middle button shows a test achievement popup
								// instead of adding a colour bomb.
								NewAchievement("SURVIVAL - SCORE 1,000,000 - TOTAL", 5);
							}
							
							if (Input.GetMouseButtonDown(1))
							{
								combo_meter += 10;
							}
						}
					
						// Check for bank button
						if (!player_move_done)
						{
							// The flash threshold here is TopClearRow(true) above 12, and it never
							// flashes in the tutorial.
							if (grid.TopClearRow(true) > 12 && (!mode_tutorial))
							{
								if (bank_ui > -1) ui_manager[(int)UILayerTypes.FRONT].ui_element[bank_ui].flash = true;
							}
							else
							{
								if (bank_ui > -1) ui_manager[(int)UILayerTypes.FRONT].ui_element[bank_ui].flash = false;
							}
							
							// Check for bank button
							if ((menu_selection == 2) && (InputPressComplete()) && (grid.chosen_block == -1))
							{
								// The bank button ends the turn at once, without a block move, so
								// new blocks arrive straight away.
								audio.PlayCue((int)SoundEffect.ui_select_minor);
								banked_time = (0.0f-(survival_timer-10)) * 0.5f;
							
								audio.PlayCuePitched((int)SoundEffect.block_click2, -0.1f, 1.0f);
								
								if (bank_ui > -1) ui_manager[(int)UILayerTypes.FRONT].ui_element[bank_ui].anim_state3 = 1;
								
								player_move_done = true;
							}
						}
					
						if (player_move_done)
						{
							extra_fall = 0;
							grid.MakeFall();
							grid.UnhighlightBlocks();					
							current_combo = 0;
							chain_active = false;
						
							gp_logic_state = LogicState.FALLING1;
							
							if (bank_ui > -1) ui_manager[(int)UILayerTypes.FRONT].ui_element[bank_ui].flash = false;
						}
						break;

					case LogicState.FALLING1:
					case LogicState.FALLING2:
						grid.MakeFall();
						grid.DestroyLines();
					
						// When no blocks are falling, advance to the next phase
						if (grid.NoBlocksDyingOrFalling())
						{
							// After, say, 1/10 of a second, goto the next state
							if (logic_timer > 0.1f)
							{
								grid.MarkMoveableBlocks();
						
								// Group falling phase, start growing block selected
								if (gp_logic_state == LogicState.FALLING1)
								{
									if (grid.TopClearRow(false) > -1)
									{
										grid.SpawnGrowing();
									}
									gp_logic_state = LogicState.GROW;
									
									Debug.Log("GROWING BLOCKS: "+grid.num_blocks);
									CompleteCombo();
								}
								// Freeze phase, move on to next level
								else
								{
									grid.FreezeBlocks();
									gp_logic_state = LogicState.LEVEL_CHECK;

									CompleteCombo();
									Debug.Log("DONE GROWING BLOCKS: "+grid.num_blocks);
									current_combo = 0;
								}
							}
						}
						else
						{
							logic_timer = 0;
						}
						extra_fall += 0.002f * FRAMETIME_RATIO;
						break;
					
					
					// WAIT FOR BLOCKS TO FINISH GROWING
					case LogicState.GROW:
						// Waits for growth to finish before the second fall, so grown blocks
						// settle before the level check.
						if (grid.NoBlocksGrowing())
						{
							current_combo = 0;
							gp_logic_state = LogicState.FALLING2;
						}
						break;
					
					
					// Survival mode style, check to see if the level is clear before the next level
					case LogicState.LEVEL_CHECK:					
						// Only go to next level if the wave goal has been reached
						if (wave_goal <= 0 && !mode_zen && !mode_tutorial)
						{
							wave_goal = WAVE_GOAL + wave_goal;
							wave_num += 5;
							
							// Next level
							if (wave_num > 5)
							{
								wave_num = 1;
								world_num++;
								
								stats.high_world_normal = Mathf.Max(stats.high_world_normal, world_num);
								
								gp_logic_state = LogicState.LEVEL_NEXT_WORLD;
								
								achievements.AchieveMax((int)AchieveType.INF_LEVEL_12, world_num);

								AddToComboMeter(5);
								
								// Score bonus
								AddNonComboScore(world_num * 2000);
								
								AddFlashyTextLarge(0, -100, "", "LEVEL "+world_num.ToString(), 5000, 2.5f, 1.0f);
								audio.PlayCue((int)SoundEffect.level_up);
							}
							else
							{
								gp_logic_state = LogicState.LEVEL_NEXT;
								
								AddNonComboScore(1000);
								AddToComboMeter(2);
								
								AddFlashyText(0, -100, "", "LEVEL "+world_num.ToString()+"-"+wave_num.ToString(), 5000, 1.5f);
								audio.PlayCue((int)SoundEffect.level_sub_up);
							}
							logic_timer = 0;
						}
						else
						{
							// Every move in zen mode counts
							if (mode_zen) moves_made++;
						
							// Move onto new blocks being added
							if (grid.RowClear(0) || mode_zen)
							{
								gp_logic_state = LogicState.SPAWN;
							}
							else
							{
								// Level failed game over							
								ui_manager[(int)UILayerTypes.FRONT].DestroyAll();
								AddFlashyTextLarge(0, 0, "FINAL SCORE", ConvertToScore(score), 7500, 30.0f, 1.25f);								
								gp_logic_state = LogicState.LEVEL_DYING;
								KillSaveState();
								logic_timer = 0;
								SlowdownEffect(-0);
								bg_flash = 1.0f;
								
								audio.PlayCue((int)SoundEffect.game_over3);
								audio.PlayCue((int)SoundEffect.game_over4);
							}
						}
						break;

					
					// Short delay between levels
					case LogicState.LEVEL_NEXT:
						// logic_timer was set to 0 on the check, and GameplayLogic increases it
						// before this test, so this moves on one frame later. FALLING2 then
						// settles and returns to LEVEL_CHECK, where the refilled wave_goal leads
						// to SPAWN.
						if (logic_timer > 0)
						{
							gp_logic_state = LogicState.FALLING2;
						}
						break;
					
					// Short delay between levels
					case LogicState.LEVEL_NEXT_WORLD:
						if (logic_timer > 0)
						{
							gp_logic_state = LogicState.FALLING2;
						}
						break;
				
					// Level failed game over
					case LogicState.LEVEL_DYING:
						DeathEffect();
					
						if ((logic_timer > 30) || ((logic_timer > 1.0f) && (InputPressComplete())))
						{
							ui_manager[(int)UILayerTypes.FRONT].DestroyType(UIElementType.FLASHY_TEXT_LARGE);
							pause_state = 0;
							pause_timer = 0;
							sub_state = (int)GameSubState.DEAD;
							AddScoreToScoreboard(score, world_num);
							grid.DestroyRowRange(0, 18, 0, false);
						}
						break;
					
					// Spawn blocks
					case LogicState.SPAWN:
						// Add chain bonus if there was one
						if ((!mode_zen) && (!mode_tutorial))
						{
							if (chain_active)
							{
								if (chain_count > 0)
								{
									// Chains are timed over the whole turn here: chain_timer is
									// clamped to 1.49–21.5 s and bonus_1 is CHAIN_SPEED_BONUS ×
									// (int)(21.5 - t). That gives 20× at the fastest, 11× at 10 s
									// and 0 at 21.5 s.
									chain_timer = Mathf.Clamp(chain_timer, 1.49f, 21.5f);
									int bonus_1 = CHAIN_SPEED_BONUS * (int)(21.5f - chain_timer);
									int bonus_2 = CHAIN_SCORE * chain_count;
							
									AddFlashyTextChain(chain_count);
									AddNonComboScore(bonus_1 + bonus_2);
								}
								chain_count++;
							}
							else
							{
								chain_count = 0;
							}
						
							chain_timer = 0;
							chain_active = false;
						}
					
						if (!mode_tutorial)
						{
							if (mode_zen)
							{						
								// In zen mode the spawn difficulty comes from how much free space
								// is left at the top.
								grid.SpawnHanging(GetZenDifficulty(grid.TopClearRow(false)));
							}
							else
							{
								// Show the popup if you are close to loss
								if (grid.TopClearRow(false) < 2)
								{
									// DANGER is shown at every spawn while fewer than two top rows
									// are clear.
									int popup = AddFlashyTextSmall(0, -300, "", "DANGER!", 4000, 1.5f);
									ui_manager[(int)UILayerTypes.FRONT].ui_element[popup].tex_index = 2;
								
									// Remind combo bomb in last popup
									if (tutorial_popup[(int)TutorialPopup.THREEROW] && tutorial_popup[(int)TutorialPopup.DANGER] && (grid.TopClearRow(false) < 2) && (combo_meter >= combo_meter_goal) && (!tutorial_popup[(int)TutorialPopup.THREEROWREMIND]))
									{
										ShowTutorialPopup((int)TutorialTip.TYPE_COMBO, "3-ROW REMINDER", "DANGER IS NEAR", "THE METER IS FULL", "TIME FOR A BOMB");
										tutorial_popup[(int)TutorialPopup.THREEROWREMIND] = true;
									}
								
									if (!tutorial_popup[(int)TutorialPopup.DANGER])
									{
										ShowTutorialPopup(-1, "DANGER", "THE GAME IS OVER", "IF THE TOP ROW", "IS BLOCKED");
										tutorial_popup[(int)TutorialPopup.DANGER] = true;
									}
								}
								grid.SpawnHanging(Mathf.Min(grid.easy_spawn.Length-1, world_num-1));
							}
						}
						// The tutorial spawns nothing here and is never saved. Every mode returns
						// to the player's turn with fresh movability and input.
						player_move_done = false;
						gp_logic_state = LogicState.PLAYER;
						grid.MarkMoveableBlocks();
						ResetPress();
					
						if (!mode_tutorial) SaveGridState();
						
						break;
				}
			}
		}
	}
}
