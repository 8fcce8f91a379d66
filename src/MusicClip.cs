/*
 * Music clips numbered 0 to 3; NUM_MUSIC_CLIPS equals four, their count.
 */
using System;
[System.Serializable]
public enum MusicClip
{
	MENU = 0,
	GAMEPLAY1,
	GAMEPLAY2,
	GAMEPLAY3,
	
	NUM_MUSIC_CLIPS,
}
