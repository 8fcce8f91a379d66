namespace Ralvelia {
	/// <summary>
	/// Progress that unlocks worlds and modes: the best world reached in each mode. World 1 is
	/// open from the start, and with it SURVIVAL once the tutorial is done.
	/// </summary>
	public class GameStats {
		public int high_world_normal = 1;
		public int high_world_survival = 1;
	}
}
