/*
 * Block kinds numbered 0 to 5; NUM_BLOCKTYPES equals six, their count.
 */
using System;
namespace Ralvelia
{
	[System.Serializable]
	public enum BlockType
	{
		NORMAL = 0,
		COLOR_BOMB,
		EXPLOSIVE,
		LOCKED,
		FREEZING,
		SHATTER,
		
		
		NUM_BLOCKTYPES,
	}
}
