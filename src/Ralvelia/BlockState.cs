/*
 * Block states numbered 0 to 4; NUM_BLOCKSTATES equals five, their count.
 */
using System;
namespace Ralvelia
{
	[System.Serializable]
	public enum BlockState
	{
		SETTLED = 0,
		HANGING,
		FALLING,
		GROWING,
		DYING,
		
		NUM_BLOCKSTATES,
	}
}
