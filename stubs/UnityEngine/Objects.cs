// Stand-in for the Unity engine: objects, the scene's game objects, components, meshes, textures and resources.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	/// <summary>
	/// Base of every engine object. A destroyed object compares equal to null, as in Unity.
	/// Destroy calls are queued and carried out by <see cref="AdvanceTime"/>, which the player
	/// calls once per frame with the frame's game time.
	/// </summary>
	public class Object
	{
		public string name { get; set; } = "";
		internal bool destroyed;

		static double clock;
		static readonly List<(Object obj, double due)> pending = new List<(Object, double)>();

		public static void Destroy(Object obj) => Destroy(obj, 0);

		/// <summary>Destroys obj once t more seconds of game time have passed (at the next AdvanceTime when t is 0).</summary>
		public static void Destroy(Object obj, float t)
		{
			// A Transform lives as long as its GameObject, so it cannot be destroyed alone.
			if (!IsAlive(obj) || obj is Transform) return;
			pending.Add((obj, clock + Math.Max(0, t)));
		}

		/// <summary>Number of destroys still waiting for their time.</summary>
		public static int PendingDestroyCount => pending.Count;

		/// <summary>
		/// Moves game time on by dt seconds and destroys every object whose delay has run out:
		/// a GameObject leaves GameObject.All, a Component leaves its GameObject.
		/// </summary>
		public static void AdvanceTime(float dt)
		{
			clock += dt;
			// A tiny tolerance so a delay built from the same float steps is met on time.
			var due = pending.Where(p => p.due <= clock + 1e-6).ToList();
			pending.RemoveAll(p => p.due <= clock + 1e-6);
			foreach (var p in due) p.obj.DestroyNow();
		}

		internal virtual void DestroyNow() => destroyed = true;

		static bool IsAlive(Object o) => !ReferenceEquals(o, null) && !o.destroyed;
		public static bool operator ==(Object a, Object b) =>
			IsAlive(a) ? ReferenceEquals(a, b) : !IsAlive(b);
		public static bool operator !=(Object a, Object b) => !(a == b);
		public override bool Equals(object o) => o is Object other ? this == other : o == null && destroyed;
		public override int GetHashCode() => base.GetHashCode();
		public override string ToString() => name + " (" + GetType().Name + ")";
	}

	public class GameObject : Object
	{
		static readonly List<GameObject> all = new List<GameObject>();
		/// <summary>Every live GameObject, oldest first.</summary>
		public static IReadOnlyList<GameObject> All => all;

		readonly List<Component> components = new List<Component>();
		/// <summary>This object's components, the Transform first, then in the order added.</summary>
		public IReadOnlyList<Component> Components => components;

		public Transform transform { get; }

		public GameObject() : this("New Game Object") { }
		public GameObject(string name)
		{
			this.name = name;
			transform = AddComponent<Transform>();
			all.Add(this);
		}

		public static GameObject Find(string name) => all.FirstOrDefault(g => g.name == name);

		public T AddComponent<T>() where T : Component, new() => (T)Attach(new T());

		/// <summary>
		/// Adds the component type of that name, looked up first in this assembly
		/// (UnityEngine.&lt;name&gt;), then by full or short name in every loaded assembly.
		/// </summary>
		public Component AddComponent(string typeName)
		{
			Type t = typeof(GameObject).Assembly.GetType("UnityEngine." + typeName)
				?? AppDomain.CurrentDomain.GetAssemblies()
					.SelectMany(SafeTypes)
					.FirstOrDefault(x => typeof(Component).IsAssignableFrom(x) && (x.FullName == typeName || x.Name == typeName));
			if (t == null || !typeof(Component).IsAssignableFrom(t) || t.IsAbstract)
				throw new ArgumentException("No component type named " + typeName);
			return Attach((Component)Activator.CreateInstance(t));
		}

		static IEnumerable<Type> SafeTypes(Assembly a)
		{
			try { return a.GetTypes(); }
			catch (ReflectionTypeLoadException e) { return e.Types.Where(x => x != null); }
		}

		Component Attach(Component c)
		{
			c.gameObject = this;
			components.Add(c);
			return c;
		}

		public T GetComponent<T>()
		{
			foreach (Component c in components) if (c is T found) return found;
			return default;
		}

		public Component GetComponent(Type type) => components.FirstOrDefault(type.IsInstanceOfType);

		public Renderer renderer => GetComponent<Renderer>();

		internal void Detach(Component c) => components.Remove(c);

		internal override void DestroyNow()
		{
			base.DestroyNow();
			all.Remove(this);
			foreach (Component c in components) c.destroyed = true;
		}
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform => gameObject.transform;
		public Renderer renderer => gameObject.renderer;
		public T GetComponent<T>() => gameObject.GetComponent<T>();
		public Component GetComponent(Type type) => gameObject.GetComponent(type);

		internal override void DestroyNow()
		{
			base.DestroyNow();
			gameObject?.Detach(this);
		}
	}

	public class Behaviour : Component
	{
		public bool enabled { get; set; } = true;
	}

	/// <summary>Game scripts derive from this; the player calls their Awake, Start, Update, ... by reflection.</summary>
	public class MonoBehaviour : Behaviour { }

	public class Transform : Component
	{
		public Vector3 position { get; set; }
		public Quaternion rotation { get; set; } = Quaternion.identity;
	}

	public class Camera : Behaviour
	{
		/// <summary>Vertical field of view in degrees.</summary>
		public float fov { get; set; } = 60;
	}

	public class BoxCollider : Component { }

	public class Mesh : Object
	{
		Vector3[] verts = new Vector3[0];
		Vector2[] uvs = new Vector2[0];
		Color[] cols = new Color[0];
		int[] tris = new int[0];

		/// <summary>Each array is copied when set; bounds follow the vertices.</summary>
		public Vector3[] vertices { get => verts; set { verts = Copy(value); RecalculateBounds(); } }
		public Vector2[] uv { get => uvs; set => uvs = Copy(value); }
		public Color[] colors { get => cols; set => cols = Copy(value); }
		public int[] triangles { get => tris; set => tris = Copy(value); }
		public Bounds bounds { get; set; }

		static T[] Copy<T>(T[] a) => a == null ? new T[0] : (T[])a.Clone();

		public void Clear()
		{
			verts = new Vector3[0]; uvs = new Vector2[0]; cols = new Color[0]; tris = new int[0];
			bounds = default;
		}

		void RecalculateBounds()
		{
			if (verts.Length == 0) { bounds = default; return; }
			Vector3 lo = verts[0], hi = verts[0];
			foreach (Vector3 v in verts)
			{
				lo = new Vector3(Math.Min(lo.x, v.x), Math.Min(lo.y, v.y), Math.Min(lo.z, v.z));
				hi = new Vector3(Math.Max(hi.x, v.x), Math.Max(hi.y, v.y), Math.Max(hi.z, v.z));
			}
			bounds = new Bounds((lo + hi) * 0.5f, hi - lo);
		}
	}

	public class MeshFilter : Component
	{
		Mesh m;
		public Mesh mesh => m ??= new Mesh();
	}

	public class Renderer : Component
	{
		public Material material { get; set; }
	}

	public class MeshRenderer : Renderer { }

	public class Material : Object
	{
		public int renderQueue { get; set; } = 2000;
		public Texture mainTexture { get; set; }
	}

	public class Texture : Object
	{
		public int width { get; protected set; }
		public int height { get; protected set; }
	}

	public class Texture2D : Texture
	{
		public Texture2D(int width, int height) { this.width = width; this.height = height; }

		/// <summary>Takes the size from PNG data (its IHDR header); false and unchanged if it is not a PNG.</summary>
		public bool LoadImage(byte[] data)
		{
			byte[] sig = { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A };
			if (data == null || data.Length < 24 || !data.Take(8).SequenceEqual(sig)) return false;
			if (data[12] != 'I' || data[13] != 'H' || data[14] != 'D' || data[15] != 'R') return false;
			width = BigEndian(data, 16);
			height = BigEndian(data, 20);
			return true;
		}

		static int BigEndian(byte[] d, int i) => (d[i] << 24) | (d[i + 1] << 16) | (d[i + 2] << 8) | d[i + 3];
	}

	public class TextAsset : Object
	{
		public TextAsset(string text) { this.text = text; }
		public string text { get; }
	}

	/// <summary>Loads text from the folder Resources beside the running program.</summary>
	public static class Resources
	{
		public static Object Load(string path) => Load(path, typeof(TextAsset));

		/// <summary>A TextAsset from path, path.txt or path.bytes; null when none exists or type cannot hold one.</summary>
		public static Object Load(string path, Type type)
		{
			if (type != null && !type.IsAssignableFrom(typeof(TextAsset))) return null;
			string dir = Path.Combine(AppContext.BaseDirectory, "Resources");
			foreach (string candidate in new[] { path, path + ".txt", path + ".bytes" })
			{
				string file = Path.Combine(dir, candidate);
				if (File.Exists(file)) return new TextAsset(File.ReadAllText(file)) { name = Path.GetFileName(path) };
			}
			return null;
		}
	}
}
