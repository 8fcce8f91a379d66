/*
 * Implements one pooled on-screen UI element whose type field picks both its per-frame animation
 * in Update and its rendering in Draw. Create sets position, type and strings, then Initialize
 * revives the element, resets every animation scalar and, for three types, plays an entry sound.
 * Each Update moves alpha toward 1 while fade_in is set, or toward 0 otherwise, and clears alive
 * once alpha has reached 0 after FadeAndDie. Draw does nothing at alpha 0. All the drawing helpers
 * read the shared alpha and anim_state fields and emit quads and strings through the owning RGame.
 * Buttons register pointer hover by writing game.mouse_menu_selection from TestMouseInRect while
 * they are drawn.
 */
using UnityEngine;

namespace Ralvelia {
	/// <summary>
	/// A new instance stays dead until Create is called. Create can be called again on the same
	/// instance to turn it into any other type, because Create and Initialize overwrite every field
	/// that drives Update and Draw except tex_index-dependent caller setup, which Initialize
	/// zeroes.
	/// </summary>
	public class UIElement
    {
		public const float LB_WIDTH = 600f;
        /// <summary>
        /// LB_WIDTH and LB_HEIGHT size each leaderboard row. LB_HEIGHT is also the vertical step
        /// between rows. LB_WIDTH sets how far the right-aligned extra text sits from the row
        /// centre: 600*0.5-15 = 285.
        /// </summary>
        public const float LB_HEIGHT = 55.555557f;
        public const float ACH_WIDTH = 700f;
        public const float ACH_HEIGHT = 40f;
        /// <summary>
        /// ITEM_WIDTH and MINOR_WIDTH are the full widths that DrawItem and DrawMinorItem ease
        /// toward as alpha rises. Many layouts also reuse MINOR_WIDTH (100) as a row step and as
        /// the slide distance of a dying menu, so changing it moves more than button widths.
        /// </summary>
        public const float ITEM_WIDTH = 500f;
        public const float ITEM_HEIGHT = 40f;
        public const float MINOR_WIDTH = 100f;
        public const float MINOR_HEIGHT = 40f;
		
		/// <summary>
		/// Text heights passed to the RGame string calls are these base sizes times a scale. Each
		/// OFFSET value is 0.2 of its size (4.8/24 and 3.2/16) and is added to y times the same
		/// scale before drawing. For example, a small string at scale 1.3 is drawn 16*1.3 = 20.8
		/// tall with y shifted by 3.2*1.3 = 4.16.
		/// </summary>
		public const float LARGE_STRING = 24f;
		public const float SMALL_STRING = 16f;
		public const float LARGE_OFFSET = 4.8f;
		public const float SMALL_OFFSET = 3.2f;
		
		// parent class
		RGame game;
		
		// public general variables
		public int element_num;
		/// <summary>
		/// Selects the branch taken in Initialize, Update and Draw. A type with no case in Draw's
		/// switch still fades and animates in Update, but Draw renders nothing for it.
		/// </summary>
		public UIElementType type;
		public int sort;
		
		/// <summary>
		/// Set by Initialize and cleared by Update only when fade_die is set and alpha is already
		/// 0. Nothing in this class reads alive; it is only written here.
		/// </summary>
		public bool alive;
		public bool menu;
		public Vector2 position;
		public float rotation;
		/// <summary>
		/// Fade level from 0 to 1. It gates Draw and scales the alpha of almost everything drawn.
		/// Many drawers also derive a slide offset or an eased width from it, so a menu grows and
		/// slides while it fades.
		/// </summary>
		public float alpha;
		public int owner;

		/// <summary>
		/// fade_in picks the direction alpha moves in Update. fade_die marks that reaching 0 should
		/// clear alive. FadeAndDie sets fade_die and clears fade_in; Initialize restores fade_in
		/// true and fade_die false.
		/// </summary>
		public bool fade_in;
		public bool fade_die;
		/// <summary>
		/// Alpha change per unit of RGame.UI_FRAMETIME_ACTUAL. At the default 2 set by Initialize,
		/// a full fade in or out takes 0.5 of those units.
		/// </summary>
		public float fade_speed;
		
		/// <summary>
		/// General animation scalars whose meaning depends on type. In most types anim_state is a
		/// phase wrapped to 2π, anim_state2 is the 0..1 sine pulse derived from it, and anim_state3
		/// is a decaying flash. The others vary per case in Update. Several drawers also overwrite
		/// anim_state4, anim_state5 or anim_state6 during Draw, so those values are not stable
		/// between frames for those types.
		/// </summary>
		public float anim_state;
		public float anim_state2;
		public float anim_state3;
		public float anim_state4;
		public float anim_state5;
		public float anim_state6;
		public float anim_state7;
		
		/// <summary>
		/// Text slots filled by the Create overloads. Create clears all four to string.Empty first.
		/// Several drawers compare s1 against string.Empty to skip their optional upper label bar.
		/// </summary>
		public string display_string;
		public string display_string2;
		public string display_string3;
		public string display_string4;
		
		public bool unlocked;
		/// <summary>
		/// Countdown before an automatic FadeAndDie, in UI or game frame time depending on type.
		/// Initialize sets it to -1, which disables it. The flashy, tutorial and chain types tick
		/// it while it is above -1, but ACHIEVEMENT_TEXT ticks it only while it is above 0.
		/// </summary>
		public float death_timer;
		/// <summary>
		/// For ACHIEVEMENT_TEXT this is a one-shot request to play the unlock cue once alpha passes
		/// 0.5. For BANK_BUTTON it decides whether the button eases into view and takes hover.
		/// </summary>
		public bool flash;
		
		/// <summary>
		/// Palette slot for the small and large flashy texts and the tip image id for
		/// TUTORIAL_TEXT, where -1 draws no image. The circle helpers pass it as an atlas index.
		/// Initialize resets it to 0, so callers set it after Create.
		/// </summary>
		public int tex_index;
		/// <summary>
		/// Used by COMBO_NUMBER. counter1 is the count to reach and counter2 is the count shown so
		/// far, which Update raises one step per jump.
		/// </summary>
		public int counter1;
		public int counter2;
		/// <summary>
		/// Width of the bomb icon button in the combo meter and in the combo tutorial image.
		/// </summary>
		float combo_width = 10f;
		
		/// <summary>
		/// Subtitle bar geometry used by DrawSubTitle. The bar is drawn at y minus
		/// SUB_TITLE_OFFSET, and its width is SUB_TITLE_WIDTH+40 = 540.
		/// </summary>
		public float SUB_TITLE_OFFSET = 59f;
		public float SUB_TITLE_WIDTH = 500f;
		public float SUB_TITLE_HEIGHT = 23f;

		/// <summary>
		/// Only stores the game reference and marks the element dead. Type, strings and animation
		/// state keep their defaults until Create.
		/// </summary>
		public UIElement(RGame g) {
			game = g;
			
			alive = false;
		}
		
		/// <summary>
		/// Each string overload calls the base Create first, which blanks all four strings, and
		/// only then assigns its own. Reversing that order would wipe the strings it was given.
		/// </summary>
		public void Create(Vector2 pos, int e_num, int s, UIElementType ut, string s1) {
			Create(pos, e_num, s, ut);
			// extra
			display_string = s1;
		}
		
		public void Create(Vector2 pos, int e_num, int s, UIElementType ut, string s1, string s2) {
			Create(pos, e_num, s, ut);
			// extra
			display_string = s1;
			display_string2 = s2;
		}
		
		public void Create(Vector2 pos, int e_num, int s, UIElementType ut, string s1, string s2, string s3) {
			Create(pos, e_num, s, ut);
			// extra
			display_string = s1;
			display_string2 = s2;
			display_string3 = s3;
		}
		
		/// <summary>
		/// Sets placement and identity, blanks the strings, then runs Initialize, so it resets an
		/// element of any previous type. Initialize must run after type is assigned because its
		/// sound switch reads type.
		/// </summary>
		public void Create(Vector2 pos, int e_num, int s, UIElementType ut) {
			position = pos;
			type = ut;
			element_num = e_num;
			sort = s;
			
			display_string = string.Empty;
			display_string2 = string.Empty;
			display_string3 = string.Empty;
			display_string4 = string.Empty;
			
			Initialize();
		}

		/// <summary>
		/// Restores a fresh state: alive, alpha 0 fading in at speed 2, death timer off at -1, and
		/// all counters, anim scalars, rotation and tex_index zeroed. Values a caller needs for a
		/// type, such as anim_state7, flash, tex_index, counter1 or death_timer, must be set after
		/// Create, because this overwrites them.
		/// </summary>
		public void Initialize() {
			alive = true;
			menu = false;
			unlocked = true;
			alpha = 0;
			fade_in = true;
			fade_die = false;
			flash = false;
			
			counter1 = 0;
			counter2 = 0;
			
			fade_speed = 2f;
			
			anim_state = 0;
			anim_state2 = 0;
			anim_state3 = 0;
			anim_state4 = 0;
			anim_state5 = 0;
			anim_state6 = 0;
			anim_state7 = 0;
			
			tex_index = 0;
			
			rotation = 0;
			death_timer = -1;
			
			// Entry sounds for the two flashy texts and the main menu play here, once per Create.
			// Every other type stays silent until Update or Draw triggers something.
			switch (type) {
				default: break;
					
				case UIElementType.FLASHY_TEXT_SMALL:
					game.audio.PlayCuePitched(CueType.MENU_GEM, 0, 0.5f);
					break;
				
				case UIElementType.FLASHY_TEXT_LARGE:
					game.audio.PlayCuePitched(CueType.MENU_GEM_BIG, -0.1f, 0.6f);
					break;
				
				case UIElementType.MAIN_MENU:
					game.audio.PlayCuePitched(CueType.MENU_GEM_MENU, -0.2f, .7f);
					break;
			}
		}
		
		/// <summary>
		/// Runs once per UI frame. The fade step comes first so the type branches below see this
		/// frame's alpha. Most branches advance anim_state as a phase in radians by rate ×
		/// UI_FRAMETIME_RATIO, wrap it with % 2π, and map it to anim_state2 = 0.5 + 0.5·sin, a
		/// pulse from 0 to 1. At rate 0.1 and ratio 1, one full pulse takes about 63 frames.
		/// </summary>
		public void Update() {
			if (fade_in) {
				if (alpha < 1f)
					alpha = Mathf.Min(1f, alpha + fade_speed*RGame.UI_FRAMETIME_ACTUAL);
			}
			else {
				// When alpha reaches 0 on one frame, alive is cleared on the next Update, because
				// the else branch only runs once alpha is no longer above 0. Draw already skips
				// the element at alpha 0, so that last frame shows nothing either way.
				if (alpha > 0)
					alpha = Mathf.Max(0f, alpha - fade_speed*RGame.UI_FRAMETIME_ACTUAL);
				else
				if (fade_die && alive)
					alive = false;
			}
			
			switch (type) {
				case UIElementType.FLASHY_TEXT_SMALL:
					anim_state = (anim_state + 0.1f*RGame.UI_FRAMETIME_RATIO)%6.2831855f;
					anim_state2 = 0.5f+Mathf.Sin(anim_state)*0.5f;
				
					// anim_state4 holds the previous frame's alpha, so this fires only on the
					// frame alpha first reaches 1. It sets the flash (anim_state3) and the burst
					// (anim_state6) to 1, shakes the camera and plays the impact cues. If alpha
					// later drops below 1 and returns, it fires again.
					if (alpha >= 1 && anim_state4 < 1) {
						anim_state3 = 1;
						anim_state6 = 1;
						
						game.camera.PlayShake(CameraShakeType.POWER_0, 1.25f);
						
						game.audio.PlayCuePitched(CueType.MENU_GEM_SMALL, 0, 0.7f);
						game.audio.PlayCuePitched(CueType.MENU_GEM_SMALL_ADD, -0.1f, 0.5f);
					}
					// Stored after the check above, so that check compares against the previous
					// frame's alpha rather than the current one.
					anim_state4 = alpha;
					
					
					// Both flashes then decay linearly: anim_state3 over 1 unit of UI frame time
					// and anim_state6 over 2.
					anim_state3 = Mathf.Max(0,anim_state3-RGame.UI_FRAMETIME_ACTUAL);
					anim_state6 = Mathf.Max(0,anim_state6-RGame.UI_FRAMETIME_ACTUAL*0.5f);
				
					// A death_timer of -1 means no auto-dismiss. Once set, it counts down and
					// clamps at 0, and the frame it reaches 0 starts the fade. Because the clamp
					// holds it at 0, FadeAndDie is called again on each later frame, which only
					// reasserts the same two flags.
					if (death_timer > -1) {
						death_timer = Mathf.Max(0, death_timer - RGame.UI_FRAMETIME_ACTUAL);
						if (death_timer == 0)
							FadeAndDie();
					}
					break;
					
				case UIElementType.FLASHY_TEXT_LARGE:
					anim_state = (anim_state + 0.1f*RGame.UI_FRAMETIME_RATIO)%6.2831855f;
					anim_state2 = 0.5f+Mathf.Sin(anim_state)*0.5f;
					
					if (alpha >= 1 && anim_state4 < 1) {
						anim_state3 = 1;
						anim_state6 = 1;
						
						// Shake strength and sound volume scale with anim_state7, which Initialize
						// zeroes, so the caller sets it after Create; at 0 the shake and volumes
						// are 0. With anim_state7 = 1, add = (1-0.8)*0.5 = 0.1, which gives
						// pitches -0.15, 0 and -0.2 and a shake of 1.5.
						game.camera.PlayShake(CameraShakeType.POWER_1, anim_state7*anim_state7*1.5f);
						
						float add = (anim_state7 - 0.8f) * 0.5f;
						game.audio.PlayCuePitched(CueType.MENU_GEM_LARGE, -0.2f+add*0.5f, 0.9f * anim_state7);
						game.audio.PlayCuePitched(CueType.MENU_GEM_LARGE_ADD, -0.1f+add, 0.7f * anim_state7);
						game.audio.PlayCuePitched(CueType.MENU_GEM_LARGE_ADD, -0.1f-add, 0.8f * anim_state7);
					}
					anim_state4 = alpha;
					
					// These decays are slower than in the small variant: anim_state3 fades over 2
					// units and anim_state6 over about 3.3.
					anim_state3 = Mathf.Max(0,anim_state3-RGame.UI_FRAMETIME_ACTUAL*0.5f);
					anim_state6 = Mathf.Max(0,anim_state6-RGame.UI_FRAMETIME_ACTUAL*0.3f);
					
					if (death_timer > -1) {
						death_timer = Mathf.Max(0, death_timer - RGame.UI_FRAMETIME_ACTUAL);
						if (death_timer == 0)
							FadeAndDie();
					}
					break;
					
				// These two types share only the pulse, a flash decay and the death timer. They
				// play no impact effect on arrival.
				case UIElementType.FLASHY_TEXT:
				case UIElementType.FLASHY_TEXT_WIDE:
					anim_state = (anim_state + 0.1f*RGame.UI_FRAMETIME_RATIO)%6.2831855f;
					anim_state2 = 0.5f+Mathf.Sin(anim_state)*0.5f;
				
					anim_state3 = Mathf.Max(0,anim_state3-RGame.UI_FRAMETIME_ACTUAL);
					
					if (death_timer > -1) {
						death_timer = Mathf.Max(0, death_timer - RGame.UI_FRAMETIME_ACTUAL);
						if (death_timer == 0)
							FadeAndDie();
					}
					break;
					
				// Here anim_state3 acts as a start delay. While it is positive it pins alpha at 0,
				// undoing the fade step above, and it counts down on game FRAMETIME rather than UI
				// frame time, so the banner waits out the delay before appearing. After the delay,
				// flash plays the unlock cue once, as alpha crosses 0.5.
				case UIElementType.ACHIEVEMENT_TEXT:
					if (anim_state3 > 0) {
						alpha = 0;
						anim_state3 = Mathf.Max(0,anim_state3-RGame.FRAMETIME_ACTUAL);
					}
					else {
						if (flash && alpha > 0.5f) {
							flash = false;
							game.audio.PlayCue(CueType.UNLOCK_ACHIEVEMENT);
						}
						
						anim_state = (anim_state + 0.1f*RGame.FRAMETIME_RATIO)%6.2831855f;
						anim_state2 = 0.5f+0.5f*Mathf.Sin(anim_state);
						
						// Unlike the other types, this timer only ticks while it is above 0, so
						// both -1 and 0 mean no auto-dismiss. It also uses game frame time.
						if (death_timer > 0) {
							death_timer = Mathf.Max(0, death_timer - RGame.FRAMETIME_ACTUAL);
							if (death_timer <= 0)
								FadeAndDie();
						}
					}
					break;
					
				// Slower pulse: 0.05 per frame gives a period of about 126 frames at ratio 1.
				case UIElementType.COMBO_METER:
					anim_state = (anim_state + 0.05f*RGame.UI_FRAMETIME_RATIO)%6.2831855f;
					anim_state2 = 0.5f+Mathf.Sin(anim_state)*0.5f;
				
					float old_meter_level = anim_state3;
					// anim_state3 becomes the fill fraction combo_meter / combo_meter_goal, capped
					// at 1. The float cast avoids integer division; for example, 30 of 50 gives
					// 0.6. Any rise over last frame's fill resets the anim_state4 gain glow to 1,
					// and the glow then decays over 2 units.
					anim_state3 = Mathf.Min(1f, (float)game.combo_meter / game.combo_meter_goal);
					if (anim_state3 > old_meter_level)
						anim_state4 = 1f;
					else
						anim_state4 = Mathf.Max(0, anim_state4-RGame.UI_FRAMETIME_ACTUAL*0.5f);
					
					// anim_state5 chases the fill by 5% per Update call. This step is not scaled
					// by frame time, so it lags the true fill. After a jump from 0 to 1 it reaches
					// about 0.64 in 20 calls.
					anim_state5 = anim_state5*0.95f+anim_state3*0.05f;
					
					// anim_state6 only decays here. It lights the glow DrawComboMeter draws behind
					// the meter bar.
					anim_state6 = Mathf.Max(0,anim_state6-RGame.UI_FRAMETIME_ACTUAL);
				    break;
					
				case UIElementType.MAIN_MENU:
					anim_state = (anim_state + 0.03f*RGame.UI_FRAMETIME_RATIO)%6.2831855f;
					anim_state2 = 0.5f+Mathf.Sin(anim_state)*0.5f;
				
					// This is the same once-per-arrival trigger as the flashy texts, but it keys
					// on anim_state5 as the previous frame's alpha. anim_state3 becomes the shine
					// pulse that DrawSlydris reads, and it decays over 1 unit.
					if (alpha >= 1 && anim_state5 < 1) {
						anim_state3 = 1;
						game.camera.PlayShake(CameraShakeType.POWER_2, 1.5f);
						game.audio.PlayCuePitched(CueType.MENU_GEM_MAIN, -0.5f, 0.9f);
						game.audio.PlayCuePitched(CueType.MENU_GEM_MAIN_ADD, -0.5f, 0.9f);
						game.audio.PlayCuePitched(CueType.MENU_GEM_LARGE_ADD, -0.0f, 0.8f);
					}
					anim_state5 = alpha;
				
					anim_state3 = Mathf.Max(0,anim_state3-RGame.UI_FRAMETIME_ACTUAL);
				    break;
					
				case UIElementType.MODE_SELECT:
				case UIElementType.ZEN_SELECT:
				case UIElementType.PAUSE_MENU:
				case UIElementType.DEATH_MENU:
				case UIElementType.OPTIONS_MENU:
				case UIElementType.HOW_TO_PLAY:
				case UIElementType.CREDITS:
				case UIElementType.ACHIEVEMENTS:
				case UIElementType.LEADERBOARD_MENU:
				case UIElementType.MORE_GAMES_MENU:
					// Full-screen menus use the slowest pulse, 0.03 per frame, a period of about
					// 209 frames at ratio 1. Their anim_state3 is only a decaying flash.
					anim_state = (anim_state + 0.03f*RGame.UI_FRAMETIME_RATIO)%6.2831855f;
					anim_state2 = 0.5f+Mathf.Sin(anim_state)*0.5f;
				
					anim_state3 = Mathf.Max(0,anim_state3-RGame.UI_FRAMETIME_ACTUAL);
				    break;
					
				case UIElementType.GAMEPLAY_INFO:
					anim_state = (anim_state + 0.05f*RGame.UI_FRAMETIME_RATIO)%6.2831855f;
					anim_state2 = 0.5f+Mathf.Sin(anim_state)*0.5f;
				
					anim_state3 = Mathf.Max(0,anim_state3-RGame.UI_FRAMETIME_ACTUAL);
					// anim_state6 here is the glow around the score box that DrawSimpleDataBig
					// draws.
					anim_state6 = Mathf.Max(0,anim_state6-RGame.UI_FRAMETIME_ACTUAL*0.5f);
				    break;
					
				case UIElementType.COMBO_NUMBER:
					// Shows a count stepping up toward counter1; nothing happens while counter1 is
					// 0. anim_state is a jump timer that drains over 0.25 units. Each time it
					// empties while counter2 < counter1, counter2 goes up by one and a new jump
					// starts with anim_state at 1 and glow anim_state2 at 0. The first jump begins
					// at once because anim_state starts at 0.
					if (counter1 > 0) {
						float old_s = anim_state;
						anim_state = Mathf.Max(0, anim_state-RGame.UI_FRAMETIME_ACTUAL*4f);
						anim_state2 = Mathf.Max(0, anim_state2-RGame.UI_FRAMETIME_ACTUAL*0.5f);
						anim_state3 = Mathf.Max(0, anim_state3-RGame.UI_FRAMETIME_ACTUAL*2);
						
						// check if jump time
						if (counter1 > counter2) {
							if (anim_state <= 0) {
								counter2 ++;
								anim_state = 1;
								anim_state2 = 0;
							}
						}
						else
							if (old_s != anim_state) 
								anim_state2 = 1;
						
						// anim_state3, the digit visibility, stays at 1 while a jump or glow is
						// active. Once both settle it decays to 0 over 0.5 units.
						if (anim_state > 0 || anim_state2 > 0)
							anim_state3 = 1;
					}
				    break;
					
				case UIElementType.BANK_BUTTON:
					anim_state = (anim_state + 0.05f*RGame.UI_FRAMETIME_RATIO)%6.2831855f;
					anim_state2 = 0.5f+Mathf.Sin(anim_state)*0.5f;
				
					anim_state3 = Mathf.Max(0,anim_state3-RGame.UI_FRAMETIME_ACTUAL*2);
					
					// anim_state5 is this button's own visibility. It eases toward 1 while flash
					// is set and toward 0 otherwise, over 0.5 units either way. DrawBankButton
					// swaps it in for alpha.
					if (flash) {
						if (anim_state5 < 1) {
							anim_state5 = Mathf.Min(1, anim_state5+RGame.UI_FRAMETIME_ACTUAL*2);
						}
					}
					else
						anim_state5 = Mathf.Max(0, anim_state5-RGame.UI_FRAMETIME_ACTUAL*2);
				    break;
					
				case UIElementType.TUTORIAL_TEXT:
					case UIElementType.FLASHY_TEXT_CHAIN:
					anim_state = (anim_state + 0.05f*RGame.UI_FRAMETIME_RATIO)%6.2831855f;
					anim_state2 = 0.5f+Mathf.Sin(anim_state)*0.5f;
					
					// The anim_state3 highlight holds until the text is fully faded in or is
					// dying, so a flash set by the caller is not used up during the fade-in.
					if (alpha >= 1 || fade_die)
						anim_state3 = Mathf.Max(0,anim_state3-RGame.UI_FRAMETIME_ACTUAL);
					
					if (death_timer > -1) {
						death_timer = Mathf.Max(0, death_timer - RGame.UI_FRAMETIME_ACTUAL);
						if (death_timer == 0)
							FadeAndDie();
					}
				    break;
				
				default:
					anim_state = (anim_state + 0.05f*RGame.UI_FRAMETIME_RATIO)%6.2831855f;
					anim_state2 = 0.5f+Mathf.Sin(anim_state)*0.5f;
					
					anim_state3 = Mathf.Max(0,anim_state3-RGame.UI_FRAMETIME_ACTUAL);
				    break;
			}
		}
		
		/// <summary>
		/// Starts the fade-out. alive clears in Update one frame after alpha reaches 0. It only
		/// sets two flags, so calling it more than once changes nothing further.
		/// </summary>
		public void FadeAndDie() {
			fade_die = true;
			fade_in = false;
		}
		
		public void Draw() {
			// Dispatches on type only while alpha is above 0. Types without a case draw nothing.
			if (alpha > 0) {
				switch (type) {
					case UIElementType.MAIN_MENU:
						DrawMainMenu();
						break;
						
					case UIElementType.MODE_SELECT:
						DrawModeSelect();
						break;
						
					case UIElementType.ZEN_SELECT:
						DrawZenSelect();
						break;
						
					case UIElementType.GAMEPLAY_INFO:
						DrawGameplayInfo();
						break;
						
					case UIElementType.ACHIEVEMENT_TEXT:
						DrawAchievementText(display_string, display_string2, position);
						break;
						
					case UIElementType.FLASHY_TEXT:
						DrawFlashyText(display_string, display_string2, position);
						break;
						
					case UIElementType.FLASHY_TEXT_LARGE:
						DrawFlashyTextLarge(display_string, display_string2, position);
						break;
						
					case UIElementType.FLASHY_TEXT_SMALL:
						DrawFlashyTextSmall(display_string, display_string2, position);
						break;
						
					case UIElementType.FLASHY_TEXT_WIDE:
						// Slide offset used by this and most menu drawers: (1-alpha)² times -100
						// while appearing, or +100 (MINOR_WIDTH) while dying. At alpha 0.5 that is
						// -25 on the way in and +25 on the way out, and the offset reaches 0 at
						// full alpha.
						anim_state4 = (1-alpha)*(1-alpha);
						Vector2 spacer1 = Vector2.right * (anim_state4 * (!fade_die ? -100 : MINOR_WIDTH));
						
						DrawCreditSmall(position+spacer1, display_string, display_string2, 750, false);
						break;
						
					case UIElementType.COMBO_METER:
						DrawComboMeter();
						break;
						
					case UIElementType.PAUSE_BUTTON:
						DrawPauseButton();
						break;
						
					case UIElementType.PAUSE_MENU:
						DrawPauseMenu();
						break;
						
					case UIElementType.DEATH_MENU:
						DrawDeathMenu();
						break;
						
					case UIElementType.CREDITS:
						DrawCredits();
						break;
						
					case UIElementType.OPTIONS_MENU:
						DrawOptionsMenu();
						break;
						
					case UIElementType.MORE_GAMES_MENU:
						DrawMoreGamesMenu();
						break;
						
					case UIElementType.HOW_TO_PLAY:
						DrawHowToPlay();
						break;
						
					case UIElementType.ACHIEVEMENTS:
						DrawAchievements();
						break;
						
					case UIElementType.HELP_SCREEN:
						DrawHelpScreen();
						break;
						
					case UIElementType.CONFIRM:
						DrawConfirm();
						break;
						
					case UIElementType.LEADERBOARD_MENU:
						DrawLeaderboardMenu();
						break;
						
					case UIElementType.COMBO_NUMBER:
						DrawComboNumber();
						break;
						
					case UIElementType.BANK_BUTTON:
						DrawBankButton();
						break;
						
					case UIElementType.TUTORIAL_TEXT:
						DrawTutorialText();
						break;
						
					case UIElementType.FLASHY_TEXT_CHAIN:
						DrawFlashyTextChain();
						break;
				}
			}
		}
		
		public void DrawBankButton() {
			// Hover is registered only while flash is set and the element is not dying. The label
			// is "DROP", or "FINISH" in survival mode.
			if (!fade_die) {
				if (flash) {
					TestMouseInRect(position, 400, 50, 2);
				}
			}
			
			bool highlight = game.menu_selection == 2;

			float old_alpha = alpha;
			// Every helper reads alpha, so the button is drawn at anim_state5 by swapping it in
			// here. The real alpha is restored at the end so that Update's fade continues from its
			// own value. Without flash, selection 99 is passed instead of 2, so the button looks
			// selected only if menu_selection equals 99.
			alpha = anim_state5;
			
			SelectAndDrawMinorItemSmall (!game.mode_survival ? "DROP" : "FINISH", position, !flash ? 99 : 2, false);
			
			// Press burst. The bar height 40*(2-anim_state3) grows from 40 to 80 as its alpha
			// anim_state3 fades.
			if (anim_state3 > 0) {
				Color c = game.C_blocks2[0];
				c.a = anim_state3;
				
				DrawPureBarCenter (position, 40f*(2f-anim_state3), MINOR_WIDTH, c, 13);
			}
			
			alpha = old_alpha;
		}
		
		public void DrawPauseButton() {
			// Hover is taken only when no tutorial or popup is showing, the pause fade has
			// finished (pause_fade <= 0), the level is not dying and the element is not fading
			// out. A tutorial or popup also draws the icon dimmed.
			bool fade = game.mode_tutorial || game.showing_popup;
			
			if (!fade && !fade_die) {
				if (game.pause_fade <= 0) {
					if (game.gp_logic_state != LogicState.LEVEL_DYING) {
						TestMouseInRect(position, 70, 60, 1);
					}
				}
			}
			
			bool highlight = game.menu_selection == 1;
			
			int old_index = game.quadIndex;
			DrawItemCustom((int)AtlasIndex.ICON_PAUSE, position, 10, highlight, fade);
			
			// Only quads written since old_index are scaled by 0.65 about position, so the scale
			// affects this button alone. It is skipped when the ipad flag is set.
			if (!UnityManager.ipad)
				game.ScalePreviousQuads(old_index, position, 0.65f);
		}

		/// <summary>
		/// Draws the bomb button and the vertical charge meter below it. It reads anim_state3
		/// (fill), anim_state4 (gain glow), anim_state5 (smoothed fill) and anim_state6 (flash)
		/// from Update. The button takes hover only when the meter is full and is drawn dimmed
		/// otherwise; pulsing marks menu selection 0.
		/// </summary>
		public void DrawComboMeter() {
			Vector2 tmp_position = position;
			bool highlight = anim_state3 < 1;
			
			if (!highlight) {
				if (!fade_die && !game.paused) {
					if (game.gp_logic_state != LogicState.LEVEL_DYING)
						TestMouseInRect(tmp_position, 70, 60, 0);
				}
			}

			bool pulsing = game.menu_selection == 0;
			
			Color c;
			int old_index = game.quadIndex;
			// While the bomb is active, each of these colours is a fresh random blend every frame,
			// so the bar and glows flicker.
			if (game.combo_bomb_active) {
				// draw variable-width bar
				c = Color.Lerp(game.C_blocks1[0], game.C_blocks2[0], Random.Range(0f, 1f));
				c.a = alpha;
				
				DrawPureBarCenter(tmp_position, 70, combo_width, c, (int)AtlasIndex.BLOCK_FADEOUT_LARGE);
			}
			
			DrawItemCustom((int)AtlasIndex.ICON_3ROWBOMB, tmp_position, combo_width, pulsing, highlight);
			
			if (game.combo_bomb_active) {
				// draw variable-width bar
				c = Color.Lerp(game.C_blocks1[0], game.C_blocks2[0], Random.Range(0f, 1f));
				c.a = alpha*(0.5f+0.2f*anim_state2);
				
				game.DrawQuadUI(tmp_position, 25, 25, c, alpha, (int)AtlasIndex.ICON_3ROWBOMB);
				game.DrawQuadUI(tmp_position, 35, 35, c, c.a, (int)AtlasIndex.CIRCLE_GRADIENT_DARK);
			}
			
			if (!UnityManager.ipad)
				game.ScalePreviousQuads(old_index, tmp_position, 0.65f);
			
			// small_amt is the meter length, and the meter origin is moved past the button by that
			// length plus a margin. Without the ipad flag the y shift is 860+48 = 908 and the
			// length is 860. With iphone5 both grow by 130, to a length of 990, and the width
			// shrinks to 26.68*0.85 ≈ 22.68.
			float small_amt = (!UnityManager.ipad ? 860 : 780);
			tmp_position.y += small_amt + (!UnityManager.ipad ? 48 : 80);
			
			float width = (!UnityManager.ipad ? 26.68f : 40);
			if (UnityManager.iphone5) {
				small_amt += 130;
				tmp_position.y += 130;
				tmp_position.x += 13;

				width *= 0.85f;
			}

			if (anim_state6 > 0) {
				// The flash glow is centred half a meter length from the origin and spans 2.5
				// lengths, so it covers the whole bar.
				game.DrawQuadUI(tmp_position-Vector2.up*(small_amt*0.5f), width + MINOR_WIDTH, small_amt*2.5f, game.C_blocks2[0], anim_state6*alpha, (int)AtlasIndex.CIRCLE_GRADIENT_LIGHT);
			}
			
			if (game.combo_bomb_active) {
				// draw variable-width bar
				c = Color.Lerp(game.C_blocks1[0], game.C_blocks2[0], Random.Range(0f, 1f));
				c.a = alpha;
				
				game.DrawBarVertical(tmp_position, width + 10, width + 10, small_amt, c, (int)AtlasIndex.BLOCK_FADEIN_GLOW1);
			}
			else {
				c = highlight ? game.C_bg1 : game.C_fg0;
				c.a = alpha;
				
				game.DrawBarVertical(tmp_position, width - 5, width - 5, small_amt, c, (int)AtlasIndex.BLOCK_FADEIN_LIGHT);
			}
			
			// draw charging window
			c = game.C_blocks0[0];
			// The gain glow anim_state4 tints the window, and its length is small_amt×fill; for
			// example, a fill of 0.6 on an 860 bar gives 516.
			c = Color.Lerp(c, game.C_blocks1[0], anim_state4);
			c.a = alpha*0.75f;
			// A full meter switches the fill texture from BLOCK_FADEIN_GLOW1 to BLOCK_FADEOUT_LARGE.
			if (anim_state3 >= 1)
				game.DrawBarVertical(tmp_position, width - 12, width - 12, small_amt*anim_state3, c, (int)AtlasIndex.BLOCK_FADEOUT_LARGE);
			else
				game.DrawBarVertical(tmp_position, width - 12, width - 12, small_amt*anim_state3, c, (int)AtlasIndex.BLOCK_FADEIN_GLOW1);
			
			// draw charging area
			c = Color.Lerp(game.C_blocks0[0], game.C_blocks1[0], anim_state2);
			c = Color.Lerp(c, game.C_blocks2[0], anim_state4);
			c.a = alpha;
			
			// The thin inner core follows the smoothed anim_state5, so it visibly trails the
			// window after a gain.
			game.DrawBarVertical(tmp_position, width*0.38f, width*0.38f, small_amt*anim_state5, c, (int)AtlasIndex.BLOCK_FADEOUT_LARGE);
			
			// pulse is pulse_grid/15. Its alpha factor 1.1-|1-2·pulse| peaks at 1.1 when pulse is
			// 0.5 and falls to 0.1 at 0 or 1, so the sweeping streak is brightest mid-sweep. It
			// turns to the C_blocks3 colour when the meter is full.
			float pulse = (game.pulse_grid / 15f);
			c = !(anim_state3 >= 1) ? game.C_blocks2[0] : game.C_blocks3[0];
			c.a = (1.1f-Mathf.Abs(1-(pulse*2))) * alpha;
			game.DrawBarVertical(tmp_position, width - 10, width - 10, small_amt*anim_state5* pulse, c, (int)AtlasIndex.CIRCLE_GRADIENT_LIGHT2);
		}
		
		/// <summary>
		/// The banner width eases toward 750 as alpha rises, from a factor of 0.8 at alpha 0 to 1
		/// at alpha 1. The optional s1 label sits 42 above the main bar. At the end, all quads
		/// drawn since old_index are rotated by π/2 about the element's position, turning the whole
		/// banner sideways.
		/// </summary>
		public void DrawAchievementText(string s1, string s2, Vector2 pos) {
			int old_index = game.quadIndex;
			
			float max_size = 750*Mathfx.Sinerp(0.8f, 1f, alpha);
			
			anim_state4 = (1-alpha)*(1-alpha);
			pos.x += anim_state4 * (!fade_die ? -100 : MINOR_WIDTH);
			
			game.DrawQuadUI(pos, max_size*2.5f, max_size*0.25f, game.C_blocks2[1], Random.Range(0.4f, 0.5f)*alpha, (int)AtlasIndex.CIRCLE_GRADIENT_LIGHT);
			
			Color c = game.C_blocks0[1];
			c.a = alpha;
			if (s1 != string.Empty) {
				DrawPureBarCenter(pos - Vector2.up*42, 28f, max_size - 10f, c, (int)AtlasIndex.BLOCK_FADEOUT);
				DrawStringSmall(s1, pos - Vector2.up*44, 0.9f, UIElement.StringOffset.CENTER, game.C_bg0, alpha);
			}
			
			DrawPureBarCenter(pos, 33f, max_size, c, (int)AtlasIndex.BLOCK_FADEOUT);

			c = Color.Lerp(game.C_blocks2[1], game.C_blocks3[1], anim_state2);
			c.a = alpha;
			DrawPureBarCenter(pos, 26f, max_size, c, (int)AtlasIndex.BLOCK_FADEOUT);
			
			DrawStringSmall(s2, pos, 1f, UIElement.StringOffset.CENTER, game.C_bg0, alpha);
			
			game.RotatePreviousQuads(old_index, position, Mathf.PI*0.5f);
		}
		
		public void DrawFlashyText(string s1, string s2, Vector2 pos) {
			// Layers from back to front: a flickering glow, an outline, the body, a shine, a
			// gradient, then s2 in large text. The width eases toward 550 from 85% of it.
			float max_size = 550*Mathfx.Sinerp(0.85f, 1f, alpha);
			
			anim_state4 = (1-alpha)*(1-alpha);
			pos.x += anim_state4 * (!fade_die ? -100 : MINOR_WIDTH);
			
			Color c = game.C_blocks2[0];
			c.a = alpha*alpha*Random.Range(0.85f, 1f);
			game.DrawQuadUI(pos, max_size*1.2f, max_size*0.12f, c, c.a, (int)AtlasIndex.CIRCLE_GRADIENT_LIGHT);
			
			c = game.C_fg0;
			c.a = alpha;
			
			DrawPureBarCenter(pos, 44, max_size, c, (int)AtlasIndex.BLOCK_FADEOUT);
			
			c = game.C_blocks0[0];
			c.a = alpha;
			
			DrawPureBarCenter(pos, 38, max_size, c, (int)AtlasIndex.BLOCK_FADEOUT);
			
			c = game.C_white;
			c.a = alpha*0.75f;
			DrawPureBarCenter(pos, 30, max_size, c, (int)AtlasIndex.BLOCK_SHINE2);

			c = game.C_blocks2[0];
			c.a = alpha;
			DrawPureBarCenter(pos, 27, max_size, c, (int)AtlasIndex.BLOCK_FADEIN_G_UP2);
			
			DrawStringLarge(s2, pos, 1f, UIElement.StringOffset.CENTER, game.C_bg0, alpha);
		}
		
		public void DrawFlashyTextLarge(string s1, string s2, Vector2 pos) {
			// The width eases only while dying. While appearing, everything is scaled by mult =
			// anim_state7 × (1 + (1 - alpha²)), so the banner starts at twice its size and shrinks
			// into place; with anim_state7 1 and alpha 0.5, mult is 1.75. While dying, mult stays
			// at anim_state7. anim_state5 is overwritten here on each draw.
			float max_size = 450*(fade_die ? Mathfx.Sinerp(0.9f, 1f, alpha) : 1f);

			anim_state5 = 1-alpha*alpha;
			float mult = (anim_state7) * (1f+(fade_die ? 0 : 1*anim_state5));

			Color c;
			if (anim_state3 > 0) {
				// tex_index picks the palette slot for the arrival glow, so it must be a valid
				// index into C_blocks2.
				c = game.C_blocks2[tex_index];
				c.a = anim_state3*anim_state3*Random.Range(0.8f, 1f);
				game.DrawQuadUI(pos, max_size*1.5f, max_size*0.35f, c, c.a, (int)AtlasIndex.CIRCLE_GRADIENT_LIGHT);
			}
			
			c = Color.Lerp(game.C_blocks0[2], game.C_blocks1[2], anim_state3);
			c.a = alpha;
			
			if (s1 != string.Empty) {
				DrawPureBarCenter(pos - Vector2.up*55*mult, 30f*mult, max_size*mult, c, (int)AtlasIndex.BLOCK_FADEOUT);
				DrawStringSmall(s1, pos - Vector2.up*62*mult, 1*mult, UIElement.StringOffset.CENTER, game.C_bg0, alpha);
			}
			
			DrawPureBarCenter(pos, 54*mult, max_size*mult, c, (int)AtlasIndex.BLOCK_FADEOUT);
			
			c = Color.Lerp(game.C_blocks0[0], game.C_blocks2[0], anim_state3);
			c.a = alpha;
			DrawPureBarCenter(pos, 48*mult, max_size*mult, c, (int)AtlasIndex.BLOCK_FADEOUT);
			
			c = Color.Lerp(game.C_blocks1[0], game.C_blocks2[0], anim_state2);
			c.a = alpha;
			DrawPureBarCenter(pos, 44*mult, max_size*mult, c, (int)AtlasIndex.BLOCK_FADEIN_G_UP2);
			
			DrawStringLarge(s2, pos, 1.2f*mult, UIElement.StringOffset.CENTER, game.C_bg0, alpha);
			
			c = game.C_white;
			c.a = alpha*0.7f + 0.3f*anim_state3;
			DrawPureBarCenter(pos, 48*mult, max_size*mult, c, (int)AtlasIndex.BLOCK_SHINE2);

			// flash!
			if (anim_state6 > 0) {
				// The burst bar expands from 50 to 130 tall as anim_state6 decays from 1 to 0.
				c = game.C_blocks1[0];
				c.a = alpha*anim_state6;
				
				DrawPureBarCenter(pos, 50+80*(1-anim_state6), max_size*mult, c, (int)AtlasIndex.BLOCK_GRADIENT_IN);
			}			
		}
		
		public void DrawFlashyTextSmall(string s1, string s2, Vector2 pos) {
			// Same scaling as the large variant without anim_state7: mult is 2 at alpha 0 and 1 at
			// full alpha. The upper label and outer body use fixed palette slot 2, while the inner
			// layers use tex_index.
			float max_size = 400*(fade_die ? Mathfx.Sinerp(0.9f, 1f, alpha) : 1f);

			anim_state5 = 1-alpha*alpha;
			float mult = (1f+(fade_die ? 0 : 1*anim_state5));

			Color c;
			if (anim_state3 > 0) {
				c = game.C_blocks2[tex_index];
				c.a = anim_state3*anim_state3*Random.Range(0.8f, 1f);
				game.DrawQuadUI(pos, max_size*1.5f, max_size*0.35f, c, c.a, (int)AtlasIndex.CIRCLE_GRADIENT_LIGHT);
			}
			
			c = game.C_blocks0[2];
			c.a = alpha;
			if (s1 != string.Empty) {
				DrawPureBarCenter(pos - Vector2.up*50*mult, 28f*mult, max_size*mult, c, (int)AtlasIndex.BLOCK_FADEOUT);
				DrawStringSmall(s1, pos - Vector2.up*52*mult, 1*mult, UIElement.StringOffset.CENTER, game.C_bg0, alpha);
			}
			DrawPureBarCenter(pos, 44*mult, max_size*mult, c, (int)AtlasIndex.BLOCK_FADEOUT);
			
			c = Color.Lerp(game.C_blocks0[tex_index], game.C_blocks2[tex_index], anim_state3);
			c.a = alpha;
			DrawPureBarCenter(pos, 38*mult, max_size*mult, c, (int)AtlasIndex.BLOCK_FADEOUT);
			
			c = Color.Lerp(game.C_blocks2[tex_index], game.C_blocks3[tex_index], anim_state2);
			c.a = alpha;
			DrawPureBarCenter(pos, 34*mult, max_size*mult, c, (int)AtlasIndex.BLOCK_FADEIN_G_UP2);
			
			DrawStringLarge(s2, pos, 1f*mult, UIElement.StringOffset.CENTER, game.C_bg0, alpha);
			
			c = game.C_white;
			c.a = alpha*0.6f;
			DrawPureBarCenter(pos, 38*mult, max_size*mult, c, (int)AtlasIndex.BLOCK_SHINE2);
			
			// flash!
			if (anim_state6 > 0) {
				c = game.C_blocks1[tex_index];
				c.a = alpha*anim_state6;
				
				DrawPureBarCenter(pos, 40+60*(1-anim_state6), max_size*mult, c, (int)AtlasIndex.BLOCK_GRADIENT_IN);
			}			
		}
		
		public void DrawComboNumber() {
			// Draws only for counts above 1. Size grows 0.4 per step shown and doubles at the
			// start of each jump; for example, counter2 3 with anim_state 1 gives (1.2+1.2)·2 =
			// 4.8. Digit alpha (1-anim_state)·anim_state3 hides the number at the start of a jump
			// and reveals it as the jump timer runs out.
			if (counter1 > 1) {
				// draw string
				float big_amt = (1.2f + counter2*0.4f) * (1+anim_state);
				
				if (anim_state2 > 0) {
					game.DrawQuadUI(position, 300*big_amt, 40*big_amt, game.C_blocks1[0], anim_state2, (int)AtlasIndex.CIRCLE_GRADIENT_LIGHT);
					game.DrawQuadUI(position, 200*big_amt, 20*big_amt, game.C_blocks2[0], anim_state2, (int)AtlasIndex.CIRCLE_GRADIENT_LIGHT);
				}
				
				Color c = Color.Lerp(game.C_blocks1[0], game.C_blocks2[0], anim_state2*anim_state2);
				Color c2 = Color.Lerp(game.C_black, game.C_blocks0[0], 0.8f);

				DrawLargeNumber(counter2, position, big_amt, c, c2, (1-anim_state)*anim_state3);
				
				game.DrawQuadUI(position, 80*big_amt, 40*big_amt, game.C_blocks2[0], (1-anim_state)*anim_state3*0.2f, (int)AtlasIndex.CIRCLE_GRADIENT_LIGHT);
			}			
		}
		
		/// <summary>
		/// Builds glyph indices for one or two digits plus a trailing suffix glyph at index 10: 7
		/// becomes [7,10] and 42 becomes [4,2,10]. The start x moves left by (chars-1)·size·ratio,
		/// and each glyph advances 2·size·ratio, which centres the run on pos.
		/// </summary>
		public void DrawLargeNumber(int num, Vector2 pos, float scl, Color c, Color c2, float a) {
			float size = scl*LARGE_STRING;
			// Sprite scale is normalised to the height of glyph sprite BIG_0 so the digits render
			// LARGE_STRING tall.
			scl *= LARGE_STRING/game.atlas_sprite_size[(int)AtlasIndex.BIG_0].y;
			
			// convert to slydris text
			int num_chars = 0;
			int[] indices = new int[3];
			if (num >= 10) {
				num_chars = 2;
				indices[0] = num / 10;
				indices[1] = num % 10;
			}
			else {
				num_chars = 1;
				indices[0] = num;
			}
			
			// add letter
			indices[num_chars] = 10;
			num_chars ++;
			
			// set pos
			pos.x -= ((num_chars-1)*size*1f)*game.large_num_ratio[0];
			
			float size_iter = 2f*size*game.large_num_ratio[0];
			
			// draw chars
			for (int i = 0; i < num_chars; i ++) {
				// The shadow set at sprite base BIG_0_1 is drawn first so the main glyphs at base
				// BIG_0 sit on top.
				game.DrawSpriteUI(pos, scl, scl, c2, a, (int)AtlasIndex.BIG_0_1+indices[i]);
				game.DrawSpriteUI(pos, scl, scl, c, a, (int)AtlasIndex.BIG_0+indices[i]);
				
				pos.x += size_iter;
			}
		}
		
		public void DrawSlydris(Vector2 pos) {	
			// Overwrites anim_state6 with 1-alpha² on each draw. While appearing, the logo scales
			// from double size down to 1 (mult = 1+anim_state6). While dying, mult shrinks to 0.9
			// at alpha 0, and the glow quads shrink further through z_scl, to 0.63 at alpha 0.
			anim_state6 = 1-alpha*alpha;
			float mult = 1f+(fade_die ? -0.1f*(1-alpha)*(1-alpha)*(1-alpha) : 1*anim_state6);

			float z_scl = (fade_die ? Mathfx.Sinerp(0.7f, 1f, alpha) : 1)*mult;

			int old_index = game.quadIndex;
			// The shine layers show only during the anim_state3 arrival pulse, at full alpha, or
			// while fading out, so they are absent during the fade-in.
			bool shine = anim_state3 > 0 ||	alpha == 1 || fade_die;
			
			if (shine) {
				game.DrawQuadUI(pos, 400*z_scl, 150*z_scl, game.C_blocks0[0], alpha * (0.3f+0.2f*anim_state2), (int)AtlasIndex.CIRCLE_GRADIENT_LIGHT);
				
				game.DrawQuadUI(pos, 900*z_scl, 50*z_scl, game.C_blocks2[0], alpha * (0.4f+0.3f*anim_state2), (int)AtlasIndex.CIRCLE_GRADIENT_LIGHT);
				
				if (anim_state3 > 0) {
					game.DrawQuadUI(pos, 800, 200, game.C_blocks3[0], alpha * (0.7f*anim_state3), (int)AtlasIndex.CIRCLE_GRADIENT_LIGHT);
				}
			}
			
			// glow
			Color base_color = Color.Lerp(game.C_blocks1[0], game.C_blocks2[0], anim_state2);
			base_color.a = 0.6f+anim_state3*0.5f;
			
			game.DrawSpriteUI(pos, 0.333f*mult, 0.333f*mult, base_color, base_color.a * alpha, (int)AtlasIndex.SLYDRIS_3_GLOW);
			
			// bg
			base_color = Color.Lerp(game.C_black, game.C_white, 0.5f-anim_state2*0.2f);
			game.DrawSpriteUI(pos, 0.333f*mult, 0.333f*mult, base_color, alpha, (int)AtlasIndex.SLYDRIS_2);
			
			// fg
			base_color = game.C_white;
			base_color.a = 0.5f+0.5f*anim_state2 + 0.6f*anim_state3;
			game.DrawSpriteUI(pos, 0.333f*mult, 0.333f*mult, base_color, alpha, (int)AtlasIndex.SLYDRIS_3);

			// shine
			if (shine) {
				game.DrawQuadUI(pos, ITEM_WIDTH*z_scl, 25*z_scl, Color.white, alpha * (0.15f+0.1f*anim_state2), (int)AtlasIndex.CIRCLE_GRADIENT_LIGHT);
			}
			
			if (!UnityManager.ipad)
				game.ScalePreviousQuads(old_index, pos, 0.9f);
		}
		
		public void DrawGameplayInfo() {
			// Uses one of two layouts. Without the iphone5 flag, items sit ±width_width from
			// centre with the score between them, and all quads are rotated π/2 about position.
			// With iphone5, the panel moves up 524 and is left unrotated; width_width -160 flips
			// the sides, so LEVEL lands at +160 and CLEARED at -160.
			float width_width = (!UnityManager.ipad ? 295 : 285);
			Vector2 tmp_position = position;
			if (!UnityManager.iphone5) {
				
				int old_index = game.quadIndex;
				
				if (game.mode_tutorial) {
					if (UnityManager.ipad)
						DrawStringLarge("SLYDRIS TUTORIAL", tmp_position, 1, StringOffset.CENTER, game.C_bg2, alpha);
					else
						DrawStringLarge("SLYDRIS TUTORIAL", tmp_position, 0.8f, StringOffset.CENTER, game.C_fg0, alpha*0.5f);
				}
				else if (game.mode_zen) {
					if (UnityManager.ipad)
						DrawStringLarge("ZEN", tmp_position, 1, StringOffset.CENTER, game.C_bg2, alpha);
					else
						DrawStringLarge("ZEN", tmp_position, 0.8f, StringOffset.CENTER, game.C_fg0, alpha*0.5f);
					
					tmp_position.y += 20;
					tmp_position.x -= width_width;
					DrawSimpleData("MOVES", game.ConvertToScore(game.moves_made), tmp_position);
					
					tmp_position.x += width_width*2;
					// CLEARED shows blocks_cleared/10 with integer division, so 57 displays as 5.
					DrawSimpleData("CLEARED", game.ConvertToScore(game.blocks_cleared/10), tmp_position);
				}
				else {
					tmp_position.y += 20;
					tmp_position.x -= width_width;
					// Survival shows level as world-wave, for example 3-2. Other modes show the
					// world alone.
					if (game.mode_survival)
						DrawSimpleData("LEVEL", game.ConvertToScore(game.world_num)+"-"+game.wave_num.ToString(), tmp_position);
					else
						DrawSimpleData("LEVEL", game.ConvertToScore(game.world_num), tmp_position);
					
					tmp_position.x += width_width*2;
					DrawSimpleData("CLEARED", game.ConvertToScore(game.blocks_cleared/10), tmp_position);
					
					tmp_position.x -= width_width;
					// After LEVEL at -w and CLEARED at +w, stepping back by w centres the score;
					// with w 295 that is -295, +295, then 0.
					DrawSimpleDataBig("SCORE", game.ConvertToScore(game.score), tmp_position);
				}
				
				game.RotatePreviousQuads(old_index, position, Mathf.PI*0.5f);
			}
			else {
				tmp_position.y -= 524;
				
				width_width = -160;
				if (game.mode_tutorial) {
					tmp_position.y -= LARGE_STRING;
					DrawStringLarge("SLYDRIS TUTORIAL", tmp_position, 0.8f, StringOffset.CENTER, game.C_fg0, alpha*0.5f);
				}
				else if (game.mode_zen) {
					tmp_position.y -= LARGE_STRING;
					DrawStringLarge("ZEN", tmp_position, 0.8f, StringOffset.CENTER, game.C_fg0, alpha*0.5f);
					
					tmp_position.y = 564;
					tmp_position.x -= width_width;
					DrawSimpleData("MOVES", game.ConvertToScore(game.moves_made), tmp_position);
					
					tmp_position.x += width_width*2;
					DrawSimpleData("CLEARED", game.ConvertToScore(game.blocks_cleared/10), tmp_position);
				}
				else {
					DrawSimpleDataBig("SCORE", game.ConvertToScore(game.score), tmp_position);
					
					tmp_position.y = 564;
					tmp_position.x -= width_width;
					
					if (game.mode_survival)
						DrawSimpleData("LEVEL", game.ConvertToScore(game.world_num)+"-"+game.wave_num.ToString(), tmp_position);
					else
						DrawSimpleData("LEVEL", game.ConvertToScore(game.world_num), tmp_position);
					
					tmp_position.x += width_width*2;
					DrawSimpleData("CLEARED", game.ConvertToScore(game.blocks_cleared/10), tmp_position);
				}
			}
		}
		
		/// <summary>
		/// Three stacked 290-wide bars, 44, 38 and 33 tall from outside in, then the large label.
		/// The variant below uses block colours instead of foreground colours.
		/// </summary>
		public void DrawSimpleHeader(string s1, Vector2 pos) {
			Color c = game.C_bg2;
			c.a = alpha;
			DrawPureBarCenter(pos, 44f, 290f, c, (int)AtlasIndex.BLOCK_FADEOUT);
			
			c = game.C_fg1;
			c.a = alpha;
			DrawPureBarCenter(pos, 38f, 290f, c, (int)AtlasIndex.BLOCK_FADEOUT);

			c = game.C_fg2;
			c.a = alpha*1;
			DrawPureBarCenter(pos, 33f, 290f, c, (int)AtlasIndex.BLOCK_GRADIENT_DOWN);
			
			DrawStringLarge(s1, pos, 1f, UIElement.StringOffset.CENTER, game.C_bg0, alpha);
		}
		
		public void DrawSimpleHeader2(string s1, Vector2 pos) {
			Color c = game.C_blocks2[0];
			c.a = alpha;
			DrawPureBarCenter(pos, 44f, 290f, c, (int)AtlasIndex.BLOCK_FADEOUT);
			
			c = game.C_blocks0[0];
			c.a = alpha;
			DrawPureBarCenter(pos, 38f, 290f, c, (int)AtlasIndex.BLOCK_FADEOUT);

			c = game.C_bg0;
			c.a = alpha*1;
			DrawPureBarCenter(pos, 33f, 290f, c, (int)AtlasIndex.BLOCK_GRADIENT_DOWN);
			
			DrawStringLarge(s1, pos, 1f, UIElement.StringOffset.CENTER, game.C_bg0, alpha);
		}
		
		public void DrawSimpleData(string s1, string s2, Vector2 pos) {
			// Width is 265 with iphone5, 200 with ipad, otherwise 215. The ipad branch puts the
			// label in its own bar 43 above the value. The other branch moves 21 up and anchors
			// the label and value ±0.55 width from centre, which is ±118.25 at width 215, just
			// past the bar's 107.5 half-width.
			float num_width = (!UnityManager.iphone5 ? (UnityManager.ipad ? 200 : 215) : 265);
            
			// rather tough to read in gameplay ... ?
			Color c = game.C_bg2;
			c.a = alpha;
			if (UnityManager.ipad) {
				DrawPureBarCenter(pos - Vector2.up*43, 28f, num_width - 5f, c, (int)AtlasIndex.BLOCK_FADEOUT);
				
				DrawStringSmall(s1, pos - Vector2.up*43, 1f, UIElement.StringOffset.CENTER, game.C_fg2, alpha);
				
				Color c1 = game.C_fg0;
				c1.a = alpha*0.75f;
				DrawPureBarCenter(pos - Vector2.up*43, LARGE_STRING, num_width - 5f, c1, (int)AtlasIndex.BLOCK_GRADIENT_DOWN);
				
				DrawPureBarCenter(pos, 30f, num_width, c, (int)AtlasIndex.BLOCK_FADEOUT);
				
				c = game.C_bg0;
				c.a = alpha*1;
				DrawPureBarCenter(pos, 25f, num_width, c, (int)AtlasIndex.BLOCK_FADEOUT);
				c = Color.Lerp(game.C_blocks0[0], game.C_blocks1[0], anim_state2);
				
				DrawStringSmall(s2, pos, 1f, UIElement.StringOffset.CENTER, c, alpha);
			}
			else {
				pos.y -= 21;
				
				float num_height = (!UnityManager.iphone5 ? 30f : 28f);
				
				DrawPureBarCenter(pos, num_height, num_width, c, (int)AtlasIndex.BLOCK_FADEOUT);
				
				c = game.C_bg0;
				c.a = alpha*1;
				DrawPureBarCenter(pos, num_height-5, num_width, c, (int)AtlasIndex.BLOCK_FADEOUT);
				
				c = Color.Lerp(game.C_blocks0[0], game.C_blocks1[0], anim_state2);
				DrawStringSmall(s1, pos - Vector2.right*(num_width*0.55f), 0.9f, UIElement.StringOffset.LEFT, game.C_fg0, alpha);
				
				Color c2 = game.C_bg1;
				c2.a = alpha;
				DrawPureBarCenter(pos, num_height-4, num_width, c2, (int)AtlasIndex.BLOCK_GRADIENT_UP);
				
				DrawStringSmall(s2, pos + Vector2.right*(num_width*0.55f), 1f, UIElement.StringOffset.RIGHT, c, alpha);
			}
		}
		
		public void DrawSimpleDataBig(string s1, string s2, Vector2 pos) {
			// Score box, 230 wide or 460 with iphone5. The label s1 is drawn only on the ipad
			// branch. anim_state6 adds the score glow that GAMEPLAY_INFO's Update decays.
			float num_width = !UnityManager.iphone5 ? 230 : 460;
			
			// rather tough to read in gameplay ... ?
			Color c = game.C_bg2;
			c.a = alpha;
			if (UnityManager.ipad) {
				DrawPureBarCenter(pos - Vector2.up*43, 28f, num_width - 5f, c, (int)AtlasIndex.BLOCK_FADEOUT);
				
				DrawStringSmall(s1, pos - Vector2.up*43, 1f, UIElement.StringOffset.CENTER, game.C_fg2, alpha);
				
				Color c1 = game.C_fg0;
				c1.a = alpha*0.75f;
				DrawPureBarCenter(pos - Vector2.up*43, LARGE_STRING, num_width - 5f, c1, (int)AtlasIndex.BLOCK_GRADIENT_DOWN);

				DrawPureBarCenter(pos, 30f, num_width, c, (int)AtlasIndex.BLOCK_FADEOUT);
				
				c = Color.Lerp(game.C_blocks0[0], game.C_blocks1[0], anim_state2);
				c.a = alpha*1;
				DrawPureBarCenter(pos, 25f, num_width, c, (int)AtlasIndex.BLOCK_FADEOUT);
				
				if (anim_state6 > 0) {
					game.DrawQuadUI(pos, num_width*2, num_width*0.25f, game.C_blocks2[0], anim_state6*alpha, (int)AtlasIndex.CIRCLE_GRADIENT_LIGHT);
				}
				
				c = game.C_bg0;
				DrawStringSmall(s2, pos, 1f, UIElement.StringOffset.CENTER, c, alpha);
			}
			else {
				pos.y -= 21;
				
				float num_height = (!UnityManager.iphone5 ? 30f : 28f);
				
				DrawPureBarCenter(pos, num_height, num_width, c, (int)AtlasIndex.BLOCK_FADEOUT);
				
				c = Color.Lerp(game.C_blocks0[0], game.C_blocks1[0], anim_state2);
				c.a = alpha*1;
				DrawPureBarCenter(pos, num_height - 5f, num_width, c, (int)AtlasIndex.BLOCK_FADEOUT);

				if (anim_state6 > 0) {
					game.DrawQuadUI(pos, num_width*2, num_width*0.25f, game.C_blocks2[0], anim_state6*alpha, (int)AtlasIndex.CIRCLE_GRADIENT_LIGHT);
				}
				
				c = game.C_bg0;
				DrawStringSmall(s2, pos, 1f, UIElement.StringOffset.CENTER, c, alpha);
			}
		}
		
		public void DrawBarCenter(Vector2 pos, float sz, float w, Color c, int tx) {
			// DrawBarHorizontal takes the bar's left end, so the Center variants subtract half the
			// width; at x 0 with width 400 the bar starts at -200. The non-Pure variants multiply
			// the thickness by GridManager.RENDER_SIZE, while the Pure ones pass it as given.
			game.DrawBarHorizontal(pos-Vector2.right*(w*0.5f), GridManager.RENDER_SIZE*sz, GridManager.RENDER_SIZE*sz, w, c, tx);
		}
		
		public void DrawBarLeft(Vector2 pos, float sz, float w, Color c, int tx) {
			game.DrawBarHorizontal(pos, GridManager.RENDER_SIZE*sz, GridManager.RENDER_SIZE*sz, w, c, tx);
		}
		
		public void DrawPureBarCenter(Vector2 pos, float sz, float w, Color c, int tx) {
			game.DrawBarHorizontal(pos-Vector2.right*(w*0.5f), sz, sz, w, c, tx);
		}
		
		public void DrawPureBarLeft(Vector2 pos, float sz, float w, Color c, int tx) {
			game.DrawBarHorizontal(pos, sz, sz, w, c, tx);
		}
		
		public void DrawTutorialText() {
			// In tutorial mode this draws only a 250-tall backing, with no image and no tap
			// prompt. Otherwise it draws a 450-tall backing twice, darkening it, plus the tip
			// image and "TAP TO CONTINUE". The text slides ±50×(1-alpha)² and the title 1.5 times
			// that. display_string is the title; strings 2 to 4 sit at offsets 0, +50 and +100.
			anim_state4 = (1-alpha)*(1-alpha);
			Vector2 middle_spacer = Vector2.right * (anim_state4 * (!fade_die ? -50 : 50));
			
			// side bars
			game.DrawQuadUI(position, GridManager.RENDER_SIZE*5, (!game.mode_tutorial ? 450 : 250), game.C_bg0, alpha*0.8f, (int)AtlasIndex.GRADIENT_UPDOWN3);
			
			// dim bg
			if (!game.mode_tutorial) {
				game.DrawQuadUI(position, GridManager.RENDER_SIZE*5, 450, game.C_bg0, 0.85f*alpha, (int)AtlasIndex.GRADIENT_UPDOWN3);
			}
			
			// draw image
			if (!game.mode_tutorial) {
				// tex_index -1 suppresses the image. Initialize resets tex_index to 0, so a caller
				// that wants no image sets -1 after Create. The image is placed at grid cell
				// (5,4).
				if (tex_index > -1) {
					// where the thang is!
					Vector2 pos = game.grid.CellToCoord(5, 4);
					DrawTutorialImage(pos, tex_index);
				}
			}

			Color c = Color.Lerp(game.C_blocks0[1], game.C_blocks1[1], anim_state2);
			c = Color.Lerp(c, game.C_blocks2[1], anim_state3);
			c.a = alpha;
			
			DrawPureBarCenter(position+middle_spacer*1.5f - Vector2.up*75, 40f, 400, c, (int)AtlasIndex.BLOCK_FADEOUT_LARGE);
			
			DrawStringSmall(display_string, position+middle_spacer*1.5f - Vector2.up*75, 1.3f, UIElement.StringOffset.CENTER, game.C_bg0, alpha);
			
			if (anim_state3 > 0) {
				game.DrawQuadUI(position+middle_spacer*1.5f - Vector2.up*75, ITEM_WIDTH, 50, game.C_blocks2[1], alpha*anim_state3, (int)AtlasIndex.CIRCLE_GRADIENT_LIGHT);
			}
			
			c = Color.Lerp(game.C_blocks1[1], game.C_blocks0[1], anim_state2);
			c = Color.Lerp(c, game.C_blocks2[1], anim_state3);
			DrawStringSmall(display_string2, position+middle_spacer - Vector2.up*0, 1.1f, UIElement.StringOffset.CENTER, c, alpha);
			DrawStringSmall(display_string3, position+middle_spacer + Vector2.up*50, 1.1f, UIElement.StringOffset.CENTER, c, alpha);
			DrawStringSmall(display_string4, position+middle_spacer + Vector2.up*MINOR_WIDTH, 1.1f, UIElement.StringOffset.CENTER, c, alpha);
			
			// tap to continue
			if (!game.mode_tutorial) {
				c = Color.Lerp(game.C_blocks1[1], game.C_blocks3[1], anim_state2);		
				DrawStringSmall("TAP TO CONTINUE", position+Vector2.up*200 + middle_spacer*1.5f, 0.9f, UIElement.StringOffset.CENTER, c, alpha);
			}
		}
		
		public void DrawFlashyTextChain() {
			// One-line banner with the same slide and highlight as the tutorial title, on a
			// 50-tall backing.
			anim_state4 = (1-alpha)*(1-alpha);
			Vector2 middle_spacer = Vector2.right * (anim_state4 * (!fade_die ? -50 : 50));
			
			// side bars
			game.DrawQuadUI(position, GridManager.RENDER_SIZE*5, 50, game.C_bg0, alpha*0.8f, (int)AtlasIndex.GRADIENT_UPDOWN3);

			Color c = Color.Lerp(game.C_blocks0[1], game.C_blocks1[1], anim_state2);
			c = Color.Lerp(c, game.C_blocks2[1], anim_state3);
			c.a = alpha;
			
			DrawPureBarCenter(position+middle_spacer*1.5f, 35f, 400, c, (int)AtlasIndex.BLOCK_FADEOUT_LARGE);
			
			DrawStringSmall(display_string, position+middle_spacer*1.5f, 1.2f, UIElement.StringOffset.CENTER, game.C_bg0, alpha);
			
			if (anim_state3 > 0) {
				game.DrawQuadUI(position+middle_spacer*1.5f, ITEM_WIDTH, 50, game.C_blocks2[1], alpha*anim_state3, (int)AtlasIndex.CIRCLE_GRADIENT_LIGHT);
			}
		}
		
		public void DrawTutorialImage(Vector2 pos, int image_index) {
			// Each block case builds a throwaway BlockData and draws it with the game's block
			// renderer. All quads drawn since old_index are then scaled about the point half a
			// cell right of pos: by 2 for blocks, or 1.4 for the combo icon. SHATTER is one cell
			// wide and shifts before drawing rather than after. Unknown indices draw nothing.
			int old_index = game.quadIndex;
			
			Color c;
			switch (image_index) {
				case (int)TutorialTip.TYPE_BOMB:
					BlockData block = new BlockData(game);
					block.width = 2;
					block.color = 0;
					block.alpha = alpha;
					block.type = BlockType.COLOR_BOMB;
					block.pulse1_out = anim_state2;
					
					game.DrawBlockMain(block, pos);
					pos.x += GridManager.RENDER_SIZE*0.5f;
					game.ScalePreviousQuads(old_index, pos, 2f);
				break;
				
				case (int)TutorialTip.TYPE_LOCKED:
					block = new BlockData(game);
					block.width = 2;
					block.color = 0;
					block.alpha = alpha;
					block.type = BlockType.LOCKED;
					block.pulse1_out = anim_state2;
					
					game.DrawBlockMain(block, pos);
					pos.x += GridManager.RENDER_SIZE*0.5f;
					game.ScalePreviousQuads(old_index, pos, 2f);
				break;
					
				case (int)TutorialTip.TYPE_FREEZING:
					block = new BlockData(game);
					block.width = 2;
					block.color = 0;
					block.alpha = alpha;
					block.type = BlockType.FREEZING;
					block.pulse1_out = anim_state2;

					game.DrawBlockMain(block, pos);
					pos.x += GridManager.RENDER_SIZE*0.5f;
					game.ScalePreviousQuads(old_index, pos, 2f);
				break;
					
				case (int)TutorialTip.TYPE_SHATTER:
					pos.x += GridManager.RENDER_SIZE*0.5f;
					block = new BlockData(game);
					block.width = 1;
					block.color = 2;
					block.alpha = alpha;
					block.type = BlockType.SHATTER;
					block.pulse1_out = anim_state2;

					game.DrawBlockMain(block, pos);
					game.ScalePreviousQuads(old_index, pos, 2f);
				break;
					
				case (int)TutorialTip.TYPE_INVISIBLE:
					c = game.C_fg1;
					// The two layers take opposite alpha from pulse_out, 0.55-0.4p and 0.15+0.4p,
					// which always sum to 0.7 before the fade factor.
					c.a = (0.55f-0.4f*game.pulse_out) * alpha;
					game.DrawBarHorizontal(pos, GridManager.RENDER_SIZE*0.55f, GridManager.RENDER_SIZE*0.55f, GridManager.RENDER_SIZE*1, c, (int)AtlasIndex.BLOCK_FADEOUT_LARGE);
					
					c.a = (0.15f+0.4f*game.pulse_out) * alpha;
					game.DrawBarHorizontal(pos, GridManager.RENDER_SIZE*0.85f, GridManager.RENDER_SIZE*0.85f, GridManager.RENDER_SIZE*1, c, (int)AtlasIndex.BLOCK_FADEIN_GLOW1);
					
					pos.x += GridManager.RENDER_SIZE*0.5f;
					game.ScalePreviousQuads(old_index, pos, 2f);
				break;
					
				case (int)TutorialTip.TYPE_COMBO:
					pos.x += GridManager.RENDER_SIZE*0.5f;
					DrawItemCustom((int)AtlasIndex.ICON_3ROWBOMB, pos, combo_width, false, false);
					game.ScalePreviousQuads(old_index, pos, 1.4f);
				break;
			}
		}
		
		public void DrawLeaderboardMenu() {
			// The title sits at position minus UI_Y, with the "<display_string> MODE" subtitle and
			// ten rows starting 200 below it. sb_scores and sb_extras therefore need at least 10
			// entries. After the loop spacer2.y has advanced 10 rows of LB_HEIGHT, and subtracting
			// 305.55557 positions the frame around them.
			anim_state4 = (1-alpha)*(1-alpha);
			Vector2 spacer = Vector2.right * (anim_state4 * (!fade_die ? -100 : MINOR_WIDTH));
			
			Vector2 spacer2 = position - Vector2.up*RGame.UI_Y;
			
			DrawTitle("BEST SCORES", spacer2+spacer*1.5f);
			
			spacer2.y += 200;
			DrawSubTitle(spacer2+spacer, display_string + " MODE", game.C_fg1);
			
			for (int i = 0; i < 10; i ++) {
				DrawLeaderboardItem(spacer2+spacer, i);
				spacer2.y += LB_HEIGHT;
			}
			
			spacer2.y -= 305.55557f;
			Color c = game.C_fg1;
			c.a = alpha;
			DrawPureFrameCenter(spacer2+spacer, 44.77778f, 544.44446f, ITEM_WIDTH, c, (int)AtlasIndex.BLOCK_FADEIN_GLOW1);
			
			c = game.C_bg2;
			c.a = alpha;
			DrawPureFrameCenter(spacer2+spacer, 33.77778f, 544.44446f, ITEM_WIDTH, c, (int)AtlasIndex.BLOCK_FADEIN_LIGHT);
			
			spacer2.y = RGame.UI_Y;
			SelectAndDrawMinorItemSmall("BACK", spacer2+spacer*0.5f, 0, false);
		}
		
		public void DrawLeaderboardItem(Vector2 pos, int i) {
			// Rows alternate background by index parity. The score is centred and the extra text
			// is right-aligned near the row's right end.
			game.DrawQuadUI(pos, LB_WIDTH/2, LB_HEIGHT/2, i%2 != 0 ? game.C_bg0 : game.C_bg1, alpha, (int)AtlasIndex.BOX_SOLID);
			Color c = game.C_fg0;
			
			DrawStringSmall(game.ConvertToScore(game.sb_scores[i]), pos, 1, UIElement.StringOffset.CENTER, 
								game.C_fg1, alpha);
							
			DrawStringSmall(game.sb_extras[i], pos+Vector2.right*(LB_WIDTH*0.5f-15), 1f, UIElement.StringOffset.RIGHT, 
								game.C_fg0, alpha);
		}
		
		public void DrawAchievements() {
			// Draws sixteen rows from y -300 in steps of 40, the last at 300, inside a frame
			// centred on 0, so the achievement arrays need at least 16 entries. Without the ipad
			// flag, the 0.9 scale covers the rows and frame but not the title or BACK, which are
			// drawn outside the old_index range.
			anim_state4 = (1-alpha)*(1-alpha);
			Vector2 spacer = Vector2.right * (anim_state4 * (!fade_die ? -100 : MINOR_WIDTH));	
			
			Vector2 spacer2 = position - Vector2.up * RGame.UI_Y;
			
			DrawTitle("ACHIEVEMENTS", spacer2+spacer*1.5f);
			
			int old_index = game.quadIndex;
			spacer2.y = -300;
			for (int i = 0; i < 16; i ++) {
				DrawAchievementItem(spacer2+spacer, i);
				spacer2.y += 40;
			}
			
			spacer2.y = 0;
			Color c = game.C_fg1;
			c.a = alpha;
			DrawPureFrameCenter(spacer2+spacer, 37, ITEM_WIDTH+160, LB_WIDTH, c, (int)AtlasIndex.BLOCK_FADEIN_GLOW1);
			
			c = game.C_bg2;
			c.a = alpha;
			DrawPureFrameCenter(spacer2+spacer, 26, ITEM_WIDTH+160, LB_WIDTH, c, (int)AtlasIndex.BLOCK_FADEIN_LIGHT);
			
			if (!UnityManager.ipad)
				game.ScalePreviousQuads(old_index, position, 0.9f);
			
			spacer2.y = RGame.UI_Y;
			SelectAndDrawMinorItemSmall("BACK", spacer2+spacer*0.5f, 0, false);
		}
		
		public void DrawHelpScreen() {
			anim_state4 = (1-alpha)*(1-alpha);
			Vector2 spacer = Vector2.right * (anim_state4 * (!fade_die ? -100 : MINOR_WIDTH));			
			
			Vector2 spacer2 = position - Vector2.up*RGame.UI_Y;
			
			string s = string.Empty;
			// help_page 0 to 2 picks the title. Any other value leaves the title blank, and
			// DrawHelpPage then draws nothing.
			switch (game.help_page) {
				default: break;
				case 0:
					s = "BLOCKS (1)";
					break;
				case 1:
					s = "BLOCKS (2)";
					break;
				case 2:
					s = "MODES";
					break;
			}
			
			DrawTitle(s, spacer2+spacer*1.5f);
			
			spacer2.y = 0;
			DrawHelpPage(game.help_page, spacer2+spacer);
			
			spacer2.y = RGame.UI_Y;
			
			// BACK, PREV and NEXT use selections 0, 1 and 2, with PREV and NEXT 225 to either
			// side.
			SelectAndDrawMinorItemSmall("BACK", spacer2+spacer*0.5f, 0, false);
			SelectAndDrawMinorItemSmall("PREV", spacer2-Vector2.right*225+spacer*0.5f, 1, false);
			SelectAndDrawMinorItemSmall("NEXT", spacer2+Vector2.right*225+spacer*0.5f, 2, false);
		}
		
		public void DrawHelpPage(int page, Vector2 pos) {
			// Each entry draws its image, then +80 for a header and +40 for each of two lines,
			// then +90 to the next image, so entries are 250 apart. Images are drawn half a cell
			// left of the text centre.
			switch (page) {
				case 0:
					pos.y -= 320;
					DrawTutorialImage(pos-Vector2.right*(0.5f*GridManager.RENDER_SIZE), (int)TutorialTip.TYPE_LOCKED);
					pos.y += 80;
					DrawHelpHeader(pos, "LOCKED BLOCK");
					pos.y += 40;
					DrawHelpText(pos, "CANNOT BE MOVED LEFT OR RIGHT");
					pos.y += 40;
					DrawHelpText(pos, "BUT WILL DROP AS NORMAL");
				
					pos.y += 90;
					DrawTutorialImage(pos-Vector2.right*(0.5f*GridManager.RENDER_SIZE), (int)TutorialTip.TYPE_FREEZING);
					pos.y += 80;
					DrawHelpHeader(pos, "MAGNET BLOCK");
					pos.y += 40;
					DrawHelpText(pos, "FALLS ONCE, BUT NEVER AGAIN");
					pos.y += 40;
					DrawHelpText(pos, "VERY DANGEROUS WHEN HIGH IN STACK");
				
					pos.y += 90;
					DrawTutorialImage(pos-Vector2.right*(0.5f*GridManager.RENDER_SIZE), (int)TutorialTip.TYPE_INVISIBLE);
					pos.y += 80;
					DrawHelpHeader(pos, "UPCOMING BLOCK");
					pos.y += 40;
					DrawHelpText(pos, "RISES FROM BELOW THE GRID");
					pos.y += 40;
					DrawHelpText(pos, "BLOCKS ABOVE WILL BE PUSHED UP");
					break;
				
				case 1:
					pos.y -= 320;
					DrawTutorialImage(pos-Vector2.right*(0.5f*GridManager.RENDER_SIZE), (int)TutorialTip.TYPE_SHATTER);
					pos.y += 80;
					DrawHelpHeader(pos, "SHATTER BLOCK");
					pos.y += 40;
					DrawHelpText(pos, "WHAT IT LANDS ON IS SHATTERED");
					pos.y += 40;
					DrawHelpText(pos, "VERY USEFUL BUT HAS NO COLOR");
				
					pos.y += 90;
					DrawTutorialImage(pos-Vector2.right*(0.5f*GridManager.RENDER_SIZE), (int)TutorialTip.TYPE_BOMB);
					pos.y += 80;
					DrawHelpHeader(pos, "COLOR BURSTER");
					pos.y += 40;
					DrawHelpText(pos, "CLEAR LINE WITH 1 COLOR TO GET");
					pos.y += 40;
					DrawHelpText(pos, "WHEN CLEARED, SHATTERS ITS COLOR");
				
					pos.y += 90;
					DrawTutorialImage(pos-Vector2.right*(0.5f*GridManager.RENDER_SIZE), (int)TutorialTip.TYPE_COMBO);
					pos.y += 80;
					DrawHelpHeader(pos, "3-ROW BOMB");
					pos.y += 40;
					DrawHelpText(pos, "FILL THE METER FIRST");
					pos.y += 40;
					DrawHelpText(pos, "THEN ACTIVATE AND CLEAR 3 ROWS");
				break;
				
				case 2:
					pos.y -= 260;
					DrawHelpHeader(pos, "INFINITE MODE");
					pos.y += 40;
					DrawHelpText(pos, "NEW BLOCKS WILL DROP");
					pos.y += 40;
					DrawHelpText(pos, "FOR EVERY MOVE YOU MAKE");
					pos.y += 40;
					DrawHelpText(pos, "CLEAR 25 LINES TO LEVEL UP");
				
					pos.y += 90;
					DrawHelpHeader(pos, "ZEN MODE");
					pos.y += 40;
					DrawHelpText(pos, "LIKE INFINITE MODE");
					pos.y += 40;
					DrawHelpText(pos, "BUT NO LEVELS OR SCORING");
					pos.y += 40;
					DrawHelpText(pos, "THE GAME NEVER ENDS");
				
					pos.y += 90;
					DrawHelpHeader(pos, "SURVIVAL MODE");
					pos.y += 40;
					DrawHelpText(pos, "10 SECONDS TO TAKE ACTION");
					pos.y += 40;
					DrawHelpText(pos, "THEN A CASCADE OF BLOCKS DROP");
					pos.y += 40;
					DrawHelpText(pos, "AND THE CYCLE REPEATS");
					break;
			}
		}
		
		public void DrawHelpHeader(Vector2 pos, string s) {
			Color c = Color.Lerp(game.C_blocks0[0], game.C_blocks1[0], anim_state2);
			c.a = alpha;
			// The header width eases from 531 to 590 as alpha rises.
			DrawPureBarCenter(pos, 29f, 590*Mathfx.Sinerp(0.9f, 1f, alpha), c, (int)AtlasIndex.BLOCK_FADEOUT_LARGE);
			
			DrawStringSmall(s, pos, 1.1f, UIElement.StringOffset.CENTER, game.C_bg0, alpha);
		}
		
		public void DrawHelpText(Vector2 pos, string s) {
			Color c = game.C_fg1;
			
			DrawStringSmall(s, pos, 0.9f, UIElement.StringOffset.CENTER, c, alpha);
		}
		
		public void DrawGCButton(Vector2 pos, int selection, bool fade) {
			// Icon button with a 140×120 hover box. Hover is skipped when faded or dying.
			if (!fade_die) {
				if (!fade)
					TestMouseInRect(pos, 70, 60, selection);
			}
			
			bool highlight = game.menu_selection == selection;
			
			DrawItemCustom((int)AtlasIndex.GC_ICON, pos, 10, highlight, fade);
		}
		
		public void DrawAchievementItem(Vector2 pos, int ach_id) {
			Color c;
			// Completed achievements get block colours with a pulsing gradient and dark text;
			// others get plain alternating backgrounds. Row shading alternates by id parity. A
			// value of -1 or less shows "-" instead of a number.
			if (game.achievements.achieve_complete[ach_id]) {
				game.DrawQuadUI(pos, ACH_WIDTH/2, ACH_HEIGHT/2, ach_id % 2 != 0 ? game.C_blocks1[0] : game.C_blocks0[0], alpha, (int)AtlasIndex.BOX_SOLID);
			
				game.DrawQuadUI(pos, ACH_WIDTH/2, ACH_HEIGHT/2, ach_id % 2 != 0 ? game.C_blocks2[0] : game.C_blocks1[0], 
						alpha*(0.4f+anim_state2*0.6f), (int)AtlasIndex.GRADIENT_UPDOWN3);
				
				c = game.C_bg0;
			}
			else {
				game.DrawQuadUI(pos, ACH_WIDTH/2, ACH_HEIGHT/2, ach_id % 2 != 0 ? game.C_bg0 : game.C_bg1, alpha, (int)AtlasIndex.BOX_SOLID);
				c = game.C_fg0;
			}
			
			DrawStringSmall(game.achievements.achieve_names[ach_id], pos-Vector2.right*(ACH_WIDTH*0.5f-5), 0.66f, 
								UIElement.StringOffset.LEFT, c, alpha);
					
			if (game.achievements.achieve_value[ach_id] > -1)
				DrawStringSmall(game.ConvertToScore(game.achievements.achieve_value[ach_id]), 
								pos+Vector2.right*(ACH_WIDTH*0.5f-5), 0.66f, UIElement.StringOffset.RIGHT, c, alpha);
							
			else
				DrawStringSmall("-", pos + Vector2.right*(ACH_WIDTH*0.5f-5), 0.66f, 
								UIElement.StringOffset.RIGHT, c, alpha);
		}
		
		public void DrawCredits() {
			// Credits page. A small header line sits 100 above the first entry, followed by two
			// large entries and four small ones, stepping 130, 130, 130, 60 and 60 from y -225.
			anim_state4 = (1-alpha)*(1-alpha);
			Vector2 spacer = Vector2.right * (anim_state4 * (!fade_die ? -100 : MINOR_WIDTH));
			
			Vector2 spacer2 = position - Vector2.up*RGame.UI_Y;
			
			DrawTitle("SLYDRIS CREDITS", spacer2+spacer*1.5f);
			
			spacer2.y = -225;
			
			string s = "VERSION 1.07";
			DrawStringSmall(s, spacer2-Vector2.up*MINOR_WIDTH, 0.8f, UIElement.StringOffset.CENTER, game.C_bg2, alpha);
			
			DrawCredit(spacer2+spacer*1.5f, "DEVELOPER", "RALVELIA");
			
			spacer2.y += 130;
			DrawCredit(spacer2+spacer*1.5f, "CREATED BY", "ALEX MORGAN");
			
			spacer2.y += 130;
			DrawCreditSmall(spacer2+spacer, "ADDITIONAL DESIGN", "JORDAN MORGAN", 450f, false);
			
			spacer2.y += 130;
			DrawCreditSmall(spacer2+spacer, "SPECIAL THANKS", "JORDAN, RILEY, AND SAM", 450f, false);
			
			spacer2.y += 60;
			DrawCreditSmall(spacer2+spacer, string.Empty, "TAYLOR MORGAN", 450f, false);
			
			spacer2.y += 60;
			DrawCreditSmall(spacer2+spacer, string.Empty, "CASEY BROOKS", 450f, false);
			
			spacer2.y = RGame.UI_Y;
			SelectAndDrawMinorItemSmall("BACK", spacer2+spacer*0.5f, 0, false);
		}
		
		public void DrawCreditSmall(Vector2 pos, string s1, string s2, float width, bool align_left) {
			// The width eases to the given value from 90% of it. The optional s1 header sits 45
			// above. The body bars are 10 wider than the eased width.
			width *= Mathfx.Sinerp(0.9f, 1f, alpha);
			Color c = game.C_blocks0[2];
			c.a = alpha;
			
			if (s1 != string.Empty) {
				DrawPureBarCenter(pos - Vector2.up*45, 28, width, c, (int)AtlasIndex.BLOCK_FADEOUT);
				
				DrawStringSmall(s1, pos - Vector2.up*45, 1f, UIElement.StringOffset.CENTER, game.C_black, alpha);
				
				Color c2 = game.C_white;
				c2.a = alpha*0.5f;
				DrawPureBarCenter(pos - Vector2.up*45, 22, width, c2, (int)AtlasIndex.BLOCK_SHINE2);
			}
			
			DrawPureBarCenter(pos, 34, width+10, c, (int)AtlasIndex.BLOCK_FADEOUT);

			c = Color.Lerp(game.C_black, game.C_blocks0[0], 0.5f);
			c.a = alpha;
			DrawPureBarCenter(pos, LARGE_STRING, width+10, c, (int)AtlasIndex.BLOCK_FADEOUT);

			c = game.C_blocks0[0];
			c.a = alpha;
			DrawPureBarCenter(pos, 23, width+10, c, (int)AtlasIndex.BLOCK_GRADIENT_UP);
			

			// The align_left flag starts the text at the bar's left edge. Otherwise it is
			// centred on pos.
			DrawStringSmall(s2, pos-Vector2.right*(align_left ? width*0.5f : 0), 1f, align_left ? UIElement.StringOffset.LEFT : UIElement.StringOffset.CENTER, 
								game.C_blocks3[2], alpha);
			
			c = game.C_white;
			c.a = alpha*0.6f;
			DrawPureBarCenter(pos, 35 - 7, width+10, c, (int)AtlasIndex.BLOCK_SHINE2);
		}
		
		public void DrawCredit(Vector2 pos, string s1, string s2) {
			// Larger version of DrawCreditSmall. The header bar sits 55 above, and the value is
			// drawn in large text on a 500-wide bar.
			float width = ITEM_WIDTH*Mathfx.Sinerp(0.9f, 1f, alpha);
			
			Color c = game.C_blocks0[2];
			c.a = alpha;
			
			
			DrawPureBarCenter(pos - Vector2.up*55, 28, width, c, (int)AtlasIndex.BLOCK_FADEOUT);
			
			DrawStringSmall(s1, pos - Vector2.up*55, 1f, UIElement.StringOffset.CENTER, game.C_black, alpha);
			
			Color c2 = game.C_white;
			c2.a = alpha*0.5f;
			DrawPureBarCenter(pos - Vector2.up*55, 22, width, c2, (int)AtlasIndex.BLOCK_SHINE2);

			DrawPureBarCenter(pos, 44, width+10, c, (int)AtlasIndex.BLOCK_FADEOUT);
			
			c = Color.Lerp(game.C_black, game.C_blocks0[0], 0.5f);
			c.a = alpha;
			DrawPureBarCenter(pos, 34, width+10, c, (int)AtlasIndex.BLOCK_FADEOUT);
			
			c = game.C_blocks0[0];
			c.a = alpha;
			DrawPureBarCenter(pos, 32, width, c, (int)AtlasIndex.BLOCK_FADEIN_G_UP2);

			DrawStringLarge(s2, pos, 1f, UIElement.StringOffset.CENTER, game.C_blocks3[2], alpha);
			
			c = game.C_white;
			c.a = alpha*0.6f;
			DrawPureBarCenter(pos, 45 - 7, width, c, (int)AtlasIndex.BLOCK_SHINE2);
		}
		
		public void DrawHowToPlay() {
			anim_state4 = (1-alpha)*(1-alpha);
			Vector2 spacer = Vector2.right * (anim_state4 * (!fade_die ? -100 : MINOR_WIDTH));
			
			Vector2 spacer2 = position - Vector2.up*400;
			
			DrawTitle("TIPS AND TRICKS", spacer2+spacer*1.5f);
			
			float mult = 1000;
			
			spacer2.y += 130;
			DrawCreditSmall(spacer2+spacer, "3-ROW BOMB METER (50 TO FILL)", "CLEAR LINES (1x=1, 2x=3, 3x=6, 4x=10, ETC)", mult, true);
			
			spacer2.y += 60;
			DrawCreditSmall(spacer2+spacer, string.Empty, "CLEAR MAGNETS (5) AND 4-WIDE BLOCKS (1)", mult, true);
			
			spacer2.y += 60;
			DrawCreditSmall(spacer2+spacer, string.Empty, "ADVANCE LEVELS (5) AND SUB-LEVELS (2)", mult, true);
			
			spacer2.y += 110;
			mult = 800;
			DrawCreditSmall(spacer2+spacer, "MAGNET BLOCK STRATEGY", "FOCUS ON THEM FIRST", mult, true);
			
			spacer2.y += 60;
			DrawCreditSmall(spacer2+spacer, string.Empty, "USE COLOR SHATTER BLOCKS", mult, true);
			
			spacer2.y += 60;
			DrawCreditSmall(spacer2+spacer, string.Empty, "LAST RESORT - USE 3-ROW BOMB", mult, true);
			
			spacer2.y += 110;
			mult = LB_WIDTH;
			DrawCreditSmall(spacer2+spacer, "SPECIAL DROP FREQUENCY", "LOCKED - 1 IN 8", mult, true);
			
			spacer2.y += 60;
			DrawCreditSmall(spacer2+spacer, string.Empty, "GROWTH - 1 IN 16", mult, true);
			
			spacer2.y += 60;
			DrawCreditSmall(spacer2+spacer, string.Empty, "MAGNET - 1 IN 32", mult, true);
			
			spacer2.y += 90;
			SelectAndDrawMinorItemSmall("BACK", spacer2+spacer*0.5f, 0, false);
		}
		
		public void DrawOptionsMenu() {
			anim_state4 = (1-alpha)*(1-alpha);
			Vector2 spacer = Vector2.right * (anim_state4 * (!fade_die ? -100 : MINOR_WIDTH));
			
			Vector2 spacer2 = position - Vector2.up*RGame.UI_Y;
			
			DrawTitle("OPTIONS", spacer2+spacer*1.5f);
			
			spacer2.y = -250;
			
			// Selection ids are 0 sound, 1 music, 7 zoom, 2 hi-res, 3 colour blind, 4 tutorial, 6
			// help, 5 credits and 10 back. The step rows show each volume as 0 to 4 ticks.
			SelectAndDrawItemStep("SOUND FX   ", spacer2+spacer, 0, game.option_volume_sfx, false);
			spacer2.y += MINOR_WIDTH;
			
			SelectAndDrawItemStep("MUSIC   ", spacer2+spacer, 1, game.option_volume_music, false);
			spacer2.y += MINOR_WIDTH;
			
			SelectAndDrawItemStep("ZOOM ASSIST   ", spacer2+spacer, 7, game.option_zoom_glow, false);
			spacer2.y += MINOR_WIDTH;
			
			// The hi-res toggle is dimmed and takes no hover when game_manager.ipowerful is below
			// 1.
			SelectAndDrawItemToggle("HI-RES TEXTURES   ", spacer2+spacer, 2, game.option_force_hi_res, (game.game_manager.ipowerful<1));
			spacer2.y += MINOR_WIDTH;
			
			SelectAndDrawItemToggle("COLOR BLIND   ", spacer2+spacer, 3, game.color_blind, false);
			
			// The five rows run from -250 to 150. Without the ipad flag, moving back 200 puts the
			// 400-tall frame's centre at -50, so it spans exactly those rows.
			spacer2.y -= !UnityManager.ipad ? 200 : 150;
			
			Color color = game.C_bg2;
			color.a = alpha;
			DrawPureFrameCenter(spacer2+spacer, 75, ITEM_WIDTH, !UnityManager.ipad ? 400 : 300, color, (int)AtlasIndex.BLOCK_FADEIN_LIGHT);
			
			spacer2.y += !UnityManager.ipad ? 325 : 275;
			SelectAndDrawMinorItemSmall("TUTORIAL", spacer2 + spacer*0.5f-Vector2.right*200, 4, false);
			
			SelectAndDrawMinorItemSmall("HELP", spacer2 + spacer*0.5f+Vector2.right*0, 6, false);
			
			SelectAndDrawMinorItemSmall("CREDITS", spacer2 + spacer*0.5f+Vector2.right*200, 5, false);

			spacer2.y = RGame.UI_Y;
			SelectAndDrawMinorItemSmall("BACK", spacer2+spacer*0.5f, 10, false);
		}
		
		public void DrawMoreGamesMenu() {
			anim_state4 = (1-alpha)*(1-alpha);
			Vector2 spacer = Vector2.right * (anim_state4 * (!fade_die ? -100 : MINOR_WIDTH));
			
			Vector2 spacer2 = position - Vector2.up*RGame.UI_Y;
			
			DrawTitle("MORE GAMES", spacer2+spacer*1.5f);
			
			if (UnityManager.iphone5) {
				// With iphone5, the list drops by UI_IP5_DIFF. Four MoreGames entries follow 175
				// apart, each using its index as its selection id.
				spacer2.y += RGame.UI_IP5_DIFF;
			}
			spacer2.y += 125;
			for (int i = 0; i < 4; i ++) {
				DrawMoreGameItem2(spacer2+spacer, i, MoreGames.GetGameName(i), MoreGames.GetGameDesc1(i), MoreGames.GetGameDesc2(i), 
						MoreGames.GetGameIsNew(i));
				spacer2.y += 175;
			}
			
			spacer2.y = RGame.UI_Y;
			
			SelectAndDrawMinorItemSmall("BACK", spacer2+spacer*0.5f, 10, false);
		}
		
		public void DrawMoreGameItem(Vector2 pos, int selection, string s1, string s2, string s3) {
			// more_games_state 1 adds a "NEW!" tag 250 to the right. State 0 dims the item and
			// overlays "COMING SOON".
			SelectAndDrawItem(s1, pos, selection, game.more_games_state[selection] == 0);
			DrawStringSmall(s2, pos + Vector2.up*55, 0.8f, UIElement.StringOffset.CENTER, 
								game.C_fg0, alpha);
								
			DrawStringSmall(s3, pos + Vector2.up*85, 0.8f, UIElement.StringOffset.CENTER, 
								game.C_fg0, alpha);
			
			if (game.more_games_state[selection] == 1) {
				Color c = Color.Lerp(game.C_blocks2[0], game.C_blocks0[0], anim_state2);
				c.a = alpha;
				
				pos.x += 250;
				DrawPureBarCenter(pos, 18, 55, c, (int)AtlasIndex.BLOCK_FADEOUT);
				
				DrawStringSmall("NEW!", pos, 0.8f, UIElement.StringOffset.CENTER, game.C_bg0, alpha);
			}
			else
			if (game.more_games_state[selection] == 0) {
				Color c = Color.Lerp(game.C_blocks1[0], game.C_blocks0[0], anim_state2);
				
				DrawStringSmall("COMING SOON", pos, 0.8f, UIElement.StringOffset.CENTER, c, alpha);
			}
		}
		
		public void DrawMoreGameItem2(Vector2 pos, int selection, string s1, string s2, string s3, bool new_game = false) {
			// All three strings are upper-cased with ToUpper, so none may be null. The "NEW!" tag
			// follows new_game.
			SelectAndDrawItem(s1.ToUpper(), pos, selection, false);
			DrawStringSmall(s2.ToUpper(), pos + Vector2.up*55, 0.8f, UIElement.StringOffset.CENTER, 
								game.C_fg0, alpha);
								
			DrawStringSmall(s3.ToUpper(), pos + Vector2.up*85, 0.8f, UIElement.StringOffset.CENTER, 
								game.C_fg0, alpha);
			
			if (new_game) {
				Color c = Color.Lerp(game.C_blocks2[0], game.C_blocks0[0], anim_state2);
				c.a = alpha;
				
				pos.x += 250;
				DrawPureBarCenter(pos, 18, 55, c, (int)AtlasIndex.BLOCK_FADEOUT);
				
				DrawStringSmall("NEW!", pos, 0.8f, UIElement.StringOffset.CENTER, game.C_bg0, alpha);
			}
		}
		
		public void DrawDeathMenu() {
			// Game-over menu. RESTART (selection 2) and QUIT (4) sit at ±60 inside a 120-tall
			// frame centred on 0.
			anim_state4 = (1-alpha)*(1-alpha);
			Vector2 spacer = Vector2.right * (anim_state4 * (!fade_die ? -100 : MINOR_WIDTH));
			
			Vector2 spacer2 = position - Vector2.up*RGame.UI_Y;
			
			DrawTitle("GAME OVER", spacer2+spacer*1.5f);
			
			spacer2.y = 0;
			Color color = game.C_bg2;
			color.a = alpha;
			DrawPureFrameCenter(spacer2+spacer, 75, ITEM_WIDTH, 120, color, (int)AtlasIndex.BLOCK_FADEIN_LIGHT);
			
			spacer2.y -= 60;
			SelectAndDrawItem("RESTART", spacer2+spacer, 2, false);
			spacer2.y += 120;
			
			SelectAndDrawItem("QUIT", spacer2+spacer, 4, false);
		}
		
		public void DrawConfirm() {
			// The title is display_string. display_string2, if not empty, becomes a subtitle 325
			// below the title. YES is selection 0 and NO is 1.
			anim_state4 = (1-alpha)*(1-alpha);
			Vector2 spacer = Vector2.right * (anim_state4 * (!fade_die ? -100 : MINOR_WIDTH));
			
			Vector2 spacer2 = position - Vector2.up*RGame.UI_Y;
			
			DrawTitle(display_string, spacer2+spacer*1.5f);
			
			spacer2.y += 325;
			
			if (display_string2 != string.Empty) {
				DrawSubTitle(spacer2+spacer, display_string2, game.C_fg0);
			}
			
			spacer2.y = 0;
			Color color = game.C_bg2;
			color.a = alpha;
			DrawPureFrameCenter(spacer2+spacer, 75, ITEM_WIDTH, 120, color, (int)AtlasIndex.BLOCK_FADEIN_LIGHT);
			
			spacer2.y -= 60;
			SelectAndDrawItem("YES", spacer2+spacer, 0, false);
			spacer2.y += 120;
			
			SelectAndDrawItem("NO", spacer2+spacer, 1, false);
		}
		
		public void DrawPauseMenu() {
			anim_state4 = (1-alpha)*(1-alpha);
			Vector2 spacer = Vector2.right * (anim_state4 * (!fade_die ? -100 : MINOR_WIDTH));
			
			Vector2 spacer2 = position - Vector2.up*RGame.UI_Y;
			
			// pause_state up to 2 shows the normal pause menu: RESUME 2, QUIT 4, the music/colour
			// rows and HELP 5. Higher states show the quit confirmation: YES 2 and NO 3. Either
			// way the two main items sit ±50 around the 100-tall frame.
			if (game.pause_state <= 2) {
				DrawTitle("PAUSE MENU", spacer2+spacer*1.5f);
			
				spacer2.y = -125;
			}
			else {
				DrawTitle("QUIT PLAYING?", spacer2+spacer*1.5f);

				spacer2.y = -25;
			}
			
			Color color = game.C_bg2;
			color.a = alpha;
			DrawPureFrameCenter(spacer2+spacer, 75, ITEM_WIDTH, MINOR_WIDTH, color, (int)AtlasIndex.BLOCK_FADEIN_LIGHT);
			
			if (game.pause_state <= 2) {
				spacer2.y -= 50;
				SelectAndDrawItem("RESUME", spacer2+spacer, 2, false);
				spacer2.y += MINOR_WIDTH;
				
				SelectAndDrawItem("QUIT", spacer2+spacer, 4, false);
				
				spacer2.y += 150;
				DrawMusicColorOptions(spacer2+spacer);
				
				spacer2.y += 275;
				SelectAndDrawMinorItemSmall("HELP", spacer2+spacer, 5, false);
			}
			else {
				spacer2.y -= 50;
				SelectAndDrawItem("YES", spacer2+spacer, 2, false);
				spacer2.y += MINOR_WIDTH;
				
				SelectAndDrawItem("NO", spacer2+spacer, 3, false);
				
				spacer2.y += 125;
				color = game.C_fg0;
				DrawStringSmall("PROGRESS WILL BE SAVED", spacer2+spacer, 1, UIElement.StringOffset.CENTER, color, alpha);
			}
		}
		
		public void DrawPureFrameCenter(Vector2 pos, float sz, float w, float h, Color c, int tx) {
			// Moves pos from the centre to the frame's corner; a 500×120 frame at (0,0) starts at
			// (-250,-60). Some callers pass a height of 0 for a frame that is only a row backing.
			game.DrawFrame(pos-Vector2.right*(w*0.5f)-Vector2.up*(h*0.5f), sz,sz, w, h, c, tx);
		}
		
		public void DrawModeSelect() {
			// The title names the current mode. Saved grid slot 0 is for normal and slot 1 for
			// survival; CONTINUE is dimmed when that slot is not saved. Rows sit at -300, -200 and
			// -100, then BEST SCORES (20) at 25, the music/colour options at 150, and BACK (13).
			anim_state4 = (1-alpha)*(1-alpha);
			Vector2 spacer = Vector2.right * (anim_state4 * (!fade_die ? -100 : MINOR_WIDTH));

			Vector2 spacer2 = position - Vector2.up * RGame.UI_Y;
			
			string s = (!game.mode_survival ? "INFINITE" : "SURVIVAL");
			DrawTitle(s + " MODE", spacer2+spacer*1.5f);
			
			spacer2.y = -200;
			
			Color color = game.C_bg2;
			color.a = alpha;
			
			if (game.show_more_levels) {
				DrawPureFrameCenter(spacer2+spacer, 75, ITEM_WIDTH, 200, color, (int)AtlasIndex.BLOCK_FADEIN_LIGHT);
			
				int world = 0;

				spacer2.y = spacer2.y-MINOR_WIDTH;
				// In the extra-levels grid, [-] (21) returns to the first grid. Ids 22 to 29 map
				// through ConvertMoreLevels to world numbers, each dimmed while the mode's best
				// world is below it.
				SelectAndDrawMinorItem("[-]", spacer2+spacer-Vector2.right*200, 21, false);			
				world = game.ConvertMoreLevels(22);
				SelectAndDrawMinorItem(world.ToString(), spacer2+spacer-Vector2.right*0, 22, 
									!game.mode_survival ? game.stats.high_world_normal < world : game.stats.high_world_survival < world);
				world = game.ConvertMoreLevels(23);
				SelectAndDrawMinorItem(world.ToString(), spacer2+spacer+Vector2.right*200, 23, 
									!game.mode_survival ? game.stats.high_world_normal < world : game.stats.high_world_survival < world);
							
				spacer2.y += MINOR_WIDTH;
				world = game.ConvertMoreLevels(24);
				SelectAndDrawMinorItem(world.ToString(), spacer2+spacer-Vector2.right*200, 24, 
									!game.mode_survival ? game.stats.high_world_normal < world : game.stats.high_world_survival < world);
				world = game.ConvertMoreLevels(25);
				SelectAndDrawMinorItem(world.ToString(), spacer2+spacer-Vector2.right*0, 25, 
									!game.mode_survival ? game.stats.high_world_normal < world : game.stats.high_world_survival < world);
				world = game.ConvertMoreLevels(26);
				SelectAndDrawMinorItem(world.ToString(), spacer2+spacer+Vector2.right*200, 26, 
									!game.mode_survival ? game.stats.high_world_normal < world : game.stats.high_world_survival < world);
				
				spacer2.y += MINOR_WIDTH;
				world = game.ConvertMoreLevels(27);
				SelectAndDrawMinorItem(world.ToString(), spacer2+spacer-Vector2.right*200, 27, 
									!game.mode_survival ? game.stats.high_world_normal < world : game.stats.high_world_survival < world);
				world = game.ConvertMoreLevels(28);
				SelectAndDrawMinorItem(world.ToString(), spacer2+spacer-Vector2.right*0, 28, 
									!game.mode_survival ? game.stats.high_world_normal < world : game.stats.high_world_survival < world);
				world = game.ConvertMoreLevels(29);
				SelectAndDrawMinorItem(world.ToString(), spacer2+spacer+Vector2.right*200, 29, 
									!game.mode_survival ? game.stats.high_world_normal < world : game.stats.high_world_survival < world);
			}
			else {
				DrawPureFrameCenter(spacer2+spacer, 75, ITEM_WIDTH, 200, color, (int)AtlasIndex.BLOCK_FADEIN_LIGHT);

				spacer2.y = spacer2.y-MINOR_WIDTH;
				SelectAndDrawItem("CONTINUE", spacer2+spacer, 0, !game.grid_states[(!game.mode_survival ? 0 : 1)].saved);
				spacer2.y += MINOR_WIDTH;
				
				// Worlds 1 to 5 use ids 1 to 5. World 1 is never dimmed; the others are dimmed
				// while the mode's best world is below them. Dimmed buttons skip hover
				// registration. [+] (6) opens the extra-levels grid.
				SelectAndDrawMinorItem("1", spacer2+spacer-Vector2.right*200, 1, false);
				SelectAndDrawMinorItem("2", spacer2+spacer-Vector2.right*0, 2, 
								!game.mode_survival ? game.stats.high_world_normal < 2 : game.stats.high_world_survival < 2);
				SelectAndDrawMinorItem("3", spacer2+spacer+Vector2.right*200, 3, 
								!game.mode_survival ? game.stats.high_world_normal < 3 : game.stats.high_world_survival < 3);
				
				spacer2.y += MINOR_WIDTH;
				SelectAndDrawMinorItem("4", spacer2+spacer-Vector2.right*200, 4, 
								!game.mode_survival ? game.stats.high_world_normal < 4 : game.stats.high_world_survival < 4);
				SelectAndDrawMinorItem("5", spacer2+spacer-Vector2.right*0, 5, 
								!game.mode_survival ? game.stats.high_world_normal < 5 : game.stats.high_world_survival < 5);
				SelectAndDrawMinorItem("[+]", spacer2+spacer+Vector2.right*200, 6, false);
			}
			
			spacer2.y += 125;
			SelectAndDrawItem("BEST SCORES", spacer2+spacer, 20, false);
			
			spacer2.y += 125;
			DrawMusicColorOptions(spacer2+spacer);
			
			spacer2.y = RGame.UI_Y;
			SelectAndDrawMinorItemSmall("BACK", spacer2+spacer*0.5f + Vector2.right*0, 13, false);
		}
		
		public void DrawZenSelect() {
			// Zen uses saved grid slot 2 for CONTINUE (0); NEW GAME is 1. The frame is centred at
			// -100 with items at -150 and -50, the options at 100, and BACK is 13.
			anim_state4 = (1-alpha)*(1-alpha);
			Vector2 spacer = Vector2.right * (anim_state4 * (!fade_die ? -100 : MINOR_WIDTH));
			
			Vector2 spacer2 = position - Vector2.up*RGame.UI_Y;
			
			string s = (!game.mode_survival ? (!game.mode_zen ? "INFINITE" : "ZEN") : "SURVIVAL");
			DrawTitle("ZEN MODE", spacer2+spacer*1.5f);
			
			spacer2.y = -300;
			DrawStringSmall("NO ACHIEVEMENTS IN ZEN MODE", spacer2+spacer, 0.8f, UIElement.StringOffset.CENTER, game.C_fg0, alpha);
			
			Color color = game.C_bg2;
			color.a = alpha;
			
			spacer2.y = spacer2.y+200;
			DrawPureFrameCenter(spacer2+spacer, 75, ITEM_WIDTH, MINOR_WIDTH, color, (int)AtlasIndex.BLOCK_FADEIN_LIGHT);
			
			spacer2.y -= 50;
			SelectAndDrawItem("CONTINUE", spacer2+spacer, 0, !game.grid_states[2].saved);
			spacer2.y += MINOR_WIDTH;
			SelectAndDrawItem("NEW GAME", spacer2+spacer, 1, false);
			
			spacer2.y += 150;
			DrawMusicColorOptions(spacer2+spacer);
			
			spacer2.y = RGame.UI_Y;
			SelectAndDrawMinorItemSmall("BACK", spacer2+spacer*0.5f, 13, false);
		}
		
		public void DrawSubTitle(Vector2 pos, string s, Color c) {
			// The passed colour's alpha is replaced with the element's alpha.
			c.a = alpha;
			
			DrawPureBarCenter(pos-Vector2.up*SUB_TITLE_OFFSET, SUB_TITLE_HEIGHT, SUB_TITLE_WIDTH+40, c, (int)AtlasIndex.BLOCK_FADEOUT_LARGE);
			
			DrawStringSmall(s, pos-Vector2.up*SUB_TITLE_OFFSET, 0.8f, UIElement.StringOffset.CENTER, 
							game.C_bg0, alpha);
		}
		
		public void DrawMusicColorOptions(Vector2 pos) {
			// Music A, B and C are ids 7 to 9, lit by music_track and all dimmed when music volume
			// is 0. The colour row 150 below uses ids 10 to 12 and dark_type 0 to 2, placed with
			// BOTH at +200 and DARK at -200.
			Color c;

			c = game.C_bg2;
			c.a = alpha;
			DrawPureFrameCenter(pos, 75, ITEM_WIDTH, 0, c, (int)AtlasIndex.BLOCK_FADEIN_LIGHT);
			DrawSubTitle(pos, "MUSIC", c);
			SelectAndDrawMinorItemToggle("A", pos-Vector2.right*200, 7, game.music_track==0, game.option_volume_music == 0);
			SelectAndDrawMinorItemToggle("B", pos+Vector2.right*0, 8, game.music_track==1, game.option_volume_music == 0);
			SelectAndDrawMinorItemToggle("C", pos+Vector2.right*200, 9, game.music_track==2, game.option_volume_music == 0);

			pos.y += 150;
			DrawPureFrameCenter(pos, 75, ITEM_WIDTH, 0, c, (int)AtlasIndex.BLOCK_FADEIN_LIGHT);
			DrawSubTitle(pos, "COLOR", c);
			SelectAndDrawMinorItemToggleSmall("BOTH", pos+Vector2.right*200, 10, game.dark_type==0, false);
			SelectAndDrawMinorItemToggleSmall("LIGHT", pos+Vector2.right*0, 11, game.dark_type==1, false);
			SelectAndDrawMinorItemToggleSmall("DARK", pos-Vector2.right*200, 12, game.dark_type==2, false);
		}
		
		public void DrawMainMenu() {
			anim_state4 = (1-alpha)*(1-alpha);
			Vector2 spacer = Vector2.right * (anim_state4 * (!fade_die ? -100 : MINOR_WIDTH));

			// The logo sits UI_Y-50 above position and is drawn before the iphone5 shift, so it
			// does not move with the list.
			Vector2 spacer2 = position - Vector2.up * (RGame.UI_Y - 50);
			DrawSlydris(spacer2);
			
			if (UnityManager.iphone5) {
				spacer2.y += RGame.UI_IP5_DIFF;
			}
			
			// sub_state 3 (rating prompt) and sub_state 4 (exit prompt) each draw two items, ids 0
			// and 1, and return before the main list. The rating prompt's second label depends on
			// whether rate_the_game_lines is 300.
			if (game.sub_state == 3) {
				spacer2.y += 300;
				DrawSubTitle(spacer2+spacer, "RATE SLYDRIS NOW?", game.C_fg1);

				spacer2.y += 50;
				SelectAndDrawItem("RATE IT", spacer2+spacer, 0, false);

				spacer2.y += 150;
				SelectAndDrawItem(game.rate_the_game_lines != 300 ? "NOT NOW" : "NO THANKS", spacer2+spacer, 1, false);
				
				return;
			}
			else
			if (game.sub_state == 4) {
				spacer2.y += 300;
				DrawSubTitle(spacer2+spacer, "EXIT THE GAME?", game.C_fg1);
				
				spacer2.y += 50;
				SelectAndDrawItem("EXIT", spacer2+spacer, 0, false);
				
				spacer2.y += 150;
				SelectAndDrawItem("CANCEL", spacer2+spacer, 1, false);
				
				return;
			}
			
			Color color = game.C_bg2;
			color.a = alpha;
			
			bool locked = !game.tutorial_finished;
			// After the tutorial, the menu offers INFINITE (0), ZEN (2) and SURVIVAL (1). SURVIVAL
			// stays locked until stats.high_world_normal is at least 1. Before the tutorial, only
			// PLAY (0) is shown.
			if (game.tutorial_finished) {
				spacer2.y += 200;
				DrawPureFrameCenter(spacer2+spacer, 75, ITEM_WIDTH, MINOR_WIDTH, color, (int)AtlasIndex.BLOCK_FADEIN_LIGHT);
				
				spacer2.y -= 50;
				SelectAndDrawItem(game.tutorial_finished ? "INFINITE" : "TUTORIAL", spacer2+spacer, 0, false);
				spacer2.y += MINOR_WIDTH;
				
				locked = !game.tutorial_finished;
				SelectAndDrawItem(!locked ? "ZEN" : "LOCKED", spacer2+spacer*1, 2, locked);
				
				spacer2.y += 150;
				DrawPureFrameCenter(spacer2+spacer, 75, ITEM_WIDTH, 0, color, (int)AtlasIndex.BLOCK_FADEIN_LIGHT);

				locked = (!game.tutorial_finished || game.stats.high_world_normal < 1);
				SelectAndDrawItem(!locked ? "SURVIVAL" : "LOCKED", spacer2+spacer, 1, locked);
			}
			else {
				spacer2.y += 250;
				DrawPureFrameCenter(spacer2+spacer, 75, ITEM_WIDTH, 0, color, (int)AtlasIndex.BLOCK_FADEIN_LIGHT);
			
				SelectAndDrawItem("PLAY", spacer2+spacer, 0, false);
			}
			spacer2.y += 175;
			locked = !game.tutorial_finished;
			// ACHIEVEMENTS (3) is locked until the tutorial is finished. OPTIONS is 4 and MORE
			// GAMES is 5. The "NEW!" tag on MORE GAMES follows MoreGames.NewGameExists(4).
			SelectAndDrawItem("ACHIEVEMENTS", spacer2+spacer, 3, locked);
			spacer2.y += MINOR_WIDTH;
			
			SelectAndDrawItem("OPTIONS", spacer2+spacer, 4, false);
			spacer2.y += MINOR_WIDTH;

			SelectAndDrawItem("MORE GAMES", spacer2+spacer, 5, false);
			
			if (MoreGames.NewGameExists(4)) {	
				color = Color.Lerp(game.C_blocks2[0], game.C_blocks0[0], anim_state2);
				color.a = alpha;
				
				spacer2.x += 250;
				DrawPureBarCenter(spacer2+spacer, 18, 55, color, (int)AtlasIndex.BLOCK_FADEOUT);
				
				DrawStringSmall("NEW!", spacer2+spacer, 0.8f, UIElement.StringOffset.CENTER, game.C_bg0, alpha);
			}
		}
		
		public void SelectAndDrawMinorItemToggle(string s, Vector2 pos, int selection, bool toggle, bool fade) {
			// When toggled, this draws an empty minor item first, which keeps its hover and
			// selection look, then overlays glow bars and the label in large text. When not
			// toggled, it draws a plain item.
			if (toggle) {
				SelectAndDrawMinorItem("", pos, selection, fade);
				
				Color c = Color.Lerp(game.C_blocks0[0], game.C_blocks2[0], anim_state2);
				c.a = alpha;
				DrawPureBarCenter(pos, 35, MINOR_WIDTH, c, (int)AtlasIndex.BLOCK_FADEOUT_GLOW);
				
				c = game.C_blocks2[0];
				c.a = alpha*0.6f;
				DrawPureBarCenter(pos, 55, MINOR_WIDTH, c, (int)AtlasIndex.CIRCLE_GRADIENT_LIGHT);
				
				c = Color.Lerp(game.C_blocks0[0], game.C_black, 0.5f + anim_state2*0.45f);
				DrawStringLarge(s, pos, 1f, UIElement.StringOffset.CENTER, c, alpha);
			}
			else {
				SelectAndDrawMinorItem(s, pos, selection, fade);
			}
		}
		
		public void SelectAndDrawMinorItemToggleSmall(string s, Vector2 pos, int selection, bool toggle, bool fade) {
			// Same as the large toggle but with small text and a width that eases from 80 to 100.
			// The outer glow height also pulses with anim_state2.
			float amt = MINOR_WIDTH * Mathfx.Sinerp(0.8f, 1f, alpha);
			
			if (toggle) {
				SelectAndDrawMinorItemSmall("", pos, selection, fade);
				
				Color c = Color.Lerp(game.C_blocks0[0], game.C_blocks2[0], anim_state2);
				c.a = alpha;
				DrawPureBarCenter(pos, 35, amt, c, (int)AtlasIndex.BLOCK_FADEOUT_GLOW);
				
				c = game.C_blocks2[0];
				c.a = alpha*0.6f;
				DrawPureBarCenter(pos, 55+anim_state2*10, amt, c, (int)AtlasIndex.CIRCLE_GRADIENT_LIGHT);
				
				c = Color.Lerp(game.C_blocks0[0], game.C_black, 0.5f + anim_state2*0.45f);
				DrawStringSmall(s, pos, 1f, UIElement.StringOffset.CENTER, c, alpha);
			}
			else {
				SelectAndDrawMinorItemSmall(s, pos, selection, fade);
			}
		}
		
		public void SelectAndDrawItemToggle(string s, Vector2 pos, int selection, bool toggle, bool fade) {
			// side_gap eases from 225 to 250, the half-width of a 500-wide item, so the indicator
			// sits at the item's right end. It is lit and glowing when toggled and dim otherwise.
			float side_gap = ITEM_WIDTH*Mathfx.Sinerp(0.45f, 0.5f, alpha);
			
			SelectAndDrawItem(s, pos, selection, fade);
				
			if (toggle) {
				Color c = Color.Lerp(game.C_blocks0[0], game.C_blocks2[0], anim_state2);
				game.DrawQuadUI(pos + Vector2.right*side_gap, 30, 30, c, alpha, (int)AtlasIndex.BLOCK_FADEIN_LIGHT);
				game.DrawQuadUI(pos + Vector2.right*side_gap, 20, 20, c, alpha, (int)AtlasIndex.BLOCK_FADEOUT_GLOW);
				
				game.DrawQuadUI(pos + Vector2.right*side_gap, 60 + anim_state2*20, 50, game.C_blocks2[0], alpha*0.7f, (int)AtlasIndex.CIRCLE_GRADIENT_LIGHT);
				
			}
			else {
				game.DrawQuadUI(pos + Vector2.right*side_gap, 30, 30, game.C_blocks0[0], alpha*0.75f, (int)AtlasIndex.BLOCK_FADEIN_LIGHT);
			}
		}
		
		public void SelectAndDrawItemStep(string s, Vector2 pos, int selection, int amount, bool fade) {
			// amount is a level from 0 to 4. It is shown as a square and four ticks from 15 below
			// the item up in steps of 10; tick i lights when amount > i, so amount 2 lights the
			// ticks at +15 and +5. The indicator is hidden entirely when fade is set.
			float side_gap = ITEM_WIDTH*Mathfx.Sinerp(0.45f, 0.5f, alpha);
			
			SelectAndDrawItem(s, pos, selection, fade);
				
			if (!fade) {
				Color c = Color.Lerp(game.C_blocks0[0], game.C_blocks2[0], anim_state2);
				if (amount > 0)
					game.DrawQuadUI(pos + Vector2.right*side_gap, 30, 30, c, alpha, (int)AtlasIndex.BLOCK_FADEIN_LIGHT);
				else
					game.DrawQuadUI(pos + Vector2.right*side_gap, 30, 30, game.C_blocks0[0], alpha*0.75f, (int)AtlasIndex.BLOCK_FADEIN_LIGHT);
				
				pos.y += 15;
				for (int i = 0; i < 4; i ++) {
					if (amount > i) {
						game.DrawQuadUI(pos + Vector2.right*side_gap, 20, 3, c, alpha, (int)AtlasIndex.BLOCK_FADEOUT);
						
						game.DrawQuadUI(pos + Vector2.right*side_gap, 60 + anim_state2*20, 15f, game.C_blocks2[0], alpha*0.7f, (int)AtlasIndex.CIRCLE_GRADIENT_LIGHT);
					}
					else {
						game.DrawQuadUI(pos + Vector2.right*side_gap, 20, 3, game.C_blocks0[0], alpha*0.25f, (int)AtlasIndex.BLOCK_FADEOUT);
					}
					
					pos.y -= 10;
				}
			}
		}	
		
		public void DrawTitle(string s, Vector2 pos) {
			// Title width is 560, or 610 with the ipad flag, eased from 90%. The text is drawn at
			// scale 1, or 1.1 with ipad.
			float max_size = (!UnityManager.ipad ? 560 : 610)*Mathfx.Sinerp(0.9f, 1f, alpha);
			
			Color b_color = Color.Lerp(game.C_blocks1[0], game.C_blocks3[0], anim_state2);
			b_color.a = alpha;
			DrawPureBarCenter(pos, 65f, max_size, b_color, (int)AtlasIndex.BLOCK_FADEOUT_LARGE);
			
			b_color = game.C_blocks0[0];
			b_color.a = alpha;
			DrawPureBarCenter(pos, 50f, max_size, b_color, (int)AtlasIndex.BLOCK_FADEOUT);

			b_color = Color.Lerp(game.C_blocks2[0], game.C_blocks0[0], anim_state2*0.8f);
			b_color.a = alpha;
			DrawPureBarCenter(pos, 42f, max_size, b_color, (int)AtlasIndex.BLOCK_FADEIN_G_UP2);
			
			DrawStringLarge(s, pos, !UnityManager.ipad ? 1f : 1.1f, UIElement.StringOffset.CENTER, game.C_bg0, alpha);
			
			b_color = game.C_white;
			b_color.a = alpha*0.6f;
			DrawPureBarCenter(pos, 45, max_size, b_color, (int)AtlasIndex.BLOCK_SHINE2);
		}
		
		public void SelectAndDrawItem(string s, Vector2 pos, int selection, bool fade) {
			// TestMouseInRect takes half-extents, so 290 and 40 give a 580×80 hover box. Dimmed
			// items and dying menus register no hover. highlight compares against the shared
			// game.menu_selection.
			if (!fade && !fade_die) {
			    TestMouseInRect(pos, 290, 40, selection); // gap width/height
			}
			
			bool highlight = game.menu_selection == selection;
			
			DrawItem(s, pos, highlight, fade);
		}
		
		public void DrawItem(string s, Vector2 pos, bool highlight, bool fade) {
			// There are three looks: highlighted (width eases in from 110%, pulsing border, extra
			// glow while still fading in), dimmed (dark, faint shine) and normal (width eases from
			// 450 to 500).
			float max_sz = ITEM_WIDTH*(!highlight ? Mathfx.Sinerp(0.9f, 1f, alpha) : Mathfx.Sinerp(1.1f, 1f, alpha));
			float height = 40;
			
			Color c;
			Color c2 = game.C_white;
			if (highlight) {
				if (alpha < 1) {
					c = game.C_blocks2[0];
					c.a = alpha*alpha*alpha;
					game.DrawQuadUI(pos, max_sz*1.25f, max_sz*0.25f, c, c.a, (int)AtlasIndex.CIRCLE_GRADIENT_LIGHT);
				}
				
				c = Color.Lerp(game.C_blocks2[0], game.C_blocks0[0], anim_state2);
				c.a = alpha;
				DrawPureBarCenter(pos, height+18, max_sz, c, (int)AtlasIndex.BLOCK_FADEOUT_LARGE);
				
				c = game.C_blocks0[2];
				c.a = alpha;
				DrawPureBarCenter(pos, height, max_sz, c, (int)AtlasIndex.BLOCK_FADEOUT);
				
				c = game.C_blocks2[2];
				c.a = alpha;
				DrawPureBarCenter(pos, height-6, max_sz, c, (int)AtlasIndex.BLOCK_FADEIN_G_UP2);
				
				c = Color.Lerp(game.C_blocks0[0], game.C_black, 0.5f + anim_state2*0.45f);
				
				DrawStringLarge(s, pos, 1f, UIElement.StringOffset.CENTER, 
									c, alpha);
				
				c2.a = alpha*1f;
				DrawPureBarCenter(pos, height-3, max_sz, c2, (int)AtlasIndex.BLOCK_SHINE3);
			}
			else
			if (fade) {
				c = Color.Lerp(game.C_blocks0[2], game.C_black, 0.5f);
				c.a = alpha;
				DrawPureBarCenter(pos, height+5, max_sz, c, (int)AtlasIndex.BLOCK_FADEOUT);
				
				c = game.C_blocks0[2];
				c.a = alpha;
				DrawPureBarCenter(pos, height-6, max_sz, c, (int)AtlasIndex.BLOCK_FADEIN_G_UP2);
				
				DrawStringLarge(s, pos, 1f, UIElement.StringOffset.CENTER, 
									game.C_blocks0[2], alpha);
				
				c2.a = alpha*0.4f;
				DrawPureBarCenter(pos, height-3, max_sz, c2, (int)AtlasIndex.BLOCK_FADEIN2);
			}
			else {
				c = game.C_blocks1[2];
				c.a = alpha;
				DrawPureBarCenter(pos, height+5, max_sz, c, (int)AtlasIndex.BLOCK_FADEOUT);
				
				c = game.C_black;
				c.a = alpha;
				DrawPureBarCenter(pos, height, max_sz, c, (int)AtlasIndex.BLOCK_FADEOUT);
				
				c = Color.Lerp(game.C_blocks1[2], game.C_blocks1[0], 0.1f+anim_state2*0.3f);
				c.a = alpha;
				DrawPureBarCenter(pos, height-6, max_sz, c, (int)AtlasIndex.BLOCK_FADEIN_G_UP2);
				
				c = game.C_blocks3[2];
				DrawStringLarge(s, pos, 1f, UIElement.StringOffset.CENTER, 
									c, alpha);
				
				c2.a = alpha*0.8f;
				DrawPureBarCenter(pos, height-3, max_sz, c2, (int)AtlasIndex.BLOCK_SHINE3);
			}
		}
		
		public void SelectAndDrawMinorItem(string s, Vector2 pos, int selection, bool fade) {
			if (!fade && !fade_die) {
			    TestMouseInRect(pos, 90, 40, selection); // gap width/height
			}
			
			bool highlight = game.menu_selection == selection;
			
			DrawMinorItem(s, pos, highlight, fade, false);
		}
		
		public void DrawMinorItem(string s, Vector2 pos, bool highlight, bool fade, bool small) {
			// Highlighted minor items shrink from 120 to 100 wide, while others grow from 80. In
			// the small style, labels over 6 characters draw at 0.85 scale, so "CREDITS" (7
			// characters) shrinks but "BACK" does not.
			float max_sz = MINOR_WIDTH*(!highlight ? Mathfx.Sinerp(0.8f, 1f, alpha) : Mathfx.Sinerp(1.2f, 1f, alpha));
			float height = 40;
			
			float extra_scl = 1f;
			if (small && s.Length > 6) {
				extra_scl = 0.85f;
			}
			
			Color c;
			Color c2 = game.C_white;
			if (highlight) {
				if (alpha < 1) {
					c = game.C_blocks2[0];
					c.a = alpha*alpha*alpha;
					game.DrawQuadUI(pos, max_sz*2.5f, max_sz*0.75f, c, c.a, (int)AtlasIndex.CIRCLE_GRADIENT_LIGHT);
				}
				
				c = Color.Lerp(game.C_blocks2[0], game.C_blocks0[0], anim_state2);
				c.a = alpha;
				DrawPureBarCenter(pos, height+18, max_sz, c, (int)AtlasIndex.BLOCK_FADEOUT_LARGE);
				
				c = game.C_blocks0[2];
				c.a = alpha;
				DrawPureBarCenter(pos, height, max_sz, c, (int)AtlasIndex.BLOCK_FADEOUT);
				
				c = game.C_blocks2[2];
				c.a = alpha;
				DrawPureBarCenter(pos, height-6, max_sz, c, (int)AtlasIndex.BLOCK_FADEIN_G_UP2);
				
				c = Color.Lerp(game.C_blocks1[0], game.C_black, 0.5f + anim_state2*0.45f);
				if (small)
					DrawStringSmall(s, pos, extra_scl, UIElement.StringOffset.CENTER, 
									c, alpha);
				else
					DrawStringLarge(s, pos, 1f, UIElement.StringOffset.CENTER, 
									c, alpha);
				
				c2.a = alpha*1f;
				DrawPureBarCenter(pos, height-3, max_sz, c2, (int)AtlasIndex.BLOCK_SHINE3);
			}
			else
			if (fade) {
				c = Color.Lerp(game.C_blocks0[2], game.C_black, 0.5f);
				c.a = alpha;
				DrawPureBarCenter(pos, height+5, max_sz, c, (int)AtlasIndex.BLOCK_FADEOUT);
				
				c = game.C_blocks0[2];
				c.a = alpha;
				DrawPureBarCenter(pos, height-6, max_sz, c, (int)AtlasIndex.BLOCK_FADEIN_G_UP2);
				
				c = game.C_blocks0[2];
				if (small)
					DrawStringSmall(s, pos, extra_scl, UIElement.StringOffset.CENTER, 
									c, alpha);
				else
					DrawStringLarge(s, pos, 1f, UIElement.StringOffset.CENTER, 
									c, alpha);
				
				c2.a = alpha*0.4f;
				DrawPureBarCenter(pos, height-3, max_sz, c2, (int)AtlasIndex.BLOCK_FADEIN2);
			}
			else {
				c = game.C_blocks1[2];
				c.a = alpha;
				DrawPureBarCenter(pos, height+5, max_sz, c, (int)AtlasIndex.BLOCK_FADEOUT);
				
				c = game.C_black;
				c.a = alpha;
				DrawPureBarCenter(pos, height, max_sz, c, (int)AtlasIndex.BLOCK_FADEOUT);
				
				c = Color.Lerp(game.C_blocks1[2], game.C_blocks1[0], 0.1f+anim_state2*0.3f);
				c.a = alpha;
				DrawPureBarCenter(pos, height-6, max_sz, c, (int)AtlasIndex.BLOCK_FADEIN_G_UP2);
				
				if (small)
					DrawStringSmall(s, pos, extra_scl, UIElement.StringOffset.CENTER, 
									game.C_blocks3[2], alpha);
				else
					DrawStringLarge(s, pos, 1f, UIElement.StringOffset.CENTER, 
									game.C_blocks3[2], alpha);
				
				c2.a = alpha*0.8f;
				DrawPureBarCenter(pos, height-3, max_sz, c2, (int)AtlasIndex.BLOCK_SHINE3);
			}
		}
		
		public void DrawItemCustom(int tex, Vector2 pos, float width, bool highlight, bool fade) {
			// Uses the same three looks as DrawItem, but with a caller-given width and a 25×25
			// icon quad from atlas index tex in place of text.
			Color c;
			Color c2 = game.C_white;
			if (highlight) {
				c = Color.Lerp(game.C_blocks2[0], game.C_blocks0[0], anim_state2);
				c.a = alpha;
				DrawPureBarCenter(pos, 40+18, width, c, (int)AtlasIndex.BLOCK_FADEOUT_LARGE);
				
				c = game.C_blocks0[2];
				c.a = alpha;
				DrawPureBarCenter(pos, 40, width, c, (int)AtlasIndex.BLOCK_FADEOUT);
				
				c = game.C_blocks2[2];
				c.a = alpha;
				DrawPureBarCenter(pos, 40-6, width, c, (int)AtlasIndex.BLOCK_FADEIN_G_UP2);
					
				if (tex != 75)
					game.DrawQuadUI(pos, 25, 25, game.C_black, alpha, tex);
				else
					game.DrawQuadUI(pos, 25, 25, game.C_white, alpha, tex);
				
				c2.a = alpha*1f;
				DrawPureBarCenter(pos, 40-3, width, c2, (int)AtlasIndex.BLOCK_SHINE3);
			}
			else
			if (fade) {
				c = Color.Lerp(game.C_blocks0[2], game.C_black, 0.5f);
				c.a = alpha;
				DrawPureBarCenter(pos, 45, width, c, (int)AtlasIndex.BLOCK_FADEOUT);
				
				c = game.C_blocks0[2];
				c.a = alpha;
				DrawPureBarCenter(pos, 40-6, width, c, (int)AtlasIndex.BLOCK_FADEIN_G_UP2);
				
				if (tex != 75)
					game.DrawQuadUI(pos, 25, 25, game.C_blocks0[2], alpha, tex);
				else
					game.DrawQuadUI(pos, 25, 25, game.C_blocks2[2], alpha*0.5f, tex);
								
				c2.a = alpha*0.4f;
				DrawPureBarCenter(pos, 40-3, width, c2, (int)AtlasIndex.BLOCK_FADEIN2);
			}
			else {
				
				c = game.C_blocks1[2];
				c.a = alpha;
				DrawPureBarCenter(pos, 45, width, c, (int)AtlasIndex.BLOCK_FADEOUT);
				
				c = game.C_black;
				c.a = alpha;
				DrawPureBarCenter(pos, 40, width, c, (int)AtlasIndex.BLOCK_FADEOUT);
				
				c = Color.Lerp(game.C_blocks1[2], game.C_blocks1[0], 0.1f+anim_state2*0.3f);
				c.a = alpha;
				DrawPureBarCenter(pos, 40-6, width, c, (int)AtlasIndex.BLOCK_FADEIN_G_UP2);
				
				game.DrawQuadUI(pos, 25, 25, game.C_blocks3[2], alpha, tex);
					
				c2.a = alpha*0.8f;
				DrawPureBarCenter(pos, 40-3, width, c2, (int)AtlasIndex.BLOCK_SHINE3);
			}
		}
		
		public void SelectAndDrawMinorItemSmall(string s, Vector2 pos, int selection, bool fade) {
			if (!fade && !fade_die) {
			    TestMouseInRect(pos, 90, 40, selection); // gap width/height
			}
			
			bool highlight = game.menu_selection == selection;
			
			DrawMinorItem(s, pos, highlight, fade, true);
		}
		
		public void TestMouseInRect(Vector2 pos, float x, float y, int selection) {
			// x and y are half-extents; pos (0,100) with 290×40 covers x -290 to 290 and y 60 to
			// 140. A hit overwrites game.mouse_menu_selection and a miss leaves it unchanged.
			// Where boxes overlap, the one tested later in draw order wins.
			Rect r = new Rect(pos.x - x, pos.y - y, x*2, y*2);
			
		    if (r.Contains(game.mouse_position))
				game.mouse_menu_selection = selection;
		}

		public void DrawBGCircleRing() {
			// This advances state while drawing, by anim_state5 × FRAMETIME_ACTUAL per call, so
			// calling it twice in one frame doubles the rate.
			anim_state += anim_state5*RGame.FRAMETIME_ACTUAL;
			
			Color b_color = game.C_bg1;
			b_color.a = alpha;

			game.DrawRing(position, anim_state, anim_state2, b_color, tex_index);
		}
		
		public void DrawFGCircleRing() {
			anim_state += anim_state5*RGame.FRAMETIME_ACTUAL;
			
			Color b_color = Color.Lerp(game.C_fg0, game.C_fg1, anim_state4*anim_state3);
			b_color.a = alpha;
			
			game.DrawRing(position, anim_state, anim_state2, b_color, tex_index);
		}
		
		public void DrawBGCircleBasic() {
			// Outer quad of size anim_state+anim_state2 in C_bg2, with the inner quad of size
			// anim_state in C_bg1 drawn on top.
			float s = anim_state + anim_state2;
			game.DrawQuadUI(position, s, s, game.C_bg2, alpha, tex_index);
			
			s = anim_state;
			game.DrawQuadUI(position, s, s, game.C_bg1, alpha, tex_index);
		}
		
		public void DrawFGCircleBasic() {
			// The size grows by anim_state4·anim_state2, and the colour moves toward C_fg1 by
			// anim_state4·anim_state3.
			float s = anim_state + anim_state4*anim_state2;
			
			Color b_color = Color.Lerp(game.C_fg0, game.C_fg1, anim_state4*anim_state3);
			
			game.DrawQuadUI(position, s, s, b_color, alpha, tex_index);
		}
		
		public enum StringOffset {
			CENTER, RIGHT, LEFT
		};
		
		public void DrawStringLargeShadow (string s, Vector2 pos, float scale, StringOffset so, 
									Color c1, Color c2, float a) {
			// The shadow in colour c2 is drawn first, offset (2,2), so the main text lands on top.
			// a replaces both colours' alpha.
			pos.y += scale*LARGE_OFFSET;
			
			c1.a = a;
			c2.a = a;
			switch (so) {
				case StringOffset.CENTER:
					game.DrawStringAlignCenter(s, pos+Vector2.one*2, LARGE_STRING*scale, c2);
					game.DrawStringAlignCenter(s, pos, LARGE_STRING*scale, c1);
					break;
					
				case StringOffset.RIGHT:
					game.DrawStringAlignRight(s, pos+Vector2.one*2, LARGE_STRING*scale, c2);
					game.DrawStringAlignRight(s, pos, LARGE_STRING*scale, c1);
					break;
					
				case StringOffset.LEFT:
					game.DrawStringAlignLeft(s, pos+Vector2.one*2, LARGE_STRING*scale, c2);
					game.DrawStringAlignLeft(s, pos, LARGE_STRING*scale, c1);
					break;
			}
		}
		
		public void DrawStringLarge (string s, Vector2 pos, float scale, StringOffset so, 
									Color c1, float a) {
			// a replaces c1's alpha. The y shift of scale×4.8 keeps the large string's position
			// consistent across scales.
			pos.y += scale*LARGE_OFFSET;
			
			c1.a = a;
			switch (so) {
				case StringOffset.CENTER:
					game.DrawStringAlignCenter(s, pos, LARGE_STRING*scale, c1);
					break;
					
				case StringOffset.RIGHT:
					game.DrawStringAlignRight(s, pos, LARGE_STRING*scale, c1);
					break;
					
				case StringOffset.LEFT:
					game.DrawStringAlignLeft(s, pos, LARGE_STRING*scale, c1);
					break;
			}
		}
		
		public void DrawStringSmall (string s, Vector2 pos, float scale, StringOffset so, 
									Color c1, float a) {
			// Same as DrawStringLarge with the small size and a y shift of scale×3.2.
			pos.y += scale*SMALL_OFFSET;
			
			c1.a = a;
			switch (so) {
				case StringOffset.CENTER:
					game.DrawStringAlignCenter(s, pos, SMALL_STRING*scale, c1);
					break;
					
				case StringOffset.RIGHT:
					game.DrawStringAlignRight(s, pos, SMALL_STRING*scale, c1);
					break;
					
				case StringOffset.LEFT:
					game.DrawStringAlignLeft(s, pos, SMALL_STRING*scale, c1);
					break;
			}
		}
		
		public void DrawStringSmallShadow (string s, Vector2 pos, float scale, StringOffset so, 
									Color c1, Color c2, float a) {
			// Same as the large shadow version, but with a (1,1) shadow offset.
			pos.y += scale*SMALL_OFFSET;
			
			c1.a = a;
			c2.a = a;
			switch (so) {
				case StringOffset.CENTER:
					game.DrawStringAlignCenter(s, pos+Vector2.one, SMALL_STRING*scale, c2);
					game.DrawStringAlignCenter(s, pos, SMALL_STRING*scale, c1);
					break;
					
				case StringOffset.RIGHT:
					game.DrawStringAlignRight(s, pos+Vector2.one, SMALL_STRING*scale, c2);
					game.DrawStringAlignRight(s, pos, SMALL_STRING*scale, c1);
					break;
					
				case StringOffset.LEFT:
					game.DrawStringAlignLeft(s, pos+Vector2.one, SMALL_STRING*scale, c2);
					game.DrawStringAlignLeft(s, pos, SMALL_STRING*scale, c1);
					break;
			}
		}
	}	
}
