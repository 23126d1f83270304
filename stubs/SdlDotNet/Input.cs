// Small working replacement for the SdlDotNet library (stubs/SdlDotNet), written from the game's
// calls. The keyboard and mouse states follow the events that Events.Poll takes.
using System;
using System.Drawing;
using Tao.Sdl;

namespace SdlDotNet.Input
{
	/// <summary>SDL 1.2 key symbols; any other symbol is a Key too.</summary>
	public enum Key
	{
		Backspace = 8,
		Return = 13,
		Escape = 27,
		Space = 32,
		Delete = 127,
		UpArrow = 273,
		DownArrow = 274,
		RightArrow = 275,
		LeftArrow = 276,
		Home = 278,
		End = 279
	}

	public class KeyboardEventArgs : EventArgs
	{
		private Key key;
		private char character;

		public KeyboardEventArgs(Key key, char character)
		{
			this.key = key;
			this.character = character;
		}

		public Key Key { get { return key; } }

		/// <summary>The character SDL gives the key (control characters included); empty for keys that give none.</summary>
		public string UnicodeCharacter
		{
			get { return character == 0 ? "" : character.ToString(); }
		}
	}

	public static class Keyboard
	{
		private const int KeyCount = 512;
		private static bool[] pressed = new bool[KeyCount];
		private static bool keyRepeat;
		private static bool unicodeEnabled;

		internal static void SetPressed(Key key, bool down)
		{
			if ((int)key >= 0 && (int)key < KeyCount)
				pressed[(int)key] = down;
		}

		internal static bool[] Snapshot()
		{
			return (bool[])pressed.Clone();
		}

		/// <summary>A key's or a button's state; values past the table are never pressed.</summary>
		internal static bool IsPressed(bool[] states, int index)
		{
			return index >= 0 && index < states.Length && states[index];
		}

		public static bool IsKeyPressed(Key key)
		{
			return IsPressed(pressed, (int)key);
		}

		public static bool KeyRepeat
		{
			get { return keyRepeat; }
			set
			{
				keyRepeat = value;
				Sdl.SDL_EnableKeyRepeat(value ? Sdl.SDL_DEFAULT_REPEAT_DELAY : 0, Sdl.SDL_DEFAULT_REPEAT_INTERVAL);
			}
		}

		public static bool UnicodeEnabled
		{
			get { return unicodeEnabled; }
			set
			{
				unicodeEnabled = value;
				Sdl.SDL_EnableUNICODE(value ? 1 : 0);
			}
		}
	}

	/// <summary>The key states when it is made.</summary>
	public class KeyboardState
	{
		private bool[] pressed = Keyboard.Snapshot();

		public bool this[Key key]
		{
			get { return IsKeyPressed(key); }
		}

		public bool IsKeyPressed(Key key)
		{
			return Keyboard.IsPressed(pressed, (int)key);
		}
	}

	/// <summary>SDL 1.2 mouse buttons.</summary>
	public enum MouseButton
	{
		PrimaryButton = 1
	}

	public static class Mouse
	{
		private static Point position;
		private static bool[] pressed = new bool[8];

		internal static void Move(Point p)
		{
			position = p;
		}

		internal static void SetPressed(MouseButton button, bool down)
		{
			if ((int)button >= 0 && (int)button < pressed.Length)
				pressed[(int)button] = down;
		}

		public static Point MousePosition
		{
			get { return position; }
		}

		public static bool IsButtonPressed(MouseButton button)
		{
			return Keyboard.IsPressed(pressed, (int)button);
		}
	}
}
