/*
 * Pairs a column and a row as integers; as a struct, it copies by value.
 */
namespace Ralvelia
{
	public struct GridLoc
	{
		public int col, row;
	}
}
