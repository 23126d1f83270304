// Small working replacement for the SdlDotNet library (stubs/SdlDotNet), written from the game's
// calls and doing the work through Tao.Sdl (SDL 1.2).
using System;
using Tao.Sdl;

namespace SdlDotNet.Graphics
{
	public static class Video
	{
		private static string caption = "";

		/// <summary>Opens the window and returns its screen surface.</summary>
		public static Surface SetVideoMode(int width, int height, int bitsPerPixel, bool resizable, bool openGL, bool fullScreen)
		{
			if (Sdl.SDL_WasInit(Sdl.SDL_INIT_VIDEO) == 0 && Sdl.SDL_InitSubSystem(Sdl.SDL_INIT_VIDEO) != 0)
				throw new InvalidOperationException("SDL: " + Sdl.SDL_GetError());
			int flags = Sdl.SDL_SWSURFACE | (resizable ? Sdl.SDL_RESIZABLE : 0) | (openGL ? Sdl.SDL_OPENGL : 0)
				| (fullScreen ? Sdl.SDL_FULLSCREEN : 0);
			return new Surface(Sdl.SDL_SetVideoMode(width, height, bitsPerPixel, flags), false);
		}

		public static string WindowCaption
		{
			get { return caption; }
			set
			{
				if (value == caption)
					return;
				caption = value;
				Sdl.SDL_WM_SetCaption(value, value);
			}
		}
	}
}
