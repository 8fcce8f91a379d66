/*
 * Platform codes numbered 0 to 4 with NONE first; NUM_GAME_PLATFORMS equals five.
 */
using System;
namespace Ralvelia
{
	[System.Serializable]
	public enum GamePlatform
	{
		NONE = 0,
		IOS,
		GOOGLE,
		AMAZON,
		WP8,
		
		NUM_GAME_PLATFORMS,
	}
}
