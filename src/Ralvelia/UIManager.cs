using UnityEngine;

namespace Ralvelia {
	/// <summary>
	/// A pool of UI elements for one layer, drawn in order of their sort value.
	/// </summary>
	public class UIManager {
		public const int MAX_ELEMENTS = 48;

		RGame game;
		public UIElement[] ui_element;
		int[] draw_order = new int[MAX_ELEMENTS];

		public UIManager(RGame g) {
			game = g;
			ui_element = new UIElement[MAX_ELEMENTS];
			for (int i = 0; i < MAX_ELEMENTS; i++)
				ui_element[i] = new UIElement(g);
		}

		/// <summary>
		/// Answers the new element's index, or -1 when every element is in use.
		/// </summary>
		public int CreateUIElement(Vector2 pos, int sort, UIElementType type) {
			for (int i = 0; i < MAX_ELEMENTS; i++) {
				if (!ui_element[i].alive) {
					ui_element[i].Create(pos, i, sort, type);
					return i;
				}
			}
			return -1;
		}

		public int CreateUIElement(Vector2 pos, int sort, UIElementType type, string s1) {
			int i = CreateUIElement(pos, sort, type);
			if (i > -1)
				ui_element[i].display_string = s1;
			return i;
		}

		public int CreateUIElement(Vector2 pos, int sort, UIElementType type, string s1, string s2) {
			int i = CreateUIElement(pos, sort, type, s1);
			if (i > -1)
				ui_element[i].display_string2 = s2;
			return i;
		}

		public void DestroyAll() {
			foreach (UIElement e in ui_element)
				if (e.alive)
					e.FadeAndDie();
		}

		public void DestroyType(UIElementType type) {
			foreach (UIElement e in ui_element)
				if (e.alive && e.type == type)
					e.FadeAndDie();
		}

		public void Update() {
			foreach (UIElement e in ui_element)
				if (e.alive)
					e.Update();
		}

		public void Draw() {
			int n = 0;
			for (int i = 0; i < MAX_ELEMENTS; i++)
				if (ui_element[i].alive)
					draw_order[n++] = i;
			// insertion sort keeps equal sorts in pool order
			for (int i = 1; i < n; i++) {
				int k = draw_order[i], j = i - 1;
				while (j >= 0 && ui_element[draw_order[j]].sort > ui_element[k].sort) {
					draw_order[j + 1] = draw_order[j];
					j--;
				}
				draw_order[j + 1] = k;
			}
			for (int i = 0; i < n; i++)
				ui_element[draw_order[i]].Draw();
		}
	}
}
