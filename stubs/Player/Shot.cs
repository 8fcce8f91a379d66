// The stand-in player that does the engine's part: it draws what "Main Camera" sees into a PNG.
using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using UnityEngine;

namespace Player
{
	/// <summary>
	/// A small software renderer for the scene's meshes: every triangle filled with its vertex
	/// colours, alpha blended in mesh and triangle order. No texture is sampled.
	/// </summary>
	static class Shots
	{
		const int Sub = 16;   // sub-pixel steps of the fixed-point raster

		/// <summary>The camera's position, inverse rotation and focal scale 1/tan(fov/2).</summary>
		public struct ViewInfo { public Vector3 Position; public Quaternion Inverse; public float Focal; }

		public static ViewInfo View()
		{
			GameObject go = GameObject.Find("Main Camera");
			Camera cam = go.GetComponent<Camera>();
			return new ViewInfo
			{
				Position = go.transform.position,
				Inverse = Quaternion.Inverse(go.transform.rotation),
				Focal = 1f / MathF.Tan(cam.fov * 0.5f * MathF.PI / 180f),
			};
		}

		/// <summary>
		/// A world point as a screen pixel (x from the left, y from the top) and its depth along
		/// the view (z). The camera looks along +z with x right and y up.
		/// </summary>
		public static Vector3 Project(ViewInfo v, Vector3 world, int w, int h)
		{
			Vector3 p = v.Inverse * (world - v.Position);
			float nx = p.x * v.Focal * h / (w * p.z), ny = p.y * v.Focal / p.z;
			return new Vector3((nx + 1) * 0.5f * w, (1 - ny) * 0.5f * h, p.z);
		}

		/// <summary>The frame as RGB floats, row 0 at the top.</summary>
		public static float[] Render(int w, int h)
		{
			var rgb = new float[w * h * 3];
			ViewInfo view = View();
			var meshes = GameObject.All
				.Where(g => g.GetComponent<MeshFilter>() != null && g.renderer != null && g.renderer.material != null)
				.OrderBy(g => g.renderer.material.renderQueue).ToList();
			foreach (GameObject g in meshes)
			{
				Mesh mesh = g.GetComponent<MeshFilter>().mesh;
				Vector3[] verts = mesh.vertices;
				Color[] cols = mesh.colors;
				int[] tris = mesh.triangles;
				var xs = new long[verts.Length];
				var ys = new long[verts.Length];
				var ok = new bool[verts.Length];
				for (int i = 0; i < verts.Length; i++)
				{
					Vector3 s = Project(view, g.transform.rotation * verts[i] + g.transform.position, w, h);
					ok[i] = s.z > 0.3f && Math.Abs(s.x) < 1e6f && Math.Abs(s.y) < 1e6f;
					if (!ok[i]) continue;
					xs[i] = (long)Math.Round(s.x * Sub);
					ys[i] = (long)Math.Round(s.y * Sub);
				}
				for (int t = 0; t + 2 < tris.Length; t += 3)
				{
					int a = tris[t], b = tris[t + 1], c = tris[t + 2];
					if (a >= verts.Length || b >= verts.Length || c >= verts.Length || !ok[a] || !ok[b] || !ok[c]) continue;
					Color ca = a < cols.Length ? cols[a] : Color.white;
					Color cb = b < cols.Length ? cols[b] : Color.white;
					Color cc = c < cols.Length ? cols[c] : Color.white;
					Fill(rgb, w, h, xs[a], ys[a], xs[b], ys[b], xs[c], ys[c], ca, cb, cc);
				}
			}
			return rgb;
		}

		static long Orient(long ax, long ay, long bx, long by, long px, long py) =>
			(bx - ax) * (py - ay) - (by - ay) * (px - ax);

		// Pixels on an edge shared by two triangles are filled by exactly one of them.
		static int Owns(long ax, long ay, long bx, long by) => by > ay || (by == ay && bx < ax) ? 1 : 0;

		static void Fill(float[] rgb, int w, int h, long ax, long ay, long bx, long by, long cx, long cy, Color ca, Color cb, Color cc)
		{
			long area = Orient(ax, ay, bx, by, cx, cy);
			if (area == 0) return;
			if (area < 0)
			{
				(bx, by, cx, cy) = (cx, cy, bx, by);
				(cb, cc) = (cc, cb);
				area = -area;
			}
			int x0 = (int)Math.Max(0, Math.Floor(Math.Min(ax, Math.Min(bx, cx)) / (double)Sub));
			int x1 = (int)Math.Min(w - 1, Math.Floor(Math.Max(ax, Math.Max(bx, cx)) / (double)Sub));
			int y0 = (int)Math.Max(0, Math.Floor(Math.Min(ay, Math.Min(by, cy)) / (double)Sub));
			int y1 = (int)Math.Min(h - 1, Math.Floor(Math.Max(ay, Math.Max(by, cy)) / (double)Sub));
			if (x0 > x1 || y0 > y1) return;

			int o0 = Owns(bx, by, cx, cy), o1 = Owns(cx, cy, ax, ay), o2 = Owns(ax, ay, bx, by);
			// Edge values step by these per pixel to the right.
			long d0 = -(cy - by) * Sub, d1 = -(ay - cy) * Sub, d2 = -(by - ay) * Sub;
			bool flat = ca.Equals(cb) && ca.Equals(cc);
			float inv = 1f / area;
			for (int py = y0; py <= y1; py++)
			{
				long sy = py * Sub + Sub / 2, sx = x0 * Sub + Sub / 2;
				long w0 = Orient(bx, by, cx, cy, sx, sy), w1 = Orient(cx, cy, ax, ay, sx, sy), w2 = Orient(ax, ay, bx, by, sx, sy);
				// The run of pixels k = px - x0 inside all three edges, found exactly.
				long lo = 0, hi = x1 - x0;
				Span(w0 + o0, d0, ref lo, ref hi);
				Span(w1 + o1, d1, ref lo, ref hi);
				Span(w2 + o2, d2, ref lo, ref hi);
				int i = (py * w + x0 + (int)lo) * 3;
				for (long k = lo; k <= hi; k++, i += 3)
				{
					float r, g, b, al;
					if (flat) { r = ca.r; g = ca.g; b = ca.b; al = ca.a; }
					else
					{
						float l0 = (w0 + d0 * k) * inv, l1 = (w1 + d1 * k) * inv, l2 = (w2 + d2 * k) * inv;
						r = ca.r * l0 + cb.r * l1 + cc.r * l2;
						g = ca.g * l0 + cb.g * l1 + cc.g * l2;
						b = ca.b * l0 + cb.b * l1 + cc.b * l2;
						al = ca.a * l0 + cb.a * l1 + cc.a * l2;
					}
					al = Clamp01(al);
					rgb[i] += (Clamp01(r) - rgb[i]) * al;
					rgb[i + 1] += (Clamp01(g) - rgb[i + 1]) * al;
					rgb[i + 2] += (Clamp01(b) - rgb[i + 2]) * al;
				}
			}
		}

		// Narrows [lo, hi] to the k where start + step * k > 0.
		static void Span(long start, long step, ref long lo, ref long hi)
		{
			if (step > 0) lo = Math.Max(lo, FloorDiv(-start, step) + 1);
			else if (step < 0) hi = Math.Min(hi, FloorDiv(start - 1, -step));
			else if (start <= 0) hi = lo - 1;
		}

		// Local, so it inlines (the engine stand-in may be built without optimisation).
		static float Clamp01(float v) => v < 0 ? 0 : v > 1 ? 1 : v;

		static long FloorDiv(long a, long b) => a >= 0 ? a / b : -((-a + b - 1) / b);

		/// <summary>Writes the frame as an 8-bit RGB PNG.</summary>
		public static void Write(string path, float[] rgb, int w, int h)
		{
			var raw = new byte[(w * 3 + 1) * h];
			for (int y = 0, k = 0, i = 0; y < h; y++)
			{
				raw[k++] = 0;   // filter: none
				for (int x = 0; x < w * 3; x++) raw[k++] = (byte)Math.Round(Clamp01(rgb[i++]) * 255);
			}
			var packed = new MemoryStream();
			using (var z = new ZLibStream(packed, CompressionLevel.Fastest, true)) z.Write(raw);

			var header = new byte[13];
			BigEndian(header, 0, w);
			BigEndian(header, 4, h);
			header[8] = 8;   // bits per channel
			header[9] = 2;   // RGB

			string dir = Path.GetDirectoryName(Path.GetFullPath(path));
			Directory.CreateDirectory(dir);
			using var file = File.Create(path);
			file.Write(new byte[] { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A });
			Chunk(file, "IHDR", header);
			Chunk(file, "IDAT", packed.ToArray());
			Chunk(file, "IEND", new byte[0]);
		}

		static void Chunk(Stream s, string type, byte[] data)
		{
			var head = new byte[8];
			BigEndian(head, 0, data.Length);
			for (int i = 0; i < 4; i++) head[4 + i] = (byte)type[i];
			uint crc = Crc(Crc(0xFFFFFFFF, head, 4, 4), data, 0, data.Length) ^ 0xFFFFFFFF;
			var tail = new byte[4];
			BigEndian(tail, 0, (int)crc);
			s.Write(head);
			s.Write(data);
			s.Write(tail);
		}

		static readonly uint[] crcTable = Enumerable.Range(0, 256).Select(n =>
		{
			uint c = (uint)n;
			for (int k = 0; k < 8; k++) c = (c & 1) != 0 ? 0xEDB88320 ^ (c >> 1) : c >> 1;
			return c;
		}).ToArray();

		static uint Crc(uint crc, byte[] d, int start, int count)
		{
			for (int i = start; i < start + count; i++) crc = crcTable[(crc ^ d[i]) & 0xFF] ^ (crc >> 8);
			return crc;
		}

		static void BigEndian(byte[] d, int i, int v)
		{
			d[i] = (byte)(v >> 24); d[i + 1] = (byte)(v >> 16); d[i + 2] = (byte)(v >> 8); d[i + 3] = (byte)v;
		}
	}
}
