/*
 * Ten logic states numbered 0 to 9, with no count member after them.
 */
using System;
namespace Ralvelia
{
	[System.Serializable]
	public enum LogicState
	{
		COUNTDOWN = 0,
		PLAYER,
		FALLING1,
		FALLING2,
		GROW,
		LEVEL_CHECK,
		LEVEL_NEXT,
		LEVEL_NEXT_WORLD,
		LEVEL_DYING,
		SPAWN,
	}
}
