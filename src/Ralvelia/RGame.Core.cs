/*
 * Sets up the game's parts in order, then runs each frame: frame times first, then pending
 * downloads, input, a colour rebuild when the profile has changed, and the update of the current
 * game state. A state change asked for during a frame takes effect only once that frame's update
 * is done. Input reads only the first mouse button and reports a press, a hold and a release.
 * After a pop-up or ResetPress it reports nothing until the button has been let go. Menu picks
 * come from pairing the pointer position with what Draw recorded.
 */
using UnityEngine;

namespace Ralvelia {
	/// <summary>
	/// The game's core: construction, the frame loop, input and the fields the menus share.
	/// </summary>
	public partial class RGame {
		// Game positions are screen units, y down, with the screen centre at the origin.
		public static Vector2 SCREEN_CENTER = Vector2.zero;
		/// <summary>
		/// Gameplay and UI frame times in seconds; each ratio is that time in 60 Hz frames, so a
		/// 1/30 s frame gives a ratio of 2.
		/// </summary>
		public static float FRAMETIME_ACTUAL = 1f/60f;
		public static float UI_FRAMETIME_ACTUAL = 1f/60f;
		public static float FRAMETIME_RATIO = 1f;
		public static float UI_FRAMETIME_RATIO = 1f;
		/// <summary>
		/// Initialize moves this down by UI_IP5_DIFF on the taller screen.
		/// </summary>
		public static float UI_Y = 400f;
		public static float UI_IP5_DIFF = 88f;
		public const int VIEWPORT_HEIGHT = 960;
		public const int GAME_ID = 1;

		public UnityManager game_manager;
		public UnityAudioLayer audio;
		public UIManager[] ui_manager;
		public GridManager grid;
		public GameCamera camera;
		public GlowManager glow_bg;
		public GlowManager glow_fg;
		public SpreadManager spread_manager;
		public Achievements achievements;
		public GameStats stats;
		public GridSaveState[] grid_states;

		// states
		public GameState game_state = GameState.GS_INTRO;
		public GameState next_game_state = GameState.GS_INTRO;
		public LogicState gp_logic_state;
		public int sub_state;
		public float state_timer;
		public int menu_selection = -1;
		public int mouse_menu_selection = -1;

		// modes and menus
		public bool mode_zen, mode_survival, mode_tutorial;
		public int world_num = 1, wave_num = 1;
		public int help_page;
		public bool show_more_levels;
		public int music_track;
		public int dark_type;
		public int[] more_games_state = new int[4];
		public bool tutorial_finished;
		public bool[] tutorial_popup = new bool[(int)TutorialPopup.NUM_TUTORIAL_POPUPS];
		public bool rate_the_game_done;
		public int rate_the_game_lines = 300;

		// options
		public int option_volume_sfx = 4;
		public int option_volume_music = 4;
		public int option_zoom_glow = 2;
		public bool option_force_hi_res;
		public bool color_blind;

		// input
		public Vector2 mouse_position;
		public Vector2 mouse_position_down;
		Vector2 mouse_menu_position;
		bool input_pressed, input_pressing, input_released, input_wait_release;

		/// <summary>
		/// Scales gameplay time but not UI time; Update brings it back toward 1 at half a unit per
		/// real second.
		/// </summary>
		float time_scale = 1f;

		public RGame(UnityManager manager) {
			game_manager = manager;
			audio = manager.audio_layer_script;
		}

		/// <summary>
		/// Call once, after the constructor. achievements, tutorial_popup and grid_states must
		/// exist before LoadStats and LoadAllGridStates fill them, and LoadStats must run before
		/// option_force_hi_res is read.
		/// </summary>
		public void Initialize() {
			UI_Y = 400f + (UnityManager.iphone5 ? UI_IP5_DIFF : 0);

			ui_manager = new UIManager[(int)UILayerTypes.NUM_LAYER_TYPES];
			for (int i = 0; i < ui_manager.Length; i++)
				ui_manager[i] = new UIManager(this);

			grid = new GridManager(this);
			camera = new GameCamera(this);
			glow_bg = new GlowManager(this, false);
			glow_fg = new GlowManager(this, true);
			spread_manager = new SpreadManager(this);
			achievements = new Achievements(this);
			stats = new GameStats();
			// One per mode, indexed as GridSlot gives: 0 infinite, 1 survival, 2 zen.
			grid_states = new GridSaveState[3];
			for (int i = 0; i < grid_states.Length; i++)
				grid_states[i] = new GridSaveState();

			LoadStats();
			LoadAllGridStates();
			game_manager.UpdateBaseLayer(!option_force_hi_res);
			ResetSound();

			MoreGames.DownloadGameList(GAME_ID);

			game_state = next_game_state = GameState.GS_INTRO;
			sub_state = 0;
			state_timer = 0;
			// -1 matches no profile of world 1 or later, so the first Update calls MakeColors.
			old_color_profile = -1;
		}

		public void Update() {
			UI_FRAMETIME_ACTUAL = Time.deltaTime;
			UI_FRAMETIME_RATIO = UI_FRAMETIME_ACTUAL * 60f;
			// Example: a 1/60 s frame with time_scale 0.5 gives 0.5 + 1/120, and gameplay runs at
			// that fraction of real time.
			time_scale = Mathf.Min(1f, time_scale + UI_FRAMETIME_ACTUAL * 0.5f);
			FRAMETIME_ACTUAL = UI_FRAMETIME_ACTUAL * time_scale;
			FRAMETIME_RATIO = FRAMETIME_ACTUAL * 60f;

			// The game-list and news downloads are polled each frame until their flags report them
			// done.
			if (!MoreGames.www_done)
				MoreGames.CheckWWW();
			if (!MoreGames.nwww_done || !MoreGames.ntwww_done)
				MoreGames.CheckNewsWWW();

			ReadInput();
			// PauseMenu holds the fade at 1; once unpaused it drops by 2 per second, so it clears
			// in half a second.
			if (!paused)
				pause_fade = Mathf.Max(0, pause_fade - UI_FRAMETIME_ACTUAL * 2f);

			// The profile folds in world, dark_type and color_blind, so the colours are rebuilt
			// only when one of them changes.
			if (old_color_profile != ColorProfile())
				MakeColors();

			switch (game_state) {
				case GameState.GS_INTRO: IntroUpdate(); break;
				case GameState.GS_MAIN_MENU: MainMenuUpdate(); break;
				case GameState.GS_MODE_SELECT: ModeSelectUpdate(); break;
				case GameState.GS_ZEN_SELECT: ZenSelectUpdate(); break;
				case GameState.GS_LEADERBOARDS: LeaderboardsUpdate(); break;
				case GameState.GS_GAMEPLAY:
					GameplayUpdate();
					camera.Update();
					break;
				case GameState.GS_ACHIEVEMENTS: AchievementsUpdate(); break;
				case GameState.GS_MORE_GAMES: MoreGamesUpdate(); break;
				case GameState.GS_HELP: HelpUpdate(); break;
				case GameState.GS_OPTIONS: OptionsUpdate(); break;
			}

			// The old state's handler runs to the end of this frame; the new one first runs next
			// frame.
			if (next_game_state != game_state)
				game_state = next_game_state;
		}

		// input
		//------
		void ReadInput() {
			mouse_position = ScreenToGame(Input.mousePosition);

			// A tap on the publisher's pop-up must not also press what lies under it.
			if (PopupManager.SHOW_POPUP || PopupManager.DRAWING_POPUP) {
				input_pressed = input_pressing = input_released = false;
				// Holding, or letting go during this frame, leaves the wait flag set, so the
				// release that closes the pop-up is not seen as a tap.
				input_wait_release = Input.GetMouseButton(0) || Input.GetMouseButtonUp(0);
				return;
			}

			// Reports nothing until the button is up.
			if (input_wait_release) {
				input_pressed = input_pressing = input_released = false;
				if (!Input.GetMouseButton(0))
					input_wait_release = false;
				return;
			}

			input_pressed = Input.GetMouseButtonDown(0);
			input_pressing = Input.GetMouseButton(0);
			input_released = Input.GetMouseButtonUp(0);
			// Where the press began, kept for comparing against later positions.
			if (input_pressed)
				mouse_position_down = mouse_position;
		}

		/// <summary>
		/// Screen pixels from the bottom left into game units, the inverse of what the camera
		/// shows.
		/// </summary>
		public Vector2 ScreenToGame(Vector3 screen) {
			// Height of the view at a depth of 600 from the camera's field of view; dividing by
			// the screen height gives game units per pixel. Screen y grows upward and game y
			// downward, hence the flipped y term.
			float view_h = 2f * 600f * Mathf.Tan(game_manager.main_camera.default_fov * 0.5f * Mathf.PI / 180f);
			float upp = view_h / Screen.height;
			return new Vector2((screen.x - Screen.width * 0.5f) * upp + camera_position.x,
			                   (Screen.height * 0.5f - screen.y) * upp + camera_position.y);
		}

		/// <summary>
		/// Zero until Initialize has made the camera.
		/// </summary>
		Vector2 camera_position { get { return camera != null ? camera.position : Vector2.zero; } }

		public bool InputPressed() { return input_pressed; }
		public bool InputPressing() { return input_pressing; }
		public bool InputPressComplete() { return input_released; }

		/// <summary>
		/// Forgets the press in progress; nothing counts until the button is up again.
		/// </summary>
		public void ResetPress() {
			input_pressed = input_pressing = input_released = false;
			// Only a button still held has to be let go first.
			input_wait_release = Input.GetMouseButton(0);
		}

		/// <summary>
		/// The item under the pointer, as the last drawing found it; -1 where the pointer has
		/// moved since, as a new touch has.
		/// </summary>
		public void MouseSelectUpdate() {
			menu_selection = mouse_position == mouse_menu_position ? mouse_menu_selection : -1;
		}
	}
}
