/*
 * Plays a generated one-second tone through AudioEngine on SDL's dummy audio driver. It checks
 * that PauseMusic switches between paused and playing, that elapsed time stands still while
 * paused, and that EndMusic is raised exactly once, from Update, after the track runs out.
 */
using System;
using System.IO;
using System.Threading;

using Obvaro.Audio;
using Xunit;

namespace Tests
{
	public class AudioEngineTests
	{
		[Fact]
		public void TrackPlaysPausesResumesAndEndsOnce()
		{
			Environment.SetEnvironmentVariable("SDL_AUDIODRIVER", "dummy");
			string file = Path.Combine(Folders.NewTemporary(), "tone.wav");
			GameHarness.WriteWav(file, 1000);
			int ends = 0;
			EndMusicEventHandler onEnd = (sender, e) => ends++;

			AudioEngine.Initialize();
			AudioEngine.EndMusic += onEnd;
			try
			{
				// Started paused, as the game starts each track before its countdown.
				AudioEngine.PlayMusic(file, true);
				Assert.True(AudioEngine.MusicPaused);
				Assert.False(AudioEngine.MusicPlaying);
				Assert.Equal(1000, AudioEngine.MusicTotalTime.TotalMilliseconds, 0);

				// PauseMusic is a toggle: this call resumes the track that was started paused, and
				// the next call pauses it again after about 300 ms.
				AudioEngine.PauseMusic();
				Assert.True(AudioEngine.MusicPlaying);
				Thread.Sleep(300);
				AudioEngine.PauseMusic();
				Assert.True(AudioEngine.MusicPaused);
				TimeSpan paused = AudioEngine.MusicElapsedTime;
				Assert.InRange(paused.TotalMilliseconds, 250, 600);
				// Waiting past the track's length while paused must neither raise EndMusic nor
				// move the elapsed time.
				Thread.Sleep(1200);
				AudioEngine.Update();
				Assert.Equal(0, ends);
				Assert.Equal(paused, AudioEngine.MusicElapsedTime);

				AudioEngine.PauseMusic();
				for (int i = 0; i < 100 && ends == 0; i++)
				{
					Thread.Sleep(50);
					AudioEngine.Update();
				}
				Assert.Equal(1, ends);
				Assert.False(AudioEngine.MusicPlaying);
				AudioEngine.Update();
				Assert.Equal(1, ends);
			}
			finally
			{
				AudioEngine.EndMusic -= onEnd;
			}
		}
	}
}
