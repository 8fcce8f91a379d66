/*
 * Twelve popup identifiers in blank-line groups; NUM_TUTORIAL_POPUPS equals 12, their count.
 */
using System;
namespace Ralvelia
{
	[System.Serializable]
	public enum TutorialPopup
	{
		LOCKED = 0,
		UPCOMING,
		MAGNET,
		SHATTER,	
		THREEROW,
		
		ZEN,
		INFINITE,
		SURVIVAL,
		
		DANGER,
		FINISH,
		SAMEROW,
		
		THREEROWREMIND,
		
		NUM_TUTORIAL_POPUPS,
	}
}
