// The stand-in player that does the engine's part: it builds the scene, runs frames, feeds input and takes shots.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Ralvelia;

namespace Player
{
	public class Settings
	{
		public int Width = 640, Height = 960;
		public float Dpi = 326;
		public int Memory = 1024;
		public string DataPath = "data";
		public int Seed = 0;
		/// <summary>"host=addr:port[,host2=addr2:port2...]", see WWW.AddHostMap.</summary>
		public string HostMap = "";
	}

	/// <summary>
	/// Runs the game as the engine would: one scene, Awake then Start, then frames of 1/60 s that
	/// call Update, LateUpdate and OnGUI on every MonoBehaviour.
	/// </summary>
	public class GamePlayer
	{
		public const float FrameTime = 1f / 60;
		const BindingFlags Any = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

		public UnityManager Manager;
		public RGame Game;

		readonly HashSet<MonoBehaviour> started = new HashSet<MonoBehaviour>();
		static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

		public GamePlayer(Settings s)
		{
			ResetEngine();
			Screen.width = s.Width;
			Screen.height = s.Height;
			Screen.dpi = s.Dpi;
			SystemInfo.systemMemorySize = s.Memory;
			Application.persistentDataPath = s.DataPath;
			UnityEngine.Random.InitState(s.Seed);
			if (!string.IsNullOrEmpty(s.HostMap)) WWW.AddHostMap(s.HostMap);
			ResetGame();

			BuildScene();
			foreach (MonoBehaviour b in Behaviours()) Call(b, "Awake");
			Game = (RGame)typeof(UnityManager).GetField("game", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(Manager);
			StartNew();
		}

		// Engine state a new program would start without: objects, pending destroys, input, time.
		static void ResetEngine()
		{
			((IList)Field(typeof(GameObject), "all")).Clear();
			((IList)Field(typeof(UnityEngine.Object), "pending")).Clear();
			typeof(UnityEngine.Object).GetField("clock", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, 0.0);
			for (int b = 0; b < 3; b++) Input.SetMouseButton(b, false);
			Input.EndFrame();
			Input.mousePosition = Vector3.zero;
			Time.time = 0;
			Time.deltaTime = FrameTime;
			Application.quitRequested = false;
			Application.targetFrameRate = -1;
			WWW.HostMap.Clear();
			GUI.skin = null;
			GUI.color = Color.white;
		}

		static object Field(Type t, string name) => t.GetField(name, BindingFlags.Static | BindingFlags.NonPublic).GetValue(null);

		// The game's statics that a fresh start would have at their initial values.
		static void ResetGame()
		{
			PopupManager.SHOW_POPUP = false;
			PopupManager.DRAWING_POPUP = false;
			PopupManager.promo_tex = null;
			MoreGames.www = MoreGames.nwww = MoreGames.ntwww = null;
			MoreGames.www_done = false;
			MoreGames.nwww_done = false;
			MoreGames.ntwww_done = true;
			MoreGames.news_ready = false;
			MoreGames.news_id = -1;
			MoreGames.news_version = -1;
			MoreGames.NEWS_CUR_VERSION = -1;
			MoreGames.news_texture = null;
			MoreGames.attempts = 0;
			MoreGames.MORE_CUR_VERSION = -1;
			MoreGames.num_games_in_list = 0;
			MoreGames.games = new GameInfo[1];
			MoreGames.THIS_GAME_ID = -1;
			MoreGames.NUM_GAMES = 0;
			MoreGames.id_ref = new int[1];
			MoreGames.news_link_ios = MoreGames.news_link_google = MoreGames.news_link_amazon = MoreGames.news_link_wp8 = null;
		}

		// The objects and public fields the engine's scene fills in; the camera and the audio
		// layer come first because UnityManager.Awake looks them up.
		void BuildScene()
		{
			var camera = new GameObject("Main Camera");
			camera.AddComponent<Camera>();
			camera.transform.position = new Vector3(0, 0, -600);

			var audio = new GameObject("AudioLayer").AddComponent<UnityAudioLayer>();
			audio.sound_effects = Enumerable.Range(0, (int)SoundEffect.NUM_SOUNDEFFECTS)
				.Select(i => new AudioClip(((SoundEffect)i).ToString(), 1f)).ToArray();
			audio.music_clips = Enumerable.Range(0, (int)MusicClip.NUM_MUSIC_CLIPS)
				.Select(i => new AudioClip(((MusicClip)i).ToString(), 1f)).ToArray();

			var layers = new GameObject[3];
			for (int l = 0; l < layers.Length; l++)
			{
				layers[l] = new GameObject("RenderLayer" + l);
				layers[l].AddComponent<UnityRenderLayer>().material = new Material { name = "RenderLayer" + l };
			}

			var manager = new GameObject("GameManager");
			manager.AddComponent<BoxCollider>();
			Manager = manager.AddComponent<UnityManager>();
			Manager.render_layer = layers;
			Manager.render_layer_script = new UnityRenderLayer[layers.Length];
			Manager.uncomp_texture = new Texture2D(2048, 2048) { name = "atlas" };
			Manager.comp_texture = new Texture2D(2048, 2048) { name = "atlas_comp" };

			var popup = new GameObject("Popup").AddComponent<PopupManager>();
			popup.bg_tex = new Texture2D(4, 4) { name = "popup_bg" };
			popup.x_tex = new Texture2D(64, 64) { name = "popup_x" };
			popup.skin = new GUISkin { name = "popup_skin" };
		}

		static List<MonoBehaviour> Behaviours() =>
			GameObject.All.ToList().SelectMany(g => g.Components.OfType<MonoBehaviour>()).ToList();

		// Start runs once, before the first Update of a behaviour that is enabled.
		void StartNew()
		{
			foreach (MonoBehaviour b in Behaviours())
				if (b.enabled && started.Add(b)) Call(b, "Start");
		}

		static void Call(MonoBehaviour b, string name, params object[] args)
		{
			MethodInfo m = Find(b.GetType(), name);
			if (m == null) return;
			object[] pass = m.GetParameters().Length == 0 ? null : args;
			m.Invoke(b, BindingFlags.DoNotWrapExceptions, null, pass, CultureInfo.InvariantCulture);
		}

		// The engine's message lookup: a method of that name with no parameters (or one bool, for
		// OnApplicationPause), declared on the script's class or a base of it.
		static MethodInfo Find(Type type, string name)
		{
			if (methods.TryGetValue((type, name), out MethodInfo found)) return found;
			for (Type t = type; found == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
				found = t.GetMethods(Any).FirstOrDefault(m => m.Name == name && (m.GetParameters().Length == 0
					|| (name == "OnApplicationPause" && m.GetParameters().Length == 1 && m.GetParameters()[0].ParameterType == typeof(bool))));
			return methods[(type, name)] = found;
		}

		void Broadcast(string name, params object[] args)
		{
			foreach (MonoBehaviour b in Behaviours())
				if (b.enabled) Call(b, name, args);
		}

		public void Frame()
		{
			Time.Advance(FrameTime);
			StartNew();
			Broadcast("Update");
			Broadcast("LateUpdate");
			Broadcast("OnGUI");
			UnityEngine.Object.AdvanceTime(FrameTime);
			Input.EndFrame();
		}

		/// <summary>Frames for that many seconds; none once the game has asked to quit.</summary>
		public void Wait(float seconds)
		{
			int n = Mathf.RoundToInt(seconds / FrameTime);
			for (int i = 0; i < n && !Application.quitRequested; i++) Frame();
		}

		public void Tap(float x, float y)
		{
			Input.SetMouse(new Vector3(x, y, 0), true);
			Frame();
			Input.SetMouse(new Vector3(x, y, 0), false);
			Frame();
		}

		public void Drag(float x1, float y1, float x2, float y2, float seconds)
		{
			Input.SetMouse(new Vector3(x1, y1, 0), true);
			Frame();
			int n = Math.Max(1, Mathf.RoundToInt(seconds / FrameTime));
			for (int i = 1; i <= n; i++)
			{
				float t = i / (float)n;
				Input.SetMouse(new Vector3(x1 + (x2 - x1) * t, y1 + (y2 - y1) * t, 0), true);
				Frame();
			}
			Input.SetMouse(new Vector3(x2, y2, 0), false);
			Frame();
		}

		public void Key(KeyCode k)
		{
			Input.PressKey(k);
			Frame();
		}

		public void Pause() => Broadcast("OnApplicationPause", true);

		/// <summary>The game has no hook for coming back, so resuming is just the next frame.</summary>
		public void Resume() => Frame();

		public void Quit() => Broadcast("OnApplicationQuit");

		public void Shot(string pngPath) => Shots.Write(pngPath, Shots.Render(Screen.width, Screen.height), Screen.width, Screen.height);

		public Vector2 GameToScreen(Vector2 gamePos)
		{
			Vector3 p = Shots.Project(Shots.View(), new Vector3(gamePos.x, -gamePos.y, 0), Screen.width, Screen.height);
			return new Vector2(p.x, Screen.height - p.y);
		}

		/// <summary>
		/// Runs an input script, one command a line: wait S, tap X Y, drag X1 Y1 X2 Y2 S, key NAME,
		/// pause, resume, shot FILE.png, quit; '#' starts a comment. Stops at quit or when the game
		/// asks to quit, which the engine answers with OnApplicationQuit.
		/// </summary>
		public void Run(TextReader script)
		{
			string line;
			int number = 0;
			while (!Application.quitRequested && (line = script.ReadLine()) != null)
			{
				number++;
				int hash = line.IndexOf('#');
				line = (hash >= 0 ? line.Substring(0, hash) : line).Trim();
				if (line.Length == 0) continue;
				Console.WriteLine("> " + line);
				string[] a = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
				Action command;
				try { command = Parse(a, line); }
				catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException || e is ArgumentException)
				{
					throw new FormatException("Script line " + number + " (" + line + "): " + e.Message, e);
				}
				if (command == null) { Quit(); return; }
				command();
			}
			if (Application.quitRequested) Quit();
		}

		// The command of a script line; null for quit.
		Action Parse(string[] a, string line)
		{
			float F(int i) => float.Parse(a[i], CultureInfo.InvariantCulture);
			switch (a[0].ToLowerInvariant())
			{
				case "wait": { float s = F(1); return () => Wait(s); }
				case "tap": { float x = F(1), y = F(2); return () => Tap(x, y); }
				case "drag": { float x1 = F(1), y1 = F(2), x2 = F(3), y2 = F(4), s = F(5); return () => Drag(x1, y1, x2, y2, s); }
				case "key": { KeyCode k = Enum.Parse<KeyCode>(a[1], true); return () => Key(k); }
				case "pause": return Pause;
				case "resume": return Resume;
				case "shot": { string path = line.Substring(4).Trim(); if (path.Length == 0) throw new FormatException("no file"); return () => Shot(path); }
				case "quit": return null;
				default: throw new FormatException("unknown command");
			}
		}
	}
}
