namespace Ralvelia {
	/// <summary>
	/// Achievement values, targets and names, indexed by AchieveType.
	/// </summary>
	public class Achievements {
		RGame game;
		public string[] achieve_names = {
			"INFINITE - REACH LEVEL 12",
			"INFINITE - SCORE 5,000,000 - TOTAL",
			"INFINITE - SCORE 500,000 - 1 GAME",
			"ANY - 2 COMBOS OF 8X",
			"ANY - 5 COMBOS OF 6X",
			"ANY - 10 COMBOS OF 4X",
			"ANY - 25 COLOR MATCHES",
			"ANY - CLEAR 50 MAGNETS",
			"ANY - CLEAR 10 4-WIDE BLOCKS",
			"ANY - USE 10 3-ROW BOMBS",
			"ANY - CLEAR 200 LINES - 1 GAME",
			"ANY - CLEAR 1,000 LINES - TOTAL",
			"SURVIVAL - REACH LEVEL 8",
			"SURVIVAL - SCORE 1,000,000 - TOTAL",
			"SURVIVAL - SCORE 100,000 - 1 GAME",
			"SURVIVAL - SURVIVE 1,000 DROPS",
		};
		// The targets read off the AchieveType names, in the same order.
		public int[] achieve_target = { 12, 5000000, 500000, 2, 5, 10, 25, 50, 10, 10, 200, 1000, 8, 1000000, 100000, 1000 };
		public int[] achieve_value = new int[(int)AchieveType.NUM_ACHIEVEMENTS];
		public bool[] achieve_complete = new bool[(int)AchieveType.NUM_ACHIEVEMENTS];

		public Achievements(RGame g) {
			game = g;
		}

		/// <summary>
		/// Raises a best-of value (a level, a score or lines in one game). Zen counts for nothing.
		/// </summary>
		public void AchieveMax(int id, int value) {
			if (game.mode_zen || value <= achieve_value[id])
				return;
			achieve_value[id] = value;
			CheckComplete(id);
		}

		/// <summary>
		/// Adds to a running count. Zen counts for nothing.
		/// </summary>
		public void AchieveAdd(int id, int amount = 1) {
			if (game.mode_zen)
				return;
			achieve_value[id] += amount;
			CheckComplete(id);
		}

		void CheckComplete(int id) {
			if (!achieve_complete[id] && achieve_value[id] >= achieve_target[id]) {
				achieve_complete[id] = true;
				game.NewAchievement(achieve_names[id], id);
			}
		}

		/// <summary>
		/// Values read back from the saved data: what they reach counts as done, without a banner.
		/// </summary>
		public void SetValues(int[] values) {
			for (int i = 0; i < achieve_value.Length; i++) {
				achieve_value[i] = values[i];
				achieve_complete[i] = values[i] >= achieve_target[i];
			}
		}
	}
}
