namespace Ralvelia {
	/// <summary>
	/// The image a tip shows: the atlas index of its tutorial picture (AtlasIndex.TUTORIAL_*),
	/// the colour burster just below them. -1 means no image.
	/// </summary>
	public enum TutorialTip {
		TYPE_BOMB = 66,
		TYPE_INVISIBLE = 67,
		TYPE_SHATTER = 68,
		TYPE_FREEZING = 69,
		TYPE_COMBO = 70,
		TYPE_LOCKED = 71,
	}
}
