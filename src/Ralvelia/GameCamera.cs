using UnityEngine;

namespace Ralvelia {
	/// <summary>
	/// The game's view: a position in game units and shakes that die away, handed to the scene's
	/// camera every update.
	/// </summary>
	public class GameCamera {
		RGame game;
		public Vector2 position = Vector2.zero;
		public Vector2 shake = Vector2.zero;
		float[] shake_amount = new float[4];
		float[] shake_time = new float[4];

		public GameCamera(RGame g) {
			game = g;
		}

		/// <summary>
		/// Families STEEP, POWER, UPDOWN and SIDEWAYS, each in four strengths (CameraShakeType).
		/// </summary>
		public void PlayShake(CameraShakeType type, float strength) {
			int family = (int)type / 4;
			int level = (int)type % 4;
			shake_amount[family] = Mathf.Max(shake_amount[family], (2f + level * 3f) * strength);
			shake_time[family] = 0;
		}

		public void Update() {
			float dt = RGame.UI_FRAMETIME_ACTUAL;
			shake = Vector2.zero;
			for (int f = 0; f < 4; f++) {
				if (shake_amount[f] <= 0.01f) {
					shake_amount[f] = 0;
					continue;
				}
				shake_time[f] += dt;
				float a = shake_amount[f];
				switch (f) {
					case 0: // steep: sharp random jolts
						shake += new Vector2(Random.Range(-a, a), Random.Range(-a, a));
						break;
					case 1: // power: a quick swing that loses strength
						shake += new Vector2(Mathf.Sin(shake_time[f] * 50f), Mathf.Cos(shake_time[f] * 37f)) * a;
						break;
					case 2: // up and down
						shake += Vector2.up * (Mathf.Sin(shake_time[f] * 40f) * a);
						break;
					case 3: // sideways
						shake += Vector2.right * (Mathf.Sin(shake_time[f] * 40f) * a);
						break;
				}
				// steeper families die faster
				shake_amount[f] *= Mathf.Pow(f == 0 ? 0.02f : 0.08f, dt);
			}
			game.game_manager.main_camera.UpdateCamera(position, shake);
		}
	}
}
