/*
 * UI element kinds numbered from zero; NUM_UIELEMENT_TYPES equals 25, their count.
 */
using System;
namespace Ralvelia
{
	[System.Serializable]
	public enum UIElementType
	{
		COMBO_METER = 0,
		MAIN_MENU,
		MODE_SELECT,
		ZEN_SELECT,
		GAMEPLAY_INFO,
		FLASHY_TEXT,
		FLASHY_TEXT_LARGE,
		FLASHY_TEXT_SMALL,
		FLASHY_TEXT_WIDE,
		PAUSE_BUTTON,
		PAUSE_MENU,
		DEATH_MENU,
		OPTIONS_MENU,
		HOW_TO_PLAY,
		CREDITS,
		ACHIEVEMENTS,
		ACHIEVEMENT_TEXT,
		CONFIRM,
		LEADERBOARD_MENU,
		MORE_GAMES_MENU,
		COMBO_NUMBER,
		BANK_BUTTON,
		HELP_SCREEN,
		TUTORIAL_TEXT,
		/// <summary>
		/// Takes 24, apart from the other flashy text entries at 5 to 8; moving it would renumber
		/// later entries.
		/// </summary>
		FLASHY_TEXT_CHAIN,
		
		NUM_UIELEMENT_TYPES,
	}
}
