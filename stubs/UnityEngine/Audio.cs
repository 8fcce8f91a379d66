// Stand-in for the Unity engine: audio clips and sources, which print what would be heard.
using System.Globalization;

namespace UnityEngine
{
	public class AudioClip : Object
	{
		/// <summary>A silent placeholder clip of the given length in seconds.</summary>
		public AudioClip(string name, float length) { this.name = name; this.length = length; }
		public float length { get; }
	}

	/// <summary>
	/// Prints one line per audible event to standard output: "[sound] name volume=v pitch=p" for a
	/// one-shot sound, "[music] play|stop|pause name" for a looping source.
	/// </summary>
	public class AudioSource : Behaviour
	{
		/// <summary>Set false to stop the printing.</summary>
		public static bool Log = true;

		float position;

		public AudioClip clip { get; set; }
		public float volume { get; set; } = 1;
		public float pitch { get; set; } = 1;
		public bool loop { get; set; }
		public int priority { get; set; } = 128;
		public bool isPlaying { get; private set; }

		/// <summary>Playback position in seconds, kept within the clip.</summary>
		public float time
		{
			get => position;
			set => position = clip == null ? 0 : Mathf.Clamp(value, 0, clip.length);
		}

		public void Play()
		{
			if (clip == null) return;
			isPlaying = true;
			if (loop) Print("[music] play " + clip.name + " volume=" + F(volume));
			else Print("[sound] " + clip.name + " volume=" + F(volume) + " pitch=" + F(pitch));
		}

		public void Stop()
		{
			if (isPlaying && loop) Print("[music] stop " + clip.name);
			isPlaying = false;
			position = 0;
		}

		public void Pause()
		{
			if (isPlaying && loop) Print("[music] pause " + clip.name);
			isPlaying = false;
		}

		/// <summary>Plays clip once from a temporary object at position, destroyed when the clip ends.</summary>
		public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume)
		{
			if (clip == null) return;
			GameObject go = new GameObject("One shot audio");
			go.transform.position = position;
			AudioSource source = go.AddComponent<AudioSource>();
			source.clip = clip;
			source.volume = volume;
			source.Play();
			Destroy(go, clip.length);
		}

		static string F(float v) => v.ToString("0.00", CultureInfo.InvariantCulture);
		static void Print(string line) { if (Log) System.Console.WriteLine(line); }
	}

	public class AudioLowPassFilter : Behaviour
	{
		/// <summary>Cutoff in Hz.</summary>
		public float cutoffFrequency { get; set; } = 5000;
		/// <summary>Resonance Q (the misspelled name is the one the scripts use).</summary>
		public float lowpassResonaceQ { get; set; } = 1;
	}
}
