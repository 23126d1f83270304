using System;
using System.Diagnostics;
using System.Runtime.InteropServices;

using Tao.Sdl;

namespace Obvaro.Audio
{
	public delegate void EndMusicEventHandler(object sender, EventArgs e);

	/// <summary>
	/// Plays one track at a time with SDL_mixer. The elapsed time is counted here, from where the
	/// track was started or moved to, while it is not paused.
	/// </summary>
	public sealed class AudioEngine
	{
		private static IntPtr _ptrMusic = IntPtr.Zero;
		private static bool _bStarted;
		private static TimeSpan _tsTotalTime;
		private static TimeSpan _tsOffset;
		private static Stopwatch _swPlaying = new Stopwatch();

		/// <summary>
		/// Raised by Update, once, when a started track has ended by itself.
		/// </summary>
		public static event EndMusicEventHandler EndMusic;

		public static void Initialize()
		{
			if (Sdl.SDL_InitSubSystem(Sdl.SDL_INIT_AUDIO) != 0)
				throw new InvalidOperationException("SDL audio: " + Sdl.SDL_GetError());
			if (SdlMixer.Mix_OpenAudio(44100, (short)Sdl.AUDIO_S16SYS, 2, 2048) != 0)
				throw new InvalidOperationException("SDL_mixer: " + SdlMixer.Mix_GetError());
			// Removed first, so a second Initialize leaves the handler hooked once.
			AppDomain.CurrentDomain.ProcessExit -= new EventHandler(Close);
			AppDomain.CurrentDomain.ProcessExit += new EventHandler(Close);
		}

		/// <summary>
		/// Closes the audio device and SDL as the process ends: SDL's audio thread must stop before
		/// the native libraries go.
		/// </summary>
		private static void Close(object sender, EventArgs e)
		{
			SdlMixer.Mix_CloseAudio();
			Sdl.SDL_Quit();
		}

		/// <summary>
		/// Starts the track from its beginning; with paused, it waits there for PauseMusic.
		/// </summary>
		public static void PlayMusic(string file, bool paused)
		{
			SdlMixer.Mix_HaltMusic();
			if (_ptrMusic != IntPtr.Zero)
				SdlMixer.Mix_FreeMusic(_ptrMusic);

			_ptrMusic = SdlMixer.Mix_LoadMUS(file);
			if (_ptrMusic == IntPtr.Zero)
				throw new InvalidOperationException("SDL_mixer: " + SdlMixer.Mix_GetError());
			_tsTotalTime = MeasureLength(file);
			_tsOffset = TimeSpan.Zero;
			_swPlaying.Reset();

			if (SdlMixer.Mix_PlayMusic(_ptrMusic, 0) != 0)
				throw new InvalidOperationException("SDL_mixer: " + SdlMixer.Mix_GetError());
			_bStarted = true;
			if (paused)
				SdlMixer.Mix_PauseMusic();
			else
				_swPlaying.Start();
		}

		/// <summary>
		/// The length of the decoded sound, for the formats SDL_mixer decodes whole (WAV, OGG,
		/// FLAC); zero for the others (MP3).
		/// </summary>
		private static TimeSpan MeasureLength(string file)
		{
			IntPtr chunk = SdlMixer.Mix_LoadWAV(file);
			if (chunk == IntPtr.Zero)
				return TimeSpan.Zero;
			int frequency, channels;
			short format;
			SdlMixer.Mix_QuerySpec(out frequency, out format, out channels);
			// Mix_Chunk's alen, after an int and a pointer (Tao's struct is packed for 32-bit pointers).
			uint length = (uint)Marshal.ReadInt32(chunk, 2 * IntPtr.Size);
			SdlMixer.Mix_FreeChunk(chunk);
			int bytesPerSecond = frequency * channels * ((format & 0xFF) / 8);
			return TimeSpan.FromSeconds((double)length / bytesPerSecond);
		}

		/// <summary>
		/// Pauses a playing track, resumes a paused one.
		/// </summary>
		public static void PauseMusic()
		{
			if (MusicPaused)
			{
				SdlMixer.Mix_ResumeMusic();
				_swPlaying.Start();
			}
			else if (MusicPlaying)
			{
				SdlMixer.Mix_PauseMusic();
				_swPlaying.Stop();
			}
		}

		public static bool MusicPlaying
		{
			get { return SdlMixer.Mix_PlayingMusic() != 0 && SdlMixer.Mix_PausedMusic() == 0; }
		}

		public static bool MusicPaused
		{
			get { return SdlMixer.Mix_PlayingMusic() != 0 && SdlMixer.Mix_PausedMusic() != 0; }
		}

		public static TimeSpan MusicTotalTime
		{
			get { return _tsTotalTime; }
		}

		/// <summary>
		/// Setting it moves playback to that point, where SDL_mixer can seek the format (OGG, MP3).
		/// </summary>
		public static TimeSpan MusicElapsedTime
		{
			get { return _tsOffset + _swPlaying.Elapsed; }
			set
			{
				SdlMixer.Mix_RewindMusic();
				if (SdlMixer.Mix_SetMusicPosition(value.TotalSeconds) == 0)
				{
					_tsOffset = value;
					_swPlaying.Reset();
					if (MusicPlaying)
						_swPlaying.Start();
				}
			}
		}

		public static void Update()
		{
			if (_bStarted && SdlMixer.Mix_PlayingMusic() == 0)
			{
				_bStarted = false;
				_swPlaying.Stop();
				if (EndMusic != null)
					EndMusic(null, EventArgs.Empty);
			}
		}
	}
}
