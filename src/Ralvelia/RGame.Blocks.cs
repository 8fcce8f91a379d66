using UnityEngine;

namespace Ralvelia {
	public partial class RGame {
		/// <summary>
		/// Draws one block by its type, colour, width, alpha and pulse; pos is the centre of its
		/// leftmost cell.
		/// </summary>
		public void DrawBlockMain(BlockData block, Vector2 pos) {
			float cell = GridManager.RENDER_SIZE;
			Vector2 c = pos + Vector2.right * ((block.width - 1) * cell * 0.5f);
			float hw = block.width * cell * 0.5f - 2, hh = cell * 0.5f - 2, a = block.alpha;
			Color main = C_blocks0[block.color], light = C_blocks1[block.color], bright = C_blocks3[block.color];
			if (block.type == BlockType.SHATTER) {
				// no colour: white and grey
				main = Color.Lerp(C_white, C_black, 0.45f);
				light = Color.Lerp(C_white, C_black, 0.15f);
				bright = C_white;
			}
			else if (block.type == BlockType.LOCKED) {
				main = Color.Lerp(main, C_black, 0.4f);
				light = Color.Lerp(light, C_black, 0.3f);
			}

			DrawQuadUI(c, hw, hh, main, a, (int)AtlasIndex.BOX_SOLID);
			DrawQuadUI(c, hw - 4, hh - 4, light, a, (int)AtlasIndex.BLOCK_GRADIENT_DOWN);
			switch (block.type) {
				case BlockType.LOCKED:
					// a dark bar across
					DrawQuadUI(c, hw - 8, 5, C_black, a * 0.7f, (int)AtlasIndex.BOX_SOLID);
					break;
				case BlockType.FREEZING:
					// a magnet's ring, solid once it has fallen
					DrawQuadUI(c, 14, 14, C_white, a * (block.frozen ? 1f : 0.6f), (int)AtlasIndex.RING_GRADIENT1);
					DrawQuadUI(c, 5, 5, C_black, a * 0.6f, (int)AtlasIndex.BOX_SOLID);
					break;
				case BlockType.SHATTER:
					DrawQuadUI(c, hw - 4, hh - 4, C_white, a * 0.6f, (int)AtlasIndex.BLOCK_SHINE1);
					break;
				case BlockType.COLOR_BOMB:
					// a bright pulsing core
					DrawQuadUI(c, 12 + 8 * block.pulse1_out, 12 + 8 * block.pulse1_out, bright, a * (0.6f + 0.4f * block.pulse1_out),
					           (int)AtlasIndex.CIRCLE_GRADIENT_LIGHT);
					break;
			}
			if (block.type != BlockType.COLOR_BOMB && block.pulse1_out > 0)
				DrawQuadUI(c, hw, hh, bright, a * 0.5f * block.pulse1_out, (int)AtlasIndex.BLOCK_FADEIN_LIGHT);
			if (block.highlight)
				DrawQuadUI(c, hw, hh, bright, a * 0.35f, (int)AtlasIndex.BOX_SOLID);
		}
	}
}
