/*
 * LEFT, CENTER and RIGHT as 0, 1 and 2; NUM_STRING_OFFSTYPES equals three.
 */
using System;
namespace Ralvelia
{
	[System.Serializable]
	public enum StringOffset
	{
		LEFT = 0,
		CENTER,
		RIGHT,
		
		NUM_STRING_OFFSTYPES,
	}
}
