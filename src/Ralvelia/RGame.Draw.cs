using System;
using System.Text.RegularExpressions;
using UnityEngine;

namespace Ralvelia {
	/// <summary>
	/// Drawing: every call writes quads into the current render layer's arrays, in world space
	/// (game y turned upward). Draw closes each layer every frame with EndDrawing.
	/// </summary>
	public partial class RGame {
		const int LAYER_BOARD = 0;
		const int LAYER_HUD = 1;
		const int LAYER_MENU = 2;
		const float ATLAS_SIZE = 4096f;

		public Vector2[] atlas_sprite_size;
		public Rect[] atlas_uv;
		public float[] large_num_ratio;
		public CharacterInfo[] font_chars = new CharacterInfo[128];
		int font_line = 32;
		int font_base = 26;

		UnityRenderLayer[] layers;
		int[] layer_quads;
		int draw_layer;
		public int quadIndex;

		// colours
		public Color C_white, C_black;
		public Color C_bg0, C_bg1, C_bg2;
		public Color C_fg0, C_fg1, C_fg2;
		public const int NUM_COLORS = 3;
		public Color[] C_blocks0 = new Color[NUM_COLORS];
		public Color[] C_blocks1 = new Color[NUM_COLORS];
		public Color[] C_blocks2 = new Color[NUM_COLORS];
		public Color[] C_blocks3 = new Color[NUM_COLORS];
		public int old_color_profile = -1;

		/// <summary>
		/// Reads the atlas layout (one line a sprite: name x y width height, in AtlasIndex order)
		/// and the glyphs of the font that lies at GAMEFONT_0.
		/// </summary>
		public void InitAtlasUVs() {
			int n = Enum.GetValues(typeof(AtlasIndex)).Length;
			atlas_sprite_size = new Vector2[n];
			atlas_uv = new Rect[n];
			float atlas_size = ATLAS_SIZE;
			foreach (string line in ReadLines("AtlasData")) {
				string[] f = line.Split(' ');
				if (f.Length < 5 || !Enum.TryParse(f[0], out AtlasIndex idx))
					continue;
				float x = float.Parse(f[1]), y = float.Parse(f[2]), w = float.Parse(f[3]), h = float.Parse(f[4]);
				atlas_sprite_size[(int)idx] = new Vector2(w, h);
				atlas_uv[(int)idx] = new Rect(x / atlas_size, 1f - (y + h) / atlas_size, w / atlas_size, h / atlas_size);
			}
			Vector2 digit = atlas_sprite_size[(int)AtlasIndex.BIG_0];
			large_num_ratio = new float[] { digit.x / (2f * digit.y), digit.x / (2f * digit.y) };

			foreach (string line in ReadLines("FontData")) {
				string[] f = line.Split(' ');
				if (f[0] == "common") {
					font_line = int.Parse(f[1]);
					font_base = int.Parse(f[2]);
				}
				else if (f.Length >= 8 && int.TryParse(f[0], out int id) && id < 128) {
					CharacterInfo ci;
					ci.x = int.Parse(f[1]); ci.y = int.Parse(f[2]);
					ci.width = int.Parse(f[3]); ci.height = int.Parse(f[4]);
					ci.xoffset = int.Parse(f[5]); ci.yoffset = int.Parse(f[6]);
					ci.xadvance = int.Parse(f[7]);
					font_chars[id] = ci;
				}
			}
		}

		static string[] ReadLines(string resource) {
			TextAsset txt = (TextAsset)Resources.Load(resource, typeof(TextAsset));
			return txt == null ? new string[0] : Regex.Split(txt.text, "\r\n|\r|\n");
		}

		public void InitDrawing() {
			layers = game_manager.render_layer_script;
			layer_quads = new int[layers.Length];
			MakeColors();
		}

		// frame drawing
		//--------------
		public void Draw() {
			mouse_menu_selection = -1;
			mouse_menu_position = mouse_position;
			bool playing = game_state == GameState.GS_GAMEPLAY;

			BeginLayer(LAYER_BOARD);
			DrawQuadUI(SCREEN_CENTER + camera_position, 400, 640, C_bg0, 1f, (int)AtlasIndex.BOX_SOLID);
			glow_bg.Draw();
			if (bg_flash > 0)
				DrawQuadUI(SCREEN_CENTER + camera_position, 400, 640, C_blocks2[0], bg_flash * 0.5f, (int)AtlasIndex.BOX_SOLID);
			if (playing)
				grid.Draw();
			glow_fg.Draw();

			BeginLayer(LAYER_HUD);
			spread_manager.Draw();
			if (playing)
				ui_manager[(int)UILayerTypes.FRONT].Draw();

			BeginLayer(LAYER_MENU);
			ui_manager[(int)UILayerTypes.PAUSE].Draw();

			BeginLayer(-1);
			for (int l = 0; l < layers.Length; l++)
				layers[l].EndDrawing(layer_quads[l]);
		}

		void BeginLayer(int l) {
			if (draw_layer >= 0 && draw_layer < layer_quads.Length)
				layer_quads[draw_layer] = quadIndex;
			draw_layer = Mathf.Min(l, layers.Length - 1);
			quadIndex = 0;
		}

		// quads
		//------
		void PutQuad(Vector2 p0, Vector2 p1, Vector2 p2, Vector2 p3, Color c0, Color c1, Color c2, Color c3, int tex) {
			if (draw_layer < 0)
				return;
			UnityRenderLayer layer = layers[draw_layer];
			if (quadIndex >= layer.MXnumQuads)
				return;
			int v = quadIndex * 4;
			// p0..p3 run bottom left, top left, top right, bottom right on screen.
			layer.MXvertices[v] = new Vector3(p0.x, -p0.y, 0);
			layer.MXvertices[v + 1] = new Vector3(p1.x, -p1.y, 0);
			layer.MXvertices[v + 2] = new Vector3(p2.x, -p2.y, 0);
			layer.MXvertices[v + 3] = new Vector3(p3.x, -p3.y, 0);
			Rect uv = (tex >= 0 && tex < atlas_uv.Length) ? atlas_uv[tex] : new Rect();
			layer.MXUVs[v] = new Vector2(uv.x, uv.y);
			layer.MXUVs[v + 1] = new Vector2(uv.x, uv.y + uv.height);
			layer.MXUVs[v + 2] = new Vector2(uv.x + uv.width, uv.y + uv.height);
			layer.MXUVs[v + 3] = new Vector2(uv.x + uv.width, uv.y);
			layer.MXcolors[v] = c0;
			layer.MXcolors[v + 1] = c1;
			layer.MXcolors[v + 2] = c2;
			layer.MXcolors[v + 3] = c3;
			quadIndex++;
		}

		static Color WithAlpha(Color c, float a) {
			c.a = a;
			return c;
		}

		/// <summary>
		/// A quad centred on pos; w and h are half sizes.
		/// </summary>
		public void DrawQuadUI(Vector2 pos, float w, float h, Color c, float a, int tex) {
			c = WithAlpha(c, a);
			PutQuad(new Vector2(pos.x - w, pos.y + h), new Vector2(pos.x - w, pos.y - h),
			        new Vector2(pos.x + w, pos.y - h), new Vector2(pos.x + w, pos.y + h), c, c, c, c, tex);
		}

		/// <summary>
		/// An atlas sprite centred on pos at its atlas size times the scales.
		/// </summary>
		public void DrawSpriteUI(Vector2 pos, float sx, float sy, Color c, float a, int tex) {
			Vector2 sz = atlas_sprite_size[tex];
			DrawQuadUI(pos, sz.x * sx * 0.5f, sz.y * sy * 0.5f, c, a, tex);
		}

		/// <summary>
		/// A bar from its left end at pos, w long, h1 tall at the left and h2 at the right.
		/// </summary>
		public void DrawBarHorizontal(Vector2 pos, float h1, float h2, float w, Color c, int tex) {
			PutQuad(new Vector2(pos.x, pos.y + h1 * 0.5f), new Vector2(pos.x, pos.y - h1 * 0.5f),
			        new Vector2(pos.x + w, pos.y - h2 * 0.5f), new Vector2(pos.x + w, pos.y + h2 * 0.5f), c, c, c, c, tex);
		}

		/// <summary>
		/// A bar growing up from its base at pos, len long, w1 wide at the base and w2 at the top.
		/// </summary>
		public void DrawBarVertical(Vector2 pos, float w1, float w2, float len, Color c, int tex) {
			PutQuad(new Vector2(pos.x - w1 * 0.5f, pos.y), new Vector2(pos.x - w2 * 0.5f, pos.y - len),
			        new Vector2(pos.x + w2 * 0.5f, pos.y - len), new Vector2(pos.x + w1 * 0.5f, pos.y), c, c, c, c, tex);
		}

		/// <summary>
		/// A frame of four bars sz1 (top and bottom) and sz2 (sides) thick around the w by h box
		/// whose top left corner is pos.
		/// </summary>
		public void DrawFrame(Vector2 pos, float sz1, float sz2, float w, float h, Color c, int tex) {
			DrawBarHorizontal(pos - Vector2.right * (sz2 * 0.5f), sz1, sz1, w + sz2, c, tex);
			DrawBarHorizontal(pos + Vector2.up * h - Vector2.right * (sz2 * 0.5f), sz1, sz1, w + sz2, c, tex);
			if (h > 0) {
				DrawBarVertical(pos + Vector2.up * h, sz2, sz2, h, c, tex);
				DrawBarVertical(pos + Vector2.up * h + Vector2.right * w, sz2, sz2, h, c, tex);
			}
		}

		/// <summary>
		/// A ring of sixteen segments around pos, turned by angle, of the given radius.
		/// </summary>
		public void DrawRing(Vector2 pos, float angle, float radius, Color c, int tex) {
			const int SEGMENTS = 16;
			float inner = radius * 0.85f;
			for (int i = 0; i < SEGMENTS; i++) {
				float a0 = angle + i * Mathf.PI * 2f / SEGMENTS;
				float a1 = a0 + Mathf.PI * 2f / SEGMENTS;
				Vector2 d0 = new Vector2(Mathf.Cos(a0), Mathf.Sin(a0));
				Vector2 d1 = new Vector2(Mathf.Cos(a1), Mathf.Sin(a1));
				PutQuad(pos + d0 * inner, pos + d0 * radius, pos + d1 * radius, pos + d1 * inner, c, c, c, c, tex);
			}
		}

		/// <summary>
		/// Scales the quads drawn since from_index about pos (in game units).
		/// </summary>
		public void ScalePreviousQuads(int from_index, Vector2 pos, float scale) {
			if (draw_layer < 0)
				return;
			Vector3[] v = layers[draw_layer].MXvertices;
			for (int i = from_index * 4; i < quadIndex * 4; i++) {
				v[i].x = pos.x + (v[i].x - pos.x) * scale;
				v[i].y = -pos.y + (v[i].y + pos.y) * scale;
			}
		}

		/// <summary>
		/// Turns the quads drawn since from_index about pos by angle (radians, clockwise on screen).
		/// </summary>
		public void RotatePreviousQuads(int from_index, Vector2 pos, float angle) {
			if (draw_layer < 0)
				return;
			Vector3[] v = layers[draw_layer].MXvertices;
			float cs = Mathf.Cos(angle), sn = Mathf.Sin(angle);
			for (int i = from_index * 4; i < quadIndex * 4; i++) {
				float x = v[i].x - pos.x, y = v[i].y + pos.y;
				v[i].x = pos.x + x * cs + y * sn;
				v[i].y = -pos.y - x * sn + y * cs;
			}
		}

		// text
		//-----
		CharacterInfo Glyph(char ch) {
			if (ch >= 128)
				ch = '?';
			CharacterInfo ci = font_chars[ch];
			if (ci.xadvance == 0 && char.IsLower(ch))
				ci = font_chars[char.ToUpperInvariant(ch)];
			if (ci.xadvance == 0)
				ci = font_chars[' '];
			return ci;
		}

		public float StringWidth(string s, float size) {
			float scale = size / font_line, w = 0;
			foreach (char ch in s)
				w += Glyph(ch).xadvance * scale;
			return w;
		}

		/// <summary>
		/// Draws s with its left end at pos.x and its baseline at pos.y, size units tall.
		/// </summary>
		public void DrawStringAlignLeft(string s, Vector2 pos, float size, Color c) {
			if (string.IsNullOrEmpty(s))
				return;
			float scale = size / font_line;
			Vector2 font_origin = new Vector2(atlas_uv[(int)AtlasIndex.GAMEFONT_0].x, atlas_uv[(int)AtlasIndex.GAMEFONT_0].y
			                                  + atlas_uv[(int)AtlasIndex.GAMEFONT_0].height);
			foreach (char ch in s) {
				CharacterInfo ci = Glyph(ch);
				if (ci.width > 0) {
					float x0 = pos.x + ci.xoffset * scale;
					float y0 = pos.y - (font_base - ci.yoffset) * scale;
					int before = quadIndex;
					PutQuad(new Vector2(x0, y0 + ci.height * scale), new Vector2(x0, y0),
					        new Vector2(x0 + ci.width * scale, y0), new Vector2(x0 + ci.width * scale, y0 + ci.height * scale),
					        c, c, c, c, (int)AtlasIndex.GAMEFONT_0);
					if (quadIndex > before) {
						// the glyph's own corner of the font sheet
						Vector2[] uv = layers[draw_layer].MXUVs;
						int v = before * 4;
						float u0 = font_origin.x + ci.x / ATLAS_SIZE, u1 = u0 + ci.width / ATLAS_SIZE;
						float t1 = font_origin.y - ci.y / ATLAS_SIZE, t0 = t1 - ci.height / ATLAS_SIZE;
						uv[v] = new Vector2(u0, t0); uv[v + 1] = new Vector2(u0, t1);
						uv[v + 2] = new Vector2(u1, t1); uv[v + 3] = new Vector2(u1, t0);
					}
				}
				pos.x += ci.xadvance * scale;
			}
		}

		public void DrawStringAlignCenter(string s, Vector2 pos, float size, Color c) {
			if (string.IsNullOrEmpty(s))
				return;
			DrawStringAlignLeft(s, pos - Vector2.right * (StringWidth(s, size) * 0.5f), size, c);
		}

		public void DrawStringAlignRight(string s, Vector2 pos, float size, Color c) {
			if (string.IsNullOrEmpty(s))
				return;
			DrawStringAlignLeft(s, pos - Vector2.right * StringWidth(s, size), size, c);
		}

		// colours
		//--------
		/// <summary>
		/// The colour profile: the world, the light/dark choice (BOTH alternates by world) and
		/// colour blindness.
		/// </summary>
		public int ColorProfile() {
			return world_num * 8 + dark_type * 2 + (color_blind ? 1 : 0);
		}

		public void MakeColors() {
			old_color_profile = ColorProfile();
			bool dark = dark_type == 2 || (dark_type == 0 && world_num % 2 == 0);
			float hue = ((world_num - 1) * 0.137f) % 1f;

			C_white = Color.white;
			C_black = Color.black;
			if (dark) {
				C_bg0 = HSBColor.ConvertToColor(hue, 0.3f, 0.08f);
				C_bg1 = HSBColor.ConvertToColor(hue, 0.3f, 0.16f);
				C_bg2 = HSBColor.ConvertToColor(hue, 0.3f, 0.3f);
				C_fg0 = HSBColor.ConvertToColor(hue, 0.1f, 0.85f);
				C_fg1 = HSBColor.ConvertToColor(hue, 0.15f, 0.7f);
				C_fg2 = HSBColor.ConvertToColor(hue, 0.2f, 0.55f);
			}
			else {
				C_bg0 = HSBColor.ConvertToColor(hue, 0.08f, 0.95f);
				C_bg1 = HSBColor.ConvertToColor(hue, 0.12f, 0.85f);
				C_bg2 = HSBColor.ConvertToColor(hue, 0.2f, 0.7f);
				C_fg0 = HSBColor.ConvertToColor(hue, 0.3f, 0.2f);
				C_fg1 = HSBColor.ConvertToColor(hue, 0.3f, 0.35f);
				C_fg2 = HSBColor.ConvertToColor(hue, 0.3f, 0.5f);
			}

			// Colour blind players get hues set far apart and told apart by brightness too.
			float[] hues = color_blind ? new float[] { 0.6f, 0.09f, 0.0f } : new float[] { hue, hue + 0.33f, hue + 0.67f };
			float[] sats = color_blind ? new float[] { 0.85f, 0.9f, 0.0f } : new float[] { 0.75f, 0.75f, 0.75f };
			float[] bris = color_blind ? new float[] { 0.75f, 1f, 0.95f } : new float[] { 0.9f, 0.9f, 0.9f };
			for (int i = 0; i < NUM_COLORS; i++) {
				float h = hues[i] % 1f;
				C_blocks0[i] = HSBColor.ConvertToColor(h, sats[i], bris[i] * 0.8f);
				C_blocks1[i] = HSBColor.ConvertToColor(h, sats[i] * 0.8f, bris[i]);
				C_blocks2[i] = HSBColor.ConvertToColor(h, sats[i] * 0.5f, 1f);
				C_blocks3[i] = HSBColor.ConvertToColor(h, sats[i] * 0.3f, 1f);
			}
		}
	}
}
