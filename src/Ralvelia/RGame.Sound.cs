using UnityEngine;

namespace Ralvelia {
	public partial class RGame {
		int[] sound_counts = new int[(int)SoundEffect.NUM_SOUNDEFFECTS];

		public void PlayMusicTrack(int track) {
			audio.PlayMusic(track);
		}

		public void PlayGameplayMusic() {
			audio.PlayMusic((int)MusicClip.GAMEPLAY1 + music_track);
		}

		/// <summary>
		/// Applies the SOUND FX and MUSIC steps (0 to 4); music step 0 switches the music off.
		/// </summary>
		public void ResetSound() {
			audio.volume_fx = option_volume_sfx / 4f;
			UnityAudioLayer.MUSIC_VOLUME_MODIFIER = 0.9f * option_volume_music / 4f;
			audio.InitMusicVolume();
			audio.music_enabled = option_volume_music > 0;
		}

		/// <summary>
		/// A board sound that many blocks may set off at once plays once a frame.
		/// </summary>
		public void PlayBoardCue(SoundEffect effect, float pitch = 0, float volume = 1) {
			if (sound_counts[(int)effect]++ == 0)
				audio.PlayCuePitched((int)effect, pitch, volume);
		}

		public void ResetSoundCounts() {
			System.Array.Clear(sound_counts, 0, sound_counts.Length);
		}
	}
}
