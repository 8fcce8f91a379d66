using System;
using System.IO;
using System.Linq;
using Player;
using Ralvelia;
using UnityEngine;

namespace Game.Tests {
	/// <summary>
	/// Drives the game through the stand-in player, as a person would. Positions are game positions (screen units, y down, origin at the centre).
	/// </summary>
	static class Kit {
		public static string NewData() => Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());

		public static GamePlayer New(string dir = null, string hosts = "", int seed = 0) =>
			new GamePlayer(new Settings { DataPath = dir ?? NewData(), HostMap = hosts, Seed = seed });

		/// <summary>
		/// A new program on that data folder (a new one by default), waited to its main menu;
		/// with tips_seen no tip will hold play.
		/// </summary>
		public static GamePlayer Start(string dir = null, bool tutorial_done = true, bool tips_seen = false, string hosts = "", int seed = 0) {
			var p = New(dir, hosts, seed);
			if (tutorial_done)
				p.Game.tutorial_finished = true;
			if (tips_seen)
				Array.Fill(p.Game.tutorial_popup, true);
			// A device runs in real time: with a publisher to reach, frames keep its pace until the
			// downloads are done or given up (after 5 s of frames), so they are not given up early.
			while (hosts != "" && !(MoreGames.www_done && MoreGames.nwww_done && MoreGames.ntwww_done)) {
				System.Threading.Thread.Sleep(16);
				p.Frame();
			}
			p.Wait(3.5f);
			return p;
		}

		public static void Tap(GamePlayer p, float x, float y, float wait = 1.5f) {
			Vector2 s = p.GameToScreen(new Vector2(x, y));
			p.Tap(s.x, s.y);
			p.Wait(wait);
		}

		/// <summary>Main menu INFINITE, then a button of the mode screen, then the first popup away.</summary>
		public static void PlayInfinite(GamePlayer p, float x, float y) {
			Tap(p, 0, -200);
			Tap(p, x, y, 2.5f);
			if (p.Game.showing_popup)
				Tap(p, 0, 0, 0.5f);
		}

		/// <summary>Infinite mode, world 1, at the player's turn, on a data folder whose tips were seen.</summary>
		public static GamePlayer PlayingInfinite() {
			GamePlayer p = Start(tips_seen: true);
			PlayInfinite(p, -200, -200);
			return p;
		}

		/// <summary>Leaves the main menu for OPTIONS and comes back: a second visit.</summary>
		public static void Revisit(GamePlayer p) {
			Tap(p, 0, 325);
			Tap(p, 0, 400, 2f);
		}

		/// <summary>Whether the menu layer shows an element of that type that is not leaving.</summary>
		public static bool Shows(RGame g, UIElementType t) =>
			g.ui_manager[(int)UILayerTypes.PAUSE].ui_element.Any(e => e.alive && !e.fade_die && e.type == t);

		/// <summary>
		/// One turn: a block that can slide is dragged a cell, then the board plays on until the
		/// player's turn (or the loss); tips are tapped away. With level_up the level's lines count
		/// as done.
		/// </summary>
		public static void Turn(GamePlayer p, bool level_up = false) {
			RGame g = p.Game;
			if (level_up)
				g.wave_goal = 0;
			BlockData k = g.grid.blocks.First(b => b.alive && (b.state == BlockState.SETTLED || b.state == BlockState.HANGING)
				&& b.type != BlockType.LOCKED && b.move_left + b.move_right > 0);
			Vector2 from = p.GameToScreen(g.grid.CellToCoord(k.col, k.row));
			p.Drag(from.x, from.y, from.x + (k.move_right > 0 ? 60 : -60), from.y, 0.2f);
			for (int i = 0; i < 20; i++) {
				p.Wait(0.5f);
				if (g.showing_popup)
					Tap(p, 0, 0, 0.5f);
				else if (g.gp_logic_state == LogicState.PLAYER || g.gp_logic_state == LogicState.LEVEL_DYING)
					return;
			}
		}

		/// <summary>Pause, QUIT, YES: the game is saved and the main menu shows.</summary>
		public static void QuitGame(GamePlayer p) {
			Tap(p, -294, -450, 1f);
			Tap(p, 0, -75, 1f);
			Tap(p, 0, -75, 1.5f);
		}

		public static string Board(RGame g) => string.Join(" ", g.grid.blocks.Where(b => b.alive)
			.Select(b => $"{b.col},{b.row},{b.width},{b.color},{b.type},{b.state}").OrderBy(s => s));
	}

	/// <summary>
	/// What the game prints while it lives; Dispose gives the console back.
	/// </summary>
	sealed class Log : IDisposable {
		readonly TextWriter old = Console.Out;
		readonly StringWriter text = new StringWriter();

		public Log() => Console.SetOut(text);
		public override string ToString() => text.ToString();
		public int Count(string start) => text.ToString().Split('\n').Count(l => l.StartsWith(start));
		public void Dispose() => Console.SetOut(old);
	}
}
