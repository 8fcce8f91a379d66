/*
 * FRONT and PAUSE as 0 and 1; NUM_LAYER_TYPES equals two, their count.
 */
namespace Ralvelia
{
	public enum UILayerTypes
	{
		FRONT = 0,
		PAUSE,

		NUM_LAYER_TYPES,
	}
}
