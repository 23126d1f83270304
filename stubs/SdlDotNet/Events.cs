// Small working replacement for the SdlDotNet library (stubs/SdlDotNet), written from the game's
// calls and doing the work through Tao.Sdl (SDL 1.2 events).
using System;
using System.Drawing;
using Tao.Sdl;

using SdlDotNet.Input;

namespace SdlDotNet.Core
{
	public static class Events
	{
		public static event EventHandler<KeyboardEventArgs> KeyboardDown;
		public static event EventHandler<KeyboardEventArgs> KeyboardUp;

		/// <summary>
		/// Takes one pending event, if any: the keyboard and mouse states follow it, and key events
		/// are raised.
		/// </summary>
		public static bool Poll()
		{
			Sdl.SDL_Event e;
			if (Sdl.SDL_PollEvent(out e) == 0)
				return false;
			Take(e, true);
			return true;
		}

		/// <summary>Drops the pending events; the keyboard and mouse states still follow them.</summary>
		public static void Remove()
		{
			Sdl.SDL_Event e;
			while (Sdl.SDL_PollEvent(out e) != 0)
				Take(e, false);
		}

		private static void Take(Sdl.SDL_Event e, bool raise)
		{
			switch (e.type)
			{
				case Sdl.SDL_KEYDOWN:
				case Sdl.SDL_KEYUP:
					bool down = e.type == Sdl.SDL_KEYDOWN;
					Key key = (Key)e.key.keysym.sym;
					Keyboard.SetPressed(key, down);
					EventHandler<KeyboardEventArgs> handler = down ? KeyboardDown : KeyboardUp;
					if (raise && handler != null)
						handler(null, new KeyboardEventArgs(key, (char)(ushort)e.key.keysym.unicode));
					break;
				case Sdl.SDL_MOUSEMOTION:
					Mouse.Move(new Point(e.motion.x, e.motion.y));
					break;
				case Sdl.SDL_MOUSEBUTTONDOWN:
				case Sdl.SDL_MOUSEBUTTONUP:
					Mouse.Move(new Point(e.button.x, e.button.y));
					Mouse.SetPressed((MouseButton)e.button.button, e.type == Sdl.SDL_MOUSEBUTTONDOWN);
					break;
			}
		}
	}
}
