/*
 * Sixteen entries in four styles, each with suffixes 0 to 3; NUM_CAMERA_SHAKE_TYPES equals 16.
 */
using System;
namespace Ralvelia
{
	[System.Serializable]
	public enum CameraShakeType
	{
		STEEP_0 = 0,
		STEEP_1,
		STEEP_2,
		STEEP_3,
		POWER_0,
		POWER_1,
		POWER_2,
		POWER_3,
		UPDOWN_0,
		UPDOWN_1,
		UPDOWN_2,
		UPDOWN_3,
		SIDEWAYS_0,
		SIDEWAYS_1,
		SIDEWAYS_2,
		SIDEWAYS_3,
		NUM_CAMERA_SHAKE_TYPES,
	}
}
