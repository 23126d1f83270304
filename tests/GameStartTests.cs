/*
 * Runs the game's own Main loop through GameHarness to check the first start and the main menu. On
 * a start without conf.txt the language screen appears, and PickFrench chooses French there, ticks
 * "don't ask again" if asked, and confirms. Other tests walk from the title screen into the main
 * menu by keys and clicks and check which screen each entry opens, or that the loop ends.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Threading;

using BlindShark;
using BlindShark.GameStates;
using BlindShark.Widgets;
using Obvaro.Audio;
using Xunit;

namespace Tests
{
	public class GameStartTests
	{
		private const int Escape = 27, Space = 32, Return = 13, Up = 273, Down = 274;

		/// <summary>French picked on the language screen, the "don't ask again" box ticked or not, then OK.</summary>
		private static GameHarness PickFrench(GameHarness game, bool noAsk)
		{
			// Captured in one step, then reused by the later steps so they all act on the same
			// list box.
			object list = null;
			game.WaitForTop<GS_SelectLanguage>()
				.Do(() => list = GameHarness.Field<object>(GameHarness.Top, "_lsbLanguages"))
				.Do(() =>
				{
					List<IListObject> items = GameHarness.Field<List<IListObject>>(list, "_lsItems");
					Assert.Equal(new[] { "English", "Français" }, items.Select(i => ((Language)i).Description).OrderBy(d => d));
				})
				.Click(() =>
				{
					List<IListObject> items = GameHarness.Field<List<IListObject>>(list, "_lsItems");
					int french = items.FindIndex(i => ((Language)i).ID == "fr");
					Point at = ((ListBox)list).Location;
					// Items sit 47 pixels apart below a 20-pixel top; for French at index 1 the
					// click lands at at.Y + 77.
					return new Point(at.X + 10, at.Y + 20 + 47 * french + 10);
				})
				.Do(() => Assert.Equal("Ne plus demander", GameHarness.Field<Label>(GameHarness.Top, "_lblNoAskAnymore").Text));
			if (noAsk)
			{
				// The box is ticked by one press, a move while held, and the release.
				Point box = Point.Empty;
				game.Do(() =>
				{
					box = GameHarness.Field<CheckBox>(GameHarness.Top, "_chkNoAskAnymore").Location + new Size(5, 5);
					GameHarness.PushButton(Tao.Sdl.Sdl.SDL_MOUSEBUTTONDOWN, box);
					GameHarness.PushMotion(box + new Size(2, 2));
				}).Do(() => GameHarness.PushButton(Tao.Sdl.Sdl.SDL_MOUSEBUTTONUP, box));
			}
			return game.Click(() =>
				{
					Button ok = GameHarness.Field<Button>(GameHarness.Top, "_btnOK");
					return new Point(ok.X + 5, ok.Y + 5);
				})
				.WaitForTop<GS_TitleScreen>();
		}

		[Fact]
		public void FirstStartAsksTheLanguageThenOpensTheTitleScreenInIt()
		{
			GameHarness game = new GameHarness();
			PickFrench(game, false).RunMain();

			string conf = File.ReadAllText("conf.txt");
			// Without the box ticked, conf.txt keeps English off and records chooseLanguage=1, so
			// the next start asks again.
			Assert.Contains("language=fr\n", conf.Replace("\r", ""));
			Assert.Contains("chooseLanguage=1", conf);

			// Without the box ticked, the next start asks again; with it, it no longer does.
			game = game.Restart();
			PickFrench(game, true).RunMain();
			Assert.Contains("chooseLanguage=0", File.ReadAllText("conf.txt"));

			// The next start reads conf.txt and opens the title screen directly, in French.
			game.Restart().WaitForTop<GS_TitleScreen>()
				.Do(() => Assert.Equal("Menu principal", LanguageManager.Get("MM_Title")))
				.RunMain();
		}

		[Fact]
		public void TitleScreenShowsItsTextsAndOpensTheMenuOrQuits()
		{
			GameHarness game = GameHarness.InEnglish();
			game.WaitForTop<GS_TitleScreen>()
				.Do(() =>
				{
					Assert.Equal("version 1.0.0.0", GameHarness.Field<string>(GameHarness.Top, "_sVersion"));
					Assert.Equal("The blind test game", GameHarness.Field<string>(GameHarness.Top, "_sSubtitle"));
					// The "press" prompt is hidden at first, and Space is only sent once it has
					// appeared.
					Assert.False(GameHarness.Field<bool>(GameHarness.Top, "_bDisplayPress"));
				})
				.WaitFor(() => GameHarness.Field<bool>(GameHarness.Top, "_bDisplayPress"))
				.Key(Space)
				.WaitForTop<GS_MenuMain>()
				.Key(Down).Key(Return)
				.WaitForTop<GS_ConfigurationTracklist>();
			game.RunMain();

			game = game.Restart();
			// Escape must end the loop before this step runs; the throwing step is reached only if
			// the game keeps going.
			game.WaitForTop<GS_TitleScreen>().Key(Escape).Do(() => throw new Exception("Escape did not end the game loop"));
			game.RunMain();
		}

		[Fact]
		public void MainMenuOpensItsEntriesByKeysAndClicksAndQuits()
		{
			GameHarness game = GameHarness.InEnglish();
			Func<int, Point> entry = i =>
			{
				// Clicks land 3 pixels inside the entry's rectangle.
				Rectangle r = GameHarness.Field<Rectangle[]>(GameHarness.Top, "_rctMenuEntries")[i];
				return new Point(r.X + 3, r.Y + 3);
			};
			game.WaitForTop<GS_TitleScreen>().Key(Space).WaitForTop<GS_MenuMain>()
				// Each entry starts 30 pixels below the one above it.
				.Do(() => Assert.Equal(GameHarness.Field<Rectangle[]>(GameHarness.Top, "_rctMenuEntries")[0].Bottom + 30, entry(1).Y - 3))
				.Key(Return).WaitForTop<GS_MenuPlay>();
			game.RunMain();

			game = game.Restart();
			// The first click only selects entry 2; the second click on it opens the players menu.
			game.WaitForTop<GS_TitleScreen>().Key(Space).WaitForTop<GS_MenuMain>()
				.Click(() => entry(2))
				.Do(() => Assert.Equal(2, GameHarness.Field<int>(GameHarness.Top, "_iMenuSelected")))
				.Click(() => entry(2))
				.WaitForTop<GS_MenuPlayers>();
			game.RunMain();

			game = game.Restart();
			game.WaitForTop<GS_TitleScreen>().Key(Space).WaitForTop<GS_MenuMain>()
				.Key(Down).Key(Down).Key(Down).Key(Down).Key(Up).Key(Down)
				.Do(() => Assert.Equal(3, GameHarness.Field<int>(GameHarness.Top, "_iMenuSelected")))
				.Key(Return)
				.Do(() => throw new Exception("Quit did not end the game loop"));
			game.RunMain();
		}
	}
}
