/*
 * Achievements numbered consecutively from zero, grouped by name prefix: INF, ANY, then SUR.
 */
using System;
namespace Ralvelia
{
	[System.Serializable]
	public enum AchieveType
	{
		//INFINITE
		//----------
		INF_LEVEL_12 = 0,
		INF_SCORE_5M_TOTAL,
		INF_SCORE_500K_1GAME,
		
		//ANY
		//----------
		ANY_GET_2_8X_COMBOS,
		ANY_GET_5_6X_COMBOS,
		ANY_GET_10_4X_COMBOS,
		ANY_GET_25_COLOR_MATCH,
		ANY_CLEAR_50_MAGNETS,
		ANY_CLEAR_10_4WIDE,
		ANY_USE_10_BOMBS,
		ANY_CLEAR_200_1GAME,
		ANY_LINES_1000_TOTAL,
		
		SUR_LEVEL_8,
		SUR_SCORE_1M_TOTAL,
		SUR_SCORE_100K_1GAME,
		SUR_DROPS_1000,
		
		/// <summary>
		/// Equals 16, the count of the entries above; inserting one renumbers every later entry.
		/// </summary>
		NUM_ACHIEVEMENTS,
	}
}
