/*
 * Gives menu sound cues int ids cast straight from SoundEffect, so each id always equals that enum
 * member's value.
 */
namespace Ralvelia {
	/// <summary>
	/// Names for the SoundEffect ids that the menus play.
	/// </summary>
	public static class CueType {
		public const int MENU_GEM = (int)SoundEffect.ui_effect1;
		public const int MENU_GEM_BIG = (int)SoundEffect.ui_effect2;
		public const int MENU_GEM_MENU = (int)SoundEffect.ui_effect3;
		public const int MENU_GEM_SMALL = (int)SoundEffect.ui_hit1;
		/// <summary>
		/// Each _ADD id is the bass_hit numbered like the ui_hit on the line above it.
		/// </summary>
		public const int MENU_GEM_SMALL_ADD = (int)SoundEffect.bass_hit1;
		public const int MENU_GEM_LARGE = (int)SoundEffect.ui_hit2;
		public const int MENU_GEM_LARGE_ADD = (int)SoundEffect.bass_hit2;
		public const int MENU_GEM_MAIN = (int)SoundEffect.ui_hit3;
		public const int MENU_GEM_MAIN_ADD = (int)SoundEffect.bass_hit3;
		public const int UNLOCK_ACHIEVEMENT = (int)SoundEffect.achievement;
	}
}
