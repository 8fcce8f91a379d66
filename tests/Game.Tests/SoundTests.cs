/*
 * Captures the "[music]" and "[sound]" log lines through Log while the tests tap the menus or call
 * RGame's sound methods directly. The tests check the menu and gameplay tracks, how volume steps
 * reach the audio, the once-per-frame limit on board cues, and the colour-blind palette.
 */
using System.Linq;
using Ralvelia;
using Xunit;

namespace Game.Tests {
	[Collection("Game")]
	public class SoundTests {
		[Fact]
		public void MenuMusicThenTheChosenGameplayTrack() {
			using (var log = new Log()) {
				var p = Kit.Start();
				Assert.Contains("[music] play MENU", log.ToString());
				Kit.Tap(p, 0, -200);           // INFINITE
				Kit.Tap(p, 0, 150);            // music B
				Assert.Equal(1, p.Game.music_track);
				Kit.Tap(p, -200, -200, 2.5f);  // world 1
				Assert.Equal(GameState.GS_GAMEPLAY, p.Game.game_state);
				// Only the last "[music]" line counts: choosing music B (track 1) must end with
				// GAMEPLAY2 playing at 0.37.
				Assert.EndsWith("[music] play GAMEPLAY2 volume=0.37", log.ToString().Split('\n').Last(l => l.StartsWith("[music]")).Trim());
			}
		}

		[Fact]
		public void VolumeStepsReachTheAudioAndZeroSilences() {
			using (var log = new Log()) {
				var p = Kit.Start();
				RGame g = p.Game;
				Kit.Tap(p, 0, 325);            // OPTIONS
				// The volume goes from 4 to 0 and then back to 1, and each step is a quarter of
				// full volume.
				Kit.Tap(p, 0, -250, 0.2f);     // SOUND FX 4 -> 0
				Assert.Equal(0, g.audio.volume_fx);
				Assert.Contains("[sound] ui_select_minor volume=0.00", log.ToString());
				Kit.Tap(p, 0, -250, 0.2f);     // 1
				Assert.Equal(0.25f, g.audio.volume_fx);
				Kit.Tap(p, 0, -150, 0.2f);     // MUSIC 4 -> 0
				// At music volume 0 the music is disabled and the menu track stops.
				Assert.False(g.audio.music_enabled);
				Assert.Contains("[music] stop MENU", log.ToString());
				Kit.Tap(p, 0, -150, 0.2f);     // 1: a quarter of the menu track's volume
				// At music volume 1 the menu track plays at a quarter of its volume, which is
				// 0.07.
				Assert.Contains("[music] play MENU volume=0.07", log.ToString());
			}
		}

		[Fact]
		public void BoardCuesPlayOnceAFrame() {
			using (var log = new Log()) {
				RGame g = Kit.Start().Game;
				// Repeats of the same board cue play only once until ResetSoundCounts is called,
				// while a different cue still plays.
				g.ResetSoundCounts();
				g.PlayBoardCue(SoundEffect.block_land);
				g.PlayBoardCue(SoundEffect.block_land);
				g.PlayBoardCue(SoundEffect.line_destroy);
				Assert.Equal(1, log.Count("[sound] block_land"));
				g.ResetSoundCounts();
				g.PlayBoardCue(SoundEffect.block_land);
				Assert.Equal(2, log.Count("[sound] block_land"));
				Assert.Equal(1, log.Count("[sound] line_destroy"));
			}
		}

		[Fact]
		public void ColorBlindChangesTheBlockColours() {
			RGame g = Kit.Start().Game;
			var normal = g.C_blocks0.ToArray();
			g.color_blind = true;
			// MakeColors rebuilds the block colours for the colour-blind setting and records the
			// current ColorProfile in old_color_profile.
			g.MakeColors();
			Assert.NotEqual(normal, g.C_blocks0);
			Assert.Equal(g.ColorProfile(), g.old_color_profile);
		}
	}
}
