/*
 * Seven sub-states numbered 0 to 6, with no count member after them.
 */
using System;
namespace Ralvelia
{
	[System.Serializable]
	public enum GameSubState
	{
		SPAWN_LEVEL = 0,
		GAMEPLAY,
		TUTORIAL_LOAD,
		TUTORIAL_GAMEPLAY,
		TUTORIAL_CLEAR,
		TUTORIAL_DONE,
		DEAD,
	}
}
