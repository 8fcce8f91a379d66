/*
 * Plays sound effects and a single looping music track through Unity audio, using a base-volume
 * table for cues and another for tracks. InitAudio must run before any other call: it adds the
 * music AudioSource and low-pass filter to this object and fills both tables, each scaled by a
 * global modifier. Cues play as one-shot clips, either at the listener position or at a mapped
 * game position, or through a temporary pitched source. Music switches by track id, loops, and is
 * shaped by a smoothed low-pass filter and by seek and pitch helpers that soften its volume.
 */
using UnityEngine;

using Ralvelia;

public class UnityAudioLayer : MonoBehaviour
{
	/// <summary>
	/// Position of cues played without a game position; InitAudio sets it to the origin.
	/// </summary>
	public Vector3 camera_pos;
	/// <summary>
	/// Applied once to every cue in InitVolumeLevels, so a base of 0.5 becomes 0.55.
	/// </summary>
	public static float SOUND_VOLUME_MODIFIER = 1.1f;

	AudioSource music_source;
	AudioLowPassFilter music_filter;
	/// <summary>
	/// Cue ids index both this array and sound_effects_volume, so ids must stay below
	/// NUM_SOUNDEFFECTS and both arrays must keep that length.
	/// </summary>
	public AudioClip[] sound_effects = new AudioClip[(int)SoundEffect.NUM_SOUNDEFFECTS];
	/// <summary>
	/// Any cue id that InitVolumeLevels does not assign keeps 0 and plays silently.
	/// </summary>
	private float[] sound_effects_volume = new float[(int)SoundEffect.NUM_SOUNDEFFECTS];

	/// <summary>
	/// Read from RGame when this component is constructed; PlayCuePos subtracts them so the screen
	/// centre maps to the audio origin.
	/// </summary>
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


	/// <summary>
	/// Music volume factor: seeking drops it to 0.45, and each CustomPitch call raises it by 0.05,
	/// up to 1.
	/// </summary>
	public float ff_soften = 1;

	#region Sound Effects

	public void InitAudio()
	{
		InitMusic();
		InitVolumeLevels();
		camera_pos = Vector2.zero;
	}

	public void InitVolumeLevels()
	{
		sound_effects_volume[(int)SoundEffect.threerowbomb_ready] = 0.95f;
		sound_effects_volume[(int)SoundEffect.threerowbomb_use] = 0.6f;
		sound_effects_volume[(int)SoundEffect.achievement] = 0.6f;
		sound_effects_volume[(int)SoundEffect.block_click] = 0.5f;
		sound_effects_volume[(int)SoundEffect.block_click2] = 0.5f;
		sound_effects_volume[(int)SoundEffect.block_click_locked] = 0.5f;
		sound_effects_volume[(int)SoundEffect.block_land] = 0.6f;
		sound_effects_volume[(int)SoundEffect.block_move] = 0.45f;
		sound_effects_volume[(int)SoundEffect.block_release] = 0.55f;
		sound_effects_volume[(int)SoundEffect.block_spawn] = 0.6f;
		sound_effects_volume[(int)SoundEffect.color_bomb] = 0.8f;
		sound_effects_volume[(int)SoundEffect.color_change] = 0.5f;
		sound_effects_volume[(int)SoundEffect.color_match] = 0.95f;
		sound_effects_volume[(int)SoundEffect.game_over] = 0.7f;
		sound_effects_volume[(int)SoundEffect.growth_move] = 0.3f;
		sound_effects_volume[(int)SoundEffect.growth_spawn] = 0.5f;
		sound_effects_volume[(int)SoundEffect.level_sub_up] = 0.95f;
		sound_effects_volume[(int)SoundEffect.level_up] = 0.8f;
		sound_effects_volume[(int)SoundEffect.line_destroy] = 0.6f;
		sound_effects_volume[(int)SoundEffect.magnet_destroy] = 0.55f;
		sound_effects_volume[(int)SoundEffect.magnet_land] = 0.55f;
		sound_effects_volume[(int)SoundEffect.magnet_spawn] = 0.4f;
		sound_effects_volume[(int)SoundEffect.ui_move] = 0.4f;
		sound_effects_volume[(int)SoundEffect.ui_select] = 0.4f;
		sound_effects_volume[(int)SoundEffect.ui_select_minor] = 0.5f;
		sound_effects_volume[(int)SoundEffect.sur_player] = 0.5f;
		sound_effects_volume[(int)SoundEffect.sur_ready] = 0.5f;
		sound_effects_volume[(int)SoundEffect.sur_slide] = 0.5f;
		sound_effects_volume[(int)SoundEffect.threerowbomb_use2] = 0.55f;
		sound_effects_volume[(int)SoundEffect.achievement1] = 0.55f;
		sound_effects_volume[(int)SoundEffect.bass_hit1] = 0.5f;
		sound_effects_volume[(int)SoundEffect.bass_hit2] = 0.5f;
		sound_effects_volume[(int)SoundEffect.bass_hit3] = 0.5f;
		sound_effects_volume[(int)SoundEffect.ui_effect3] = 0.5f;
		sound_effects_volume[(int)SoundEffect.block_click3] = 0.3f;
		sound_effects_volume[(int)SoundEffect.game_over3] = 0.7f;
		sound_effects_volume[(int)SoundEffect.game_over4] = 0.7f;
		sound_effects_volume[(int)SoundEffect.shatter_effect1] = 0.55f;
		sound_effects_volume[(int)SoundEffect.shatter_spawn1] = 0.55f;
		sound_effects_volume[(int)SoundEffect.ui_effect1] = 0.5f;
		sound_effects_volume[(int)SoundEffect.ui_effect2] = 0.5f;
		sound_effects_volume[(int)SoundEffect.ui_hit1] = 0.5f;
		sound_effects_volume[(int)SoundEffect.ui_hit2] = 0.5f;
		sound_effects_volume[(int)SoundEffect.ui_hit3] = 0.5f;

		// Listed entries are reassigned before this scaling, so calling the method again does not
		// compound the modifier on them.
		for (int s = 0; s < (int)SoundEffect.NUM_SOUNDEFFECTS; s++)
		{
			sound_effects_volume[s] *= SOUND_VOLUME_MODIFIER;
		}
	}

	public void PlayCuePos(int effect, Vector2 pos)
	{
		// With a centre x of 160 and a scale of 1, a cue at x 200 plays at 40.
		Vector3 sfx_pos = new Vector3((pos.x - x_offset) * x_scale, (pos.y - y_offset) * y_scale, 0);
		// Ids at or above NUM_SOUNDEFFECTS are dropped without sound.
		if (effect < (int)SoundEffect.NUM_SOUNDEFFECTS)
		{
			AudioSource.PlayClipAtPoint(sound_effects[effect], sfx_pos, sound_effects_volume[effect] * volume_fx);
		}
	}

	public void PlayCue(int effect)
	{
		if (effect < (int)SoundEffect.NUM_SOUNDEFFECTS)
		{
			AudioSource.PlayClipAtPoint(sound_effects[effect], camera_pos, sound_effects_volume[effect] * volume_fx);
		}
	}

	public void PlayCueVolume(int effect, float volume)
	{
		if (effect < (int)SoundEffect.NUM_SOUNDEFFECTS)
		{
			// The caller's volume multiplies both the cue's base volume and volume_fx.
			AudioSource.PlayClipAtPoint(sound_effects[effect], camera_pos, sound_effects_volume[effect] * volume * volume_fx);
		}
	}

	/// <summary>
	/// Builds its own temporary source because PlayClipAtPoint gives no pitch control. Pitch is an
	/// offset from normal speed, so 0 plays unchanged and 0.5 plays at 1.5×.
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

		// Lifetime stretches when the sound is slowed: pitch -0.5 gives 1/0.5, which is twice the
		// clip length. Faster pitches keep the plain length.
		Destroy(go, sound_effects[effect].length * Mathf.Max(1.0f, 1.0f / (1.0f + pitch)));
	}

	#endregion

	#region Music Tracks

	public void InitMusic()
	{
		// Adds new components on every call, so this should run once per object.
		music_source = gameObject.AddComponent<AudioSource>();
		music_filter = gameObject.AddComponent<AudioLowPassFilter>();
		music_source.priority = 0;
		// -1 means no track, so the first PlayMusic call always differs from it and starts
		// playback.
		current_track = -1;
		InitMusicVolume();
	}

	public void InitMusicVolume()
	{
		music_clips_volume[(int)MusicClip.MENU] = 0.32f;
		music_clips_volume[(int)MusicClip.GAMEPLAY1] = 0.29f;
		music_clips_volume[(int)MusicClip.GAMEPLAY2] = 0.41f;
		music_clips_volume[(int)MusicClip.GAMEPLAY3] = 0.35f;

		for (int m = 0; m < (int)MusicClip.NUM_MUSIC_CLIPS; m++)
		{
			music_clips_volume[m] *= MUSIC_VOLUME_MODIFIER;
		}
	}

	public AudioClip[] music_clips = new AudioClip[(int)MusicClip.NUM_MUSIC_CLIPS];
	private float[] music_clips_volume = new float[(int)MusicClip.NUM_MUSIC_CLIPS];

	/// <summary>
	/// Restarts the current track from the beginning at its base volume and reapplies the filter.
	/// When music is disabled, it only stops playback. current_track must be a valid index here,
	/// not -1.
	/// </summary>
	public void PlayCurrentTrack()
	{
		if (music_enabled)
		{
			if (music_source.isPlaying)
			{
				music_source.Stop();
			}

			music_source.clip = music_clips[current_track];
			music_source.volume = music_clips_volume[current_track];
			music_source.loop = true;
			music_source.Play();
			// Passing current_filter leaves its value unchanged, since both branches clamp to the
			// target, but writes it into the filter component again.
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
	/// Moves current_filter toward the target by at most 0.025 down or 0.05 up per call, so it must
	/// be called repeatedly to get there; for example, from 0.5 toward 0 it goes to 0.475. A value
	/// of 0 gives a 22000 Hz cutoff with resonance 1, and 1 gives 2000 Hz with resonance 1.3.
	/// </summary>
	public void AdjustMusicFilter(float filter)
	{
			if (filter < current_filter)
			{
				current_filter = Mathf.Max(current_filter - 0.025f, filter);
				// Only the downward path is floored at 0.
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

	public void FastForwardMusic(float amount)
	{
		// Seeking drops the music to 45% of the track's base volume; later CustomPitch calls bring
		// it back up in 0.05 steps.
		music_source.time += amount;
		ff_soften = 0.45f;
		AdjustMusicVolume(ff_soften);
	}

	public void RewindMusic(float amount)
	{
		music_source.time -= amount;
		ff_soften = 0.45f;
		AdjustMusicVolume(ff_soften);
	}

	/// <summary>
	/// Bypasses the smoothing in AdjustMusicFilter and uses a quadratic ease. An input of 2 maps to
	/// 0, giving 22000 Hz and resonance 1. An input of 1 maps to 0.5 and then 0.75, giving 6250 Hz
	/// and resonance 2.5. An input of 0 maps to 1, giving 1000 Hz and resonance 3.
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
		// Maps an input of 0 to 1 onto a playback pitch of 0.5 to 1; for example, 0.6 gives 0.8.
		pitch = 0.5f + (pitch * 0.5f);
		music_source.pitch = pitch;
		ff_soften = Mathf.Min(ff_soften + 0.05f, 1);
		AdjustMusicVolume(ff_soften);
	}

	public void PlayMusic(int track)
	{
		// Asking for the track already playing does nothing; call PlayCurrentTrack to restart it.
		if (track != current_track)
		{
			current_track = track;
			PlayCurrentTrack();
		}
	}

	#endregion
}
