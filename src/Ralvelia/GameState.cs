/*
 * Ten game states numbered 0 to 9; unlike most of these enums, it has no count member.
 */
using System;
namespace Ralvelia
{
	[System.Serializable]
	public enum GameState
	{
		GS_MAIN_MENU = 0,
		GS_INTRO,
		GS_MODE_SELECT,
		GS_ZEN_SELECT,
		GS_LEADERBOARDS,
		GS_GAMEPLAY,
		GS_ACHIEVEMENTS,
		GS_MORE_GAMES,
		GS_HELP,
		GS_OPTIONS,
	}
}
