using System;
using System.IO;
using System.Linq;
using Ralvelia;
using Xunit;

namespace Game.Tests {
	[Collection("Game")]
	public class SoundTests {
		static int Count(StringWriter log, string start) => log.ToString().Split('\n').Count(l => l.StartsWith(start));

		static T Logged<T>(Func<StringWriter, T> run) {
			var log = new StringWriter();
			TextWriter out0 = Console.Out;
			Console.SetOut(log);
			try { return run(log); }
			finally { Console.SetOut(out0); }
		}

		[Fact]
		public void MenuMusicThenTheChosenGameplayTrack() {
			Logged(log => {
				var p = SaveKit.Start(SaveKit.NewData());
				Assert.Contains("[music] play MENU", log.ToString());
				SaveKit.Tap(p, 0, -200);           // INFINITE
				SaveKit.Tap(p, 0, 150);            // music B
				Assert.Equal(1, p.Game.music_track);
				SaveKit.Tap(p, -200, -200, 2.5f);  // world 1
				Assert.Equal(GameState.GS_GAMEPLAY, p.Game.game_state);
				Assert.EndsWith("[music] play GAMEPLAY2 volume=0.37", log.ToString().Split('\n').Last(l => l.StartsWith("[music]")).Trim());
				return 0;
			});
		}

		[Fact]
		public void VolumeStepsReachTheAudioAndZeroSilences() {
			Logged(log => {
				var p = SaveKit.Start(SaveKit.NewData());
				RGame g = p.Game;
				SaveKit.Tap(p, 0, 325);            // OPTIONS
				SaveKit.Tap(p, 0, -250, 0.2f);     // SOUND FX 4 -> 0
				Assert.Equal(0, g.audio.volume_fx);
				Assert.Contains("[sound] ui_select_minor volume=0.00", log.ToString());
				SaveKit.Tap(p, 0, -250, 0.2f);     // 1
				Assert.Equal(0.25f, g.audio.volume_fx);
				SaveKit.Tap(p, 0, -150, 0.2f);     // MUSIC 4 -> 0
				Assert.False(g.audio.music_enabled);
				Assert.Contains("[music] stop MENU", log.ToString());
				SaveKit.Tap(p, 0, -150, 0.2f);     // 1: a quarter of the menu track's volume
				Assert.Contains("[music] play MENU volume=0.07", log.ToString());
				return 0;
			});
		}

		[Fact]
		public void BoardCuesPlayOnceAFrame() {
			Logged(log => {
				RGame g = SaveKit.Start(SaveKit.NewData()).Game;
				g.ResetSoundCounts();
				g.PlayBoardCue(SoundEffect.block_land);
				g.PlayBoardCue(SoundEffect.block_land);
				g.PlayBoardCue(SoundEffect.line_destroy);
				Assert.Equal(1, Count(log, "[sound] block_land"));
				g.ResetSoundCounts();
				g.PlayBoardCue(SoundEffect.block_land);
				Assert.Equal(2, Count(log, "[sound] block_land"));
				Assert.Equal(1, Count(log, "[sound] line_destroy"));
				return 0;
			});
		}

		[Fact]
		public void ColorBlindChangesTheBlockColours() {
			RGame g = SaveKit.Start(SaveKit.NewData()).Game;
			var normal = g.C_blocks0.ToArray();
			g.color_blind = true;
			g.MakeColors();
			Assert.NotEqual(normal, g.C_blocks0);
			Assert.Equal(g.ColorProfile(), g.old_color_profile);
		}
	}
}
