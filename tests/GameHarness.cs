using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Reflection;

using BlindShark;
using Tao.Sdl;

namespace Tests
{
	/// <summary>
	/// Runs the game in this process, in a fresh game folder, as a player runs it: MainProgram.Main
	/// with its game loop, driven by SDL events pushed from a script whose steps run one per frame
	/// (from a TimeEvent, at the end of the frame). A step returns false to run again next frame.
	/// </summary>
	public class GameHarness
	{
		public readonly string Folder;
		private readonly Queue<Func<bool>> steps = new Queue<Func<bool>>();

		static GameHarness()
		{
			Environment.SetEnvironmentVariable("SDL_VIDEODRIVER", "dummy");
			Environment.SetEnvironmentVariable("SDL_AUDIODRIVER", "dummy");
		}

		/// <summary>A game folder with the shipped data, empty profiles/ and tracklists/, and no conf.txt.</summary>
		public GameHarness()
		{
			Folder = Folders.NewTemporary();
			string game = Folders.Output("BlindShark");
			foreach (string dir in new[] { "languages", "gfx", "avatars", "fonts" })
				Folders.CopyFiles(Path.Combine(game, dir), Path.Combine(Folder, dir));
			File.Copy(Path.Combine(game, "blindshark.exe"), Path.Combine(Folder, "blindshark.exe"));
			Directory.CreateDirectory(Path.Combine(Folder, "profiles"));
			Directory.CreateDirectory(Path.Combine(Folder, "tracklists"));
			Environment.CurrentDirectory = Folder;
			ResetGame();
		}

		/// <summary>A game folder whose conf.txt has English chosen, and the settings lines given.</summary>
		public static GameHarness InEnglish(string settings = "")
		{
			GameHarness game = new GameHarness();
			File.WriteAllText("conf.txt", "language=en\nchooseLanguage=0\n" + settings);
			return game;
		}

		private GameHarness(string folder)
		{
			Folder = folder;
			Environment.CurrentDirectory = Folder;
			ResetGame();
		}

		/// <summary>A new start of the game in the same folder.</summary>
		public GameHarness Restart()
		{
			return new GameHarness(Folder);
		}

		/// <summary>The game's static managers as a new start of the program has them.</summary>
		public static void ResetGame()
		{
			foreach (Type type in new[] { typeof(GameStateManager), typeof(GameManager), typeof(PlayerManager),
				typeof(LanguageManager), typeof(ClockManager), typeof(SurfaceManager) })
			{
				FieldInfo instance = type.GetField("instance", BindingFlags.NonPublic | BindingFlags.Static);
				instance.SetValue(null, Activator.CreateInstance(type, true));
			}
			typeof(GameStateManager).GetField("newState", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
			BlindShark.Widgets.Label.DefaultFont = "";
			// Screens of an earlier run subscribed to the end of the music; a new start has none.
			typeof(Obvaro.Audio.AudioEngine).GetField("EndMusic", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
		}

		public GameHarness Step(Func<bool> step) { steps.Enqueue(step); return this; }
		public GameHarness Do(Action action) { return Step(() => { action(); return true; }); }

		/// <summary>Waits (at most 20 s) until the condition holds.</summary>
		public GameHarness WaitFor(Func<bool> condition)
		{
			DateTime limit = DateTime.MaxValue;
			return Step(() =>
			{
				if (limit == DateTime.MaxValue)
					limit = DateTime.Now.AddSeconds(20);
				if (condition())
					return true;
				if (DateTime.Now > limit)
					throw new TimeoutException("condition not met; top screen: " + Top);
				return false;
			});
		}

		public GameHarness WaitForTop<T>() { return WaitFor(() => Top is T); }

		/// <summary>A key pressed then released (two frames).</summary>
		public GameHarness Key(int sym, char unicode = '\0')
		{
			Do(() => PushKey(Sdl.SDL_KEYDOWN, sym, unicode));
			return Do(() => PushKey(Sdl.SDL_KEYUP, sym, '\0'));
		}

		public GameHarness Type(string text)
		{
			foreach (char c in text)
				Key(char.ToLowerInvariant(c), c);
			return this;
		}

		/// <summary>Text known only when the step runs, typed in one frame.</summary>
		public GameHarness TypeNow(Func<string> text)
		{
			return Do(() =>
			{
				foreach (char c in text())
				{
					PushKey(Sdl.SDL_KEYDOWN, char.ToLowerInvariant(c), c);
					PushKey(Sdl.SDL_KEYUP, char.ToLowerInvariant(c), '\0');
				}
			});
		}

		/// <summary>A left click at a point of the screen (press, then release next frame).</summary>
		public GameHarness Click(Func<Point> where)
		{
			Point p = Point.Empty;
			Do(() => { p = where(); PushButton(Sdl.SDL_MOUSEBUTTONDOWN, p); });
			Do(() => PushButton(Sdl.SDL_MOUSEBUTTONUP, p));
			return Do(() => PushMotion(new Point(0, 0)));
		}

		/// <summary>A click on a widget of the top screen (its Location, plus the offset).</summary>
		public GameHarness ClickOn(string widget, int dx = 3, int dy = 3)
		{
			return Click(() =>
			{
				object w = Field<object>(Top, widget);
				Point at = (Point)w.GetType().GetProperty("Location").GetValue(w, null);
				return new Point(at.X + dx, at.Y + dy);
			});
		}

		/// <summary>
		/// Replaces the text of a text box of the top screen as a player does: a click at its end,
		/// Backspace over the old text, the new text typed, then a click elsewhere.
		/// </summary>
		public GameHarness SetText(string textBox, int oldLength, string text)
		{
			Click(() =>
			{
				BlindShark.Widgets.TextBox box = Field<BlindShark.Widgets.TextBox>(Top, textBox);
				return new Point(box.Location.X + box.Size.Width - 2, box.Location.Y + 3);
			});
			for (int i = 0; i < oldLength; i++)
				Key(8, '\b');
			return Type(text).Click(() => new Point(1, 1));
		}

		/// <summary>Runs MainProgram.Main until the script ends (then quits) or the game quits.</summary>
		public void RunMain()
		{
			Exception failure = null;
			ClockManager.AddTimeEvent(new TimeEvent(0, () =>
			{
				if (failure != null)
					return;
				try
				{
					if (steps.Count == 0)
						GameStateManager.Quit();
					else if (steps.Peek()())
						steps.Dequeue();
				}
				catch (Exception e)
				{
					failure = e;
					GameStateManager.Quit();
				}
			}));
			typeof(MainProgram).GetMethod("Main", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, null);
			if (failure != null)
				throw new Exception("script step failed", failure);
		}

		/// <summary>The screen on top of the game state stack.</summary>
		public static object Top
		{
			get
			{
				object manager = typeof(GameStateManager).GetField("instance", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
				ArrayList states = (ArrayList)typeof(GameStateManager).GetField("states", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(manager);
				return states.Count == 0 ? null : states[states.Count - 1];
			}
		}

		/// <summary>A private field of an object (a screen's widget, a widget's value).</summary>
		public static T Field<T>(object owner, string name)
		{
			for (Type type = owner.GetType(); ; type = type.BaseType)
			{
				FieldInfo field = type.GetField(name, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance);
				if (field != null)
					return (T)field.GetValue(owner);
			}
		}

		public static void PushKey(int type, int sym, char unicode)
		{
			Sdl.SDL_Event e = new Sdl.SDL_Event();
			e.type = (byte)type;
			e.key.type = (byte)type;
			e.key.state = (byte)(type == Sdl.SDL_KEYDOWN ? Sdl.SDL_PRESSED : Sdl.SDL_RELEASED);
			e.key.keysym.sym = sym;
			e.key.keysym.unicode = (short)unicode;
			Sdl.SDL_PushEvent(out e);
		}

		public static void PushButton(int type, Point p)
		{
			Sdl.SDL_Event e = new Sdl.SDL_Event();
			e.type = (byte)type;
			e.button.type = (byte)type;
			e.button.button = (byte)Sdl.SDL_BUTTON_LEFT;
			e.button.state = (byte)(type == Sdl.SDL_MOUSEBUTTONDOWN ? Sdl.SDL_PRESSED : Sdl.SDL_RELEASED);
			e.button.x = (short)p.X;
			e.button.y = (short)p.Y;
			Sdl.SDL_PushEvent(out e);
		}

		public static void PushMotion(Point p)
		{
			Sdl.SDL_Event e = new Sdl.SDL_Event();
			e.type = (byte)Sdl.SDL_MOUSEMOTION;
			e.motion.type = e.type;
			e.motion.x = (short)p.X;
			e.motion.y = (short)p.Y;
			Sdl.SDL_PushEvent(out e);
		}

		/// <summary>A mono 16-bit WAV file of a tone, of the given length.</summary>
		public static void WriteWav(string file, int milliseconds)
		{
			const int rate = 22050;
			int samples = rate * milliseconds / 1000;
			using (BinaryWriter w = new BinaryWriter(File.Create(file)))
			{
				w.Write("RIFF".ToCharArray()); w.Write(36 + samples * 2); w.Write("WAVE".ToCharArray());
				w.Write("fmt ".ToCharArray()); w.Write(16); w.Write((short)1); w.Write((short)1);
				w.Write(rate); w.Write(rate * 2); w.Write((short)2); w.Write((short)16);
				w.Write("data".ToCharArray()); w.Write(samples * 2);
				for (int i = 0; i < samples; i++)
					w.Write((short)(8000 * Math.Sin(i * 2 * Math.PI * 440 / rate)));
			}
		}
	}
}
