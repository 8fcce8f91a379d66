using UnityEngine;

using Ralvelia;

/// <summary>
/// Plays sound effects at positions and one looping music track through a low-pass filter whose
/// cutoff and resonance follow a filter amount.
/// </summary>
public class UnityAudioLayer : MonoBehaviour
{
	public Vector3 camera_pos;
	public static float SOUND_VOLUME_MODIFIER = 1.1f;

	AudioSource music_source;
	AudioLowPassFilter music_filter;
	/// <summary>
	/// Cue ids index both this array and sound_effects_volume, so ids must stay below 44 and both
	/// arrays must keep that length.
	/// </summary>
	public AudioClip[] sound_effects = new AudioClip[44];
	private float[] sound_effects_volume = new float[44];

	float x_offset = RGame.SCREEN_CENTER.x;
	float y_offset = RGame.SCREEN_CENTER.y;

	float x_scale = 1;
	float y_scale = 1;

	public float volume_fx = 1;

	public bool music_enabled = true;
	public static float MUSIC_VOLUME_MODIFIER = 0.9f;

	public int current_track;
	public float current_filter;
	public float current_filter2;


	public float ff_soften = 1;

	#region Sound Effects

	public void InitAudio()
	{
		InitMusic();
		InitVolumeLevels();
		camera_pos = Vector2.zero;
	}

	/// <summary>
	/// Indices left unset keep 0 and play silently. The loop runs after all assignments, so every
	/// level is scaled once by SOUND_VOLUME_MODIFIER, e.g. 0.95 * 1.1 = 1.045.
	/// </summary>
	public void InitVolumeLevels()
	{
		sound_effects_volume[0] = 0.95f; // CUE_SND_CLICK,
		sound_effects_volume[1] = 0.6f; // CUE_SND_BIGCLICK,
		sound_effects_volume[27] = 0.6f; // CUE_SND_BIGCLICK_NEXT,
		sound_effects_volume[2] = 0.5f; // CUE_SND_FREEZECLICK,
		sound_effects_volume[26] = 0.5f; // CUE_SND_FREEZECLICK_NEXT,
		sound_effects_volume[3] = 0.5f; // CUE_SND_FALLING,
		sound_effects_volume[4] = 0.6f; // CUE_SND_LAND_TYPE0,
		sound_effects_volume[5] = 0.45f; // CUE_SND_LAND_TYPE1,
		sound_effects_volume[6] = 0.55f; // CUE_SND_LAND_TYPE2,
		sound_effects_volume[7] = 0.6f; // CUE_SND_LAND_TYPE3,
		sound_effects_volume[8] = 0.8f; // CUE_SND_LAND_FALL,
		sound_effects_volume[9] = 0.5f; // CUE_SND_ROW_COMPLETE,
		sound_effects_volume[10] = 0.95f; // CUE_SND_FREEZE,
		sound_effects_volume[11] = 0.7f; // CUE_SND_EXPLODE,
		sound_effects_volume[12] = 0.3f; // CUE_SND_GAME_OVER,
		sound_effects_volume[13] = 0.5f; // CUE_SND_FREEZE_END,
		sound_effects_volume[14] = 0.95f; // CUE_SND_COMBO,
		sound_effects_volume[15] = 0.8f; // CUE_SND_BONUS,
		sound_effects_volume[16] = 0.6f; // CUE_SND_BUILD_UP,
		sound_effects_volume[17] = 0.55f; // CUE_SND_BUILD_UP_END,
		sound_effects_volume[18] = 0.55f; // CUE_SND_RUMBLE,
		sound_effects_volume[19] = 0.4f; // CUE_SND_CRASH,
		sound_effects_volume[20] = 0.4f; // CUE_SND_BADTOUCH_FLUTE,
		sound_effects_volume[21] = 0.4f; // CUE_SND_BADTOUCH_FREEZE,
		sound_effects_volume[22] = 0.5f; // CUE_SND_HOLD,
		sound_effects_volume[23] = 0.5f; // CUE_SND_CAUTION,
		sound_effects_volume[24] = 0.5f; // CUE_SND_GHOST_BLOCK,
		sound_effects_volume[25] = 0.5f; // CUE_SND_GHOST_BLOCK_END,
		sound_effects_volume[28] = 0.55f; // CUE_SND_EMISSARYLOOK,
		sound_effects_volume[29] = 0.55f; // CUE_SND_EMISSARYSMILE,
		sound_effects_volume[30] = 0.5f; // CUE_SND_EMISSARYGOTCHA,
		sound_effects_volume[31] = 0.5f; // CUE_SND_EMISSARYLOOP,
		sound_effects_volume[32] = 0.5f; // CUE_SND_EMISSARYLEAVE1,
		sound_effects_volume[33] = 0.5f; // CUE_SND_EMISSARYLEAVE2,
		sound_effects_volume[34] = 0.3f; // CUE_SND_MENU_BURN,
		sound_effects_volume[35] = 0.7f; // CUE_SND_EXPLOSION_BLOWUP,
		sound_effects_volume[36] = 0.7f; // CUE_SND_EXPLOSION_THUMP,
		sound_effects_volume[37] = 0.55f; // CUE_SND_THUNDER,
		sound_effects_volume[38] = 0.55f; // CUE_SND_EXPLOSION_SWISH,
		sound_effects_volume[39] = 0.5f; // CUE_SND_VOICE_1,
		sound_effects_volume[40] = 0.5f; // CUE_SND_VOICE_2,
		sound_effects_volume[41] = 0.5f; // CUE_SND_VOICE_3,
		sound_effects_volume[42] = 0.5f; // CUE_SND_VOICE_4,
		sound_effects_volume[43] = 0.5f; // CUE_SND_VOICE_5

		for (int s = 0; s < 44; s++)
		{
			sound_effects_volume[s] *= SOUND_VOLUME_MODIFIER;
		}
	}

	public void PlayCuePos(int effect, Vector2 pos)
	{
		// Maps screen coordinates to world space around the screen centre, so a cue at the centre
		// plays at the origin.
		Vector3 sfx_pos = new Vector3((pos.x - x_offset) * x_scale, (pos.y - y_offset) * y_scale, 0);
		// Only the upper bound is checked; a negative id still indexes out of range.
		if (effect < 44)
		{
			AudioSource.PlayClipAtPoint(sound_effects[effect], sfx_pos, sound_effects_volume[effect] * volume_fx);
		}
	}

	public void PlayCue(int effect)
	{
		if (effect < 44)
		{
			AudioSource.PlayClipAtPoint(sound_effects[effect], camera_pos, sound_effects_volume[effect] * volume_fx);
		}
	}

	public void PlayCueVolume(int effect, float volume)
	{
		if (effect < 44)
		{
			AudioSource.PlayClipAtPoint(sound_effects[effect], camera_pos, sound_effects_volume[effect] * volume * volume_fx);
		}
	}

	/// <summary>
	/// Unlike the other Play methods this has no bound check on effect. Pitch is an offset from 1,
	/// so 0 plays at normal speed.
	/// </summary>
	public void PlayCuePitched(int effect, float pitch, float volume)
	{
		GameObject go = new GameObject("Pitched Sound effect");
		go.transform.position = camera_pos;
		AudioSource source = go.AddComponent<AudioSource>();
		source.clip = sound_effects[effect];

		source.volume = sound_effects_volume[effect] * volume_fx * volume;
		source.loop = false;
		source.pitch = 1.0f + pitch;
		source.Play();

		// A lower pitch lengthens playback, so the lifetime is stretched by 1/(1+pitch), e.g.
		// pitch -0.5 doubles it. The Max keeps it at least the clip length when the pitch is
		// raised.
		Destroy(go, sound_effects[effect].length * Mathf.Max(1.0f, 1.0f / (1.0f + pitch)));
	}

	#endregion

	#region Music Tracks

	/// <summary>
	/// Sets current_track to -1 so the first PlayMusic call always starts a track, even for track
	/// 0.
	/// </summary>
	public void InitMusic()
	{
		music_source = gameObject.AddComponent<AudioSource>();
		music_filter = gameObject.AddComponent<AudioLowPassFilter>();
		music_source.priority = 0;
		current_track = -1;
		InitMusicVolume();
	}

	public void InitMusicVolume()
	{
		music_clips_volume[0] = 0.32f;
		music_clips_volume[1] = 0.29f;
		music_clips_volume[2] = 0.41f;
		music_clips_volume[3] = 0.35f;

		for (int m = 0; m < 4; m++)
		{
			music_clips_volume[m] *= MUSIC_VOLUME_MODIFIER;
		}
	}

	public AudioClip[] music_clips = new AudioClip[4];
	private float[] music_clips_volume = new float[4];

	public void PlayCurrentTrack()
	{
		if (music_enabled)
		{
			if (music_source.isPlaying)
			{
				music_source.Stop();
			}

			// current_track must be 0 to 3 here; the -1 left by InitMusic would throw.
			music_source.clip = music_clips[current_track];
			music_source.volume = music_clips_volume[current_track];
			music_source.loop = true;
			music_source.Play();
			// Reapplies the stored filter so a newly started track keeps the current cutoff.
			AdjustMusicFilter(current_filter);
		}
		else
		{
			if (music_source.isPlaying)
			{
				music_source.Stop();
			}
		}
	}

	public void StopMusic()
	{
		if (music_source.isPlaying)
		{
			music_source.Stop();
		}
	}

	public void AdjustMusicVolume(float volume)
	{
		music_source.volume = music_clips_volume[current_track] * volume;
	}

	/// <summary>
	/// Moves current_filter toward the target by at most 0.025 per call going down and 0.05 going
	/// up, so repeated calls give a smooth sweep. An amount of 0 gives a 22000 Hz cutoff, 1 gives
	/// 2000 Hz.
	/// </summary>
	public void AdjustMusicFilter(float filter)
	{
			if (filter < current_filter)
			{
				current_filter = Mathf.Max(current_filter - 0.025f, filter);
				// Keeps the amount from dropping below 0, which would push the cutoff above 22000
				// Hz.
				current_filter = Mathf.Max(0, current_filter);
			}
			else
			{
				current_filter = Mathf.Min(current_filter + 0.05f, filter);
			}
			music_filter.cutoffFrequency = 22000 - (current_filter * 20000);
			music_filter.lowpassResonaceQ = 1 + (current_filter * 0.3f);
	}

	public void PauseMusic()
	{
		if (music_source != null)
		{
			music_source.Pause();
		}
	}

	public void UnPauseMusic()
	{
		if (music_source != null && !music_source.isPlaying)
		{
			music_source.Play();
		}
	}

	/// <summary>
	/// Ducks the music to 45% while seeking; CustomPitch raises it back by 0.05 per call until it
	/// reaches 1.
	/// </summary>
	public void FastForwardMusic(float amount)
	{
		float time = music_source.time;
		music_source.time = time + amount;
		ff_soften = 0.45f;
		AdjustMusicVolume(ff_soften);
	}

	public void RewindMusic(float amount)
	{
		float time = music_source.time;
		music_source.time = time - amount;
		ff_soften = 0.45f;
		AdjustMusicVolume(ff_soften);
	}

	/// <summary>
	/// Maps input 2 to 0 and input 0 to 1, then eases it as 1-(1-f)^2. For example, input 1 gives
	/// 0.5, then 0.75, so the cutoff is 22000-15750 = 6250 Hz.
	/// </summary>
	public void CustomFilter(float filter)
	{
		filter = (2 - filter) * 0.5f;
		filter = 1 - (1 - filter) * (1 - filter);
		music_filter.cutoffFrequency = 22000 - (filter * 21000);
		music_filter.lowpassResonaceQ = 1 + (filter * 2.0f);
	}

	public void CustomPitch(float pitch)
	{
		// Input 1 gives normal pitch, input 0 half pitch.
		pitch = 0.5f + (pitch * 0.5f);
		music_source.pitch = pitch;
		ff_soften = Mathf.Min(ff_soften + 0.05f, 1);
		AdjustMusicVolume(ff_soften);
	}

	/// <summary>
	/// Requesting the same track again does nothing, so a playing track is not restarted.
	/// </summary>
	public void PlayMusic(int track)
	{
		if (track != current_track)
		{
			current_track = track;
			PlayCurrentTrack();
		}
	}

	#endregion
}
