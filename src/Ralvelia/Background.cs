using UnityEngine;

namespace Ralvelia {
	public partial class RGame {
		public float bg_flash;
		public float pulse_out;
		public float pulse_grid;
		float pulse_phase;

		/// <summary>
		/// The background's beat: pulse_out swings 0..1, pulse_grid runs 0..15 and wraps, and
		/// bg_flash (set to 1 when a game is lost) fades.
		/// </summary>
		public void BackgroundUpdate() {
			pulse_phase = (pulse_phase + 0.05f * UI_FRAMETIME_RATIO) % (Mathf.PI * 2f);
			pulse_out = 0.5f + 0.5f * Mathf.Sin(pulse_phase);
			pulse_grid = (pulse_grid + 0.25f * UI_FRAMETIME_RATIO) % 15f;
			bg_flash = Mathf.Max(0, bg_flash - UI_FRAMETIME_ACTUAL * 0.5f);

			if (game_state != GameState.GS_GAMEPLAY) {
				glow_fg.Update();
				glow_bg.Update();
				spread_manager.Update();
			}
		}
	}

	/// <summary>
	/// Slow circles behind (bg) or over (fg) the board, kept as UI elements and drawn through
	/// UIElement's circle calls.
	/// </summary>
	public class GlowManager {
		const int NUM_GLOWS = 4;
		RGame game;
		bool foreground;
		public UIElement[] glows = new UIElement[NUM_GLOWS];

		public GlowManager(RGame g, bool fg) {
			game = g;
			foreground = fg;
			for (int i = 0; i < NUM_GLOWS; i++) {
				glows[i] = new UIElement(g);
				glows[i].Create(new Vector2((i - 1.5f) * 160f, (i % 2 == 0 ? -1 : 1) * 220f), i, 0, UIElementType.NUM_UIELEMENT_TYPES);
				glows[i].tex_index = fg ? (int)AtlasIndex.CIRCLE_GRADIENT_LIGHT : (int)AtlasIndex.RING_GRADIENT1 + i % 3;
				glows[i].anim_state = i * 1.3f;
				glows[i].anim_state5 = (i % 2 == 0 ? 0.1f : -0.07f);
			}
		}

		public void Update() {
			for (int i = 0; i < NUM_GLOWS; i++) {
				UIElement e = glows[i];
				e.alpha = foreground ? 0.06f * game.pulse_out + 0.3f * game.bg_flash : 0.12f;
				if (foreground) {
					// basic circle: base size, pulse growth, flash colour
					e.anim_state = 120f + 40f * i;
					e.anim_state2 = 30f;
					e.anim_state3 = game.bg_flash;
					e.anim_state4 = game.pulse_out;
				}
				else if (i % 2 == 0)
					e.anim_state2 = 260f + 90f * i + 20f * game.pulse_out;
				else {
					e.anim_state = 180f + 60f * i;
					e.anim_state2 = 20f + 40f * game.pulse_out;
				}
			}
		}

		public void Draw() {
			for (int i = 0; i < NUM_GLOWS; i++) {
				UIElement e = glows[i];
				if (foreground) {
					if (i % 2 == 0) e.DrawFGCircleBasic(); else e.DrawFGCircleRing();
				}
				else {
					if (i % 2 == 0) e.DrawBGCircleRing(); else e.DrawBGCircleBasic();
				}
			}
		}
	}

	/// <summary>
	/// Pieces thrown off by cleared lines, shattered blocks and the board breaking up.
	/// </summary>
	public class SpreadManager {
		const int MAX_PIECES = 256;
		RGame game;
		Vector2[] pos = new Vector2[MAX_PIECES];
		Vector2[] vel = new Vector2[MAX_PIECES];
		Color[] color = new Color[MAX_PIECES];
		float[] life = new float[MAX_PIECES];
		float[] size = new float[MAX_PIECES];
		int next;

		public SpreadManager(RGame g) {
			game = g;
		}

		/// <summary>
		/// Throws count pieces from a span width units wide centred on p.
		/// </summary>
		public void AddSpread(Vector2 p, float width, Color c, int count) {
			for (int i = 0; i < count; i++) {
				int k = next;
				next = (next + 1) % MAX_PIECES;
				pos[k] = p + Vector2.right * Random.Range(-width * 0.5f, width * 0.5f);
				vel[k] = new Vector2(Random.Range(-200f, 200f), Random.Range(-400f, -50f));
				color[k] = c;
				life[k] = 1f;
				size[k] = Random.Range(4f, 12f);
			}
		}

		public void Update() {
			float dt = RGame.FRAMETIME_ACTUAL;
			for (int k = 0; k < MAX_PIECES; k++) {
				if (life[k] <= 0)
					continue;
				vel[k].y += 900f * dt;
				pos[k] += vel[k] * dt;
				life[k] -= dt * 1.2f;
			}
		}

		public void Draw() {
			for (int k = 0; k < MAX_PIECES; k++)
				if (life[k] > 0)
					game.DrawQuadUI(pos[k], size[k], size[k], color[k], life[k], (int)AtlasIndex.DOT_GLOW0);
		}
	}
}
