/*
 * Holds seven integers: position, size, offsets and advance, copied by value as a struct.
 */
namespace Ralvelia
{
	public struct CharacterInfo
	{
		public int x, y;
		public int width, height;
		public int xoffset, yoffset;
		public int xadvance;
	}
}
