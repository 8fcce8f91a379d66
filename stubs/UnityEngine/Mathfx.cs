// Stand-in for the small community script Mathfx: easing helpers.
using UnityEngine;

public static class Mathfx
{
	/// <summary>Eases out from start to end: lerp by sin(value * PI / 2), value clamped to 0..1.</summary>
	public static float Sinerp(float start, float end, float value) =>
		Mathf.Lerp(start, end, Mathf.Sin(Mathf.Clamp01(value) * Mathf.PI * 0.5f));
}
