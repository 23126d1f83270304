/*
 * Tests game rules piece by piece, mostly without the game loop. It covers answer matching and the
 * Levenshtein distance, tracklist reading and shuffling, timed events, text box editing, track
 * owners, player counts and winners, and several screens created and driven by direct calls. The
 * static managers are reset by GameHarness.ResetGame or a new GameHarness before each test,
 * because they persist across tests in the same process. LoadTracks builds a Tracklist in memory
 * from file names and passes it to GameManager.LoadTracklist.
 */
using System;
using System.Collections;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;

using BlindShark;
using BlindShark.GameElements;
using BlindShark.GameStates;
using BlindShark.Utils;
using BlindShark.Widgets;
using Obvaro.Audio;
using SdlDotNet.Input;
using Xunit;

namespace Tests
{
	public class GameRulesTests
	{
		/// <summary>
		/// Builds a track from inline XML with a single answer and an empty clue, so no file on
		/// disk is needed.
		/// </summary>
		private static AudioFile Track(string file, string answer)
		{
			AudioFile track = new AudioFile();
			track.ReadFromXml(new System.Xml.XmlDocument { InnerXml = "<track description=\"d\" filename=\"" + file + "\" clue=\"\"><answer text=\"" + answer + "\" /></track>" }.DocumentElement);
			return track;
		}

		/// <summary>A tracklist of these tracks (each its own answer), loaded as the game's.</summary>
		private static Tracklist LoadTracks(params string[] files)
		{
			Tracklist list = new Tracklist();
			foreach (string file in files)
				list.AddTrack(Track(file, file));
			// Reset before the list is handed to GameManager, as the later calls read the current
			// track from it.
			list.ResetList();
			GameManager.LoadTracklist(list, true);
			return list;
		}

		[Fact]
		public void AnswersAreMatchedIgnoringCaseSpacesAndAccentsWithinTheTolerance()
		{
			AudioFile track = Track("t.wav", "Yellow Submarine");
			Assert.True(track.IsCorrect("yellow submarine", 0.2));
			Assert.True(track.IsCorrect("Yellow   Sub marine", 0.2));
			// Two letters missing still pass at tolerance 0.2, while "yellow" alone, missing the
			// whole second word, does not.
			Assert.True(track.IsCorrect("yelow submarin", 0.2));
			Assert.False(track.IsCorrect("yellow", 0.2));
			Assert.False(track.IsCorrect("", 0.2));
			Assert.True(Track("t.wav", "Café del Mar").IsCorrect("cafe del mar", 0.2));

			// The textbook case: k to s, e to i, and one g added make 3.
			Assert.Equal(3, StringUtils.Levenshtein("kitten", "sitting"));
			Assert.Equal(3, StringUtils.Levenshtein("", "abc"));
			Assert.Equal(0, StringUtils.Levenshtein("same", "same"));
			// Deletions and insertions at their own costs, on the border and for an empty side too.
			Assert.Equal(3, StringUtils.Levenshtein("ab", "b", 3, 1, 1));
			// Three insertions at 2 each give 6, so the second cost is the insertion cost.
			Assert.Equal(6, StringUtils.Levenshtein("", "abc", 1, 2, 1));
		}

		[Fact]
		public void TracklistHeaderTracksAndEnd()
		{
			string dir = Folders.NewTemporary();
			string file = Path.Combine(dir, "list.xml");
			File.WriteAllText(file, "<tracklist title=\"Hits\" randomize=\"on\"><description>Best of</description>"
				+ "<track description=\"1\" filename=\"a.wav\" clue=\"c\"><answer text=\"A\" /><answer text=\"Alpha\" /></track>"
				+ "<track description=\"2\" filename=\"b.wav\" clue=\"\"><answer text=\"B\" /></track></tracklist>");
			Tracklist list = new Tracklist();
			Assert.True(list.ReadFromXml(file));
			Assert.Equal("Hits", list.Title);
			// No author attribute is given, so the title reads as the empty string.
			Assert.Equal("", list.Author);
			Assert.True(list.RandomizeChoice);
			Assert.Equal("Best of", list.Description);

			// The tracks are read by a second call, after ReadFromXml has returned true for the
			// header.
			list.LoadTracks();
			Assert.Equal(2, list.CountTracks);
			Assert.Equal("a.wav", list.Current.Filename);
			Assert.Equal(new[] { "A", "Alpha" }, list.Current.Answers.Cast<string>());
			// Moving past the last track gives null, and so do later calls; Current is then null
			// as well.
			Assert.Equal("b.wav", list.Next().Filename);
			Assert.Null(list.Next());
			Assert.Null(list.Current);
			Assert.Null(list.Next());

			string noDescription = Path.Combine(dir, "bare.xml");
			File.WriteAllText(noDescription, "<tracklist title=\"Bare\" />");
			// A tracklist with no description element is refused.
			Assert.False(new Tracklist().ReadFromXml(noDescription));

			string noClue = Path.Combine(dir, "noclue.xml");
			File.WriteAllText(noClue, "<tracklist title=\"T\"><description>d</description><track description=\"1\" filename=\"a.wav\" /></tracklist>");
			Tracklist broken = new Tracklist();
			Assert.True(broken.ReadFromXml(noClue));
			// A track without a clue attribute passes ReadFromXml, but LoadTracks is expected to
			// throw NullReferenceException.
			Assert.Throws<NullReferenceException>(() => broken.LoadTracks());
		}

		[Fact]
		public void TracklistIsShuffledByTheRandomChoiceAndItsOwnFlag()
		{
			GameHarness.ResetGame();
			string[] twenty = Enumerable.Range(0, 20).Select(i => "t" + i).ToArray();
			// Never ignores the list's own flag, Always ignores it too, and TracklistChoice
			// follows it.
			foreach (var c in new[] {
				new { choice = GameManager.RandomChoice.Never, flag = true, shuffled = false },
				new { choice = GameManager.RandomChoice.Always, flag = false, shuffled = true },
				new { choice = GameManager.RandomChoice.TracklistChoice, flag = false, shuffled = false },
				new { choice = GameManager.RandomChoice.TracklistChoice, flag = true, shuffled = true } })
			{
				Tracklist list = LoadTracks(twenty);
				list.RandomizeChoice = c.flag;
				GameManager.RandomizedList = c.choice;
				GameManager.RandomizeTracklist();
				// Twenty tracks are left in their order by a shuffle once in 20! runs.
				Assert.Equal(c.shuffled, !list.Tracks.Select(t => t.Filename).SequenceEqual(twenty));
			}

			// Every order of three tracks comes out, the first one included.
			var orders = new System.Collections.Generic.HashSet<string>();
			// Up to 200 shuffles of three tracks, stopping once all 3! = 6 orders have been seen.
			for (int i = 0; i < 200 && orders.Count < 6; i++)
			{
				Tracklist list = LoadTracks("a", "b", "c");
				list.Randomize();
				orders.Add(string.Concat(list.Tracks.Select(t => t.Filename)));
				Thread.Sleep(2);
			}
			Assert.Equal(6, orders.Count);
		}

		[Fact]
		public void TimedEventsThatEndInTheSameTickFireOnce()
		{
			GameHarness.ResetGame();
			int calls = 0;
			// Both events are due in the same tick; the second Tick must not fire either one
			// again, so calls stays at 2.
			ClockManager.AddTimeEvent(new TimeEvent(1, 0, () => calls++));
			ClockManager.AddTimeEvent(new TimeEvent(1, 0, () => calls++));
			ClockManager.Tick();
			ClockManager.Tick();
			Assert.Equal(2, calls);
		}

		[Fact]
		public void TextBoxEditsWithoutControlCharactersAndKeepsItsCursorInTheText()
		{
			// Reuses the two-player setup for its game folder, English, state manager and label
			// font.
			TwoPlayers(PlayerState.inGame);
			TextBox box = new TextBox();
			box.Size = new System.Drawing.Size(200, 30);
			box.Init();
			box.Focused = true;
			Action<string> type = keys =>
			{
				foreach (char c in keys)
				{
					// Backspace is sent as key symbol 8 with '\b' as its character; other keys use
					// the character as both symbol and character.
					GameHarness.PushKey(Tao.Sdl.Sdl.SDL_KEYDOWN, c == '\b' ? 8 : c, c);
					GameHarness.PushKey(Tao.Sdl.Sdl.SDL_KEYUP, c == '\b' ? 8 : c, '\0');
				}
				// Pushed events reach the focused box only when polled, so the loop drains the
				// whole queue.
				while (SdlDotNet.Core.Events.Poll()) { }
			};
			type("ab\b");
			Assert.Equal("a", box.Text);
			// Text is cut shorter than the cursor position; the next key must still land in it,
			// giving "c".
			box.Text = "";
			type("c");
			Assert.Equal("c", box.Text);
			box.CleanUp();
		}

		[Fact]
		public void TrackOwnerFollowsTheTracksAndIsNonePastTheTable()
		{
			GameHarness.ResetGame();
			LoadTracks("a", "b");
			// Owner of the first track is 1 and of the second is 0; past the second track
			// ChangeTrack returns false and the owner is -1.
			GameManager.SetTracksOwners(new[] { 1, 0 });
			Assert.Equal(1, GameManager.CurrentTrackOwner);
			Assert.True(GameManager.ChangeTrack());
			Assert.Equal(0, GameManager.CurrentTrackOwner);
			Assert.False(GameManager.ChangeTrack());
			Assert.Equal(-1, GameManager.CurrentTrackOwner);
		}

		private static Player AddPlayer(string name, int score, PlayerState state)
		{
			Profile profile = new Profile();
			profile.Name = name;
			Player player = new Player(profile);
			player.Score = score;
			player.State = state;
			PlayerManager.AddPlayer(player);
			return player;
		}

		[Fact]
		public void PlayersAnsweringPlayingAndWinners()
		{
			GameHarness.ResetGame();
			Assert.Empty(PlayerManager.Winners);
			AddPlayer("A", 3, PlayerState.outGame);
			AddPlayer("B", 5, PlayerState.inGame);
			AddPlayer("C", 5, PlayerState.answering);
			AddPlayer("D", -1, PlayerState.answering);
			// Two players are in the answering state, but only B counts as playing. The winners
			// are B and C, tied at 5, while A is out of the game and D has -1.
			Assert.Equal(2, PlayerManager.Answering);
			Assert.Equal(1, PlayerManager.CountPlaying);
			Assert.Equal(new[] { "B", "C" }, PlayerManager.Winners.Cast<Player>().Select(p => p.Name));

			GameHarness.ResetGame();
			AddPlayer("A", 0, PlayerState.inGame);
			AddPlayer("B", -2, PlayerState.inGame);
			// With nobody answering the count is -1, not 0, and the highest score wins even at 0.
			Assert.Equal(-1, PlayerManager.Answering);
			Assert.Equal(new[] { "A" }, PlayerManager.Winners.Cast<Player>().Select(p => p.Name));
		}

		private static object NewState
		{
			// The pending state that screens ask for, read here so the tests can see a screen's
			// request without running CheckStates.
			get { return typeof(GameStateManager).GetField("newState", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null); }
		}

		/// <summary>A game folder with the screen open and two players.</summary>
		private static void TwoPlayers(PlayerState second)
		{
			new GameHarness();
			LanguageManager.Language = "en";
			GameStateManager.Init();
			// As GS_SelectPlayers sets it before a game.
			Label.DefaultFont = "fonts/Fertigo_17b.otf";
			// Each player gets a buzzer key that the screens below respond to.
			AddPlayer("A", 0, PlayerState.inGame).BuzzerKey = (Key)'a';
			AddPlayer("B", 0, second).BuzzerKey = (Key)'b';
		}

		[Fact]
		public void KeyChoiceRefusesReturnAndKeysAlreadyTaken()
		{
			TwoPlayers(PlayerState.inGame);
			GS_SelectPlayersKeys screen = new GS_SelectPlayersKeys();
			screen.Init();
			// Return is refused before any key is chosen, the second 'x' is refused because player
			// 0 has taken it, and Validate stays disabled until 'y' gives player 1 a key.
			screen.KeyPressed(null, new KeyboardEventArgs(Key.Return, '\r'));
			screen.KeyPressed(null, new KeyboardEventArgs((Key)'x', 'x'));
			screen.KeyPressed(null, new KeyboardEventArgs((Key)'x', 'x'));
			screen.KeyPressed(null, new KeyboardEventArgs(Key.Return, '\r'));
			Assert.False(GameHarness.Field<Button>(screen, "_btnValidate").Enabled);
			screen.KeyPressed(null, new KeyboardEventArgs((Key)'y', 'y'));
			Assert.Equal((Key)'x', PlayerManager.GetKey(0));
			Assert.Equal((Key)'y', PlayerManager.GetKey(1));
			Assert.True(GameHarness.Field<Button>(screen, "_btnValidate").Enabled);
			screen.CleanUp();
		}

		[Fact]
		public void PlayerCheckLetsPlayersOutOfTheGameThrough()
		{
			TwoPlayers(PlayerState.outGame);
			GS_CheckPlayers screen = new GS_CheckPlayers();
			screen.Init();
			// With B out of the game, nothing happens until A's buzzer is pressed; the screen then
			// asks for the countdown without waiting for B.
			screen.Update();
			Assert.Null(NewState);
			GameHarness.PushKey(Tao.Sdl.Sdl.SDL_KEYDOWN, 'a', 'a');
			screen.HandleEvents();
			screen.Update();
			Assert.IsType<GS_CountDown>(NewState);
			GameHarness.PushKey(Tao.Sdl.Sdl.SDL_KEYUP, 'a', '\0');
			screen.CleanUp();
		}

		[Fact]
		public void CountDownSaysThreeTwoOneGoThenLeaves()
		{
			TwoPlayers(PlayerState.inGame);
			GS_Menu below = new GS_MenuMain();
			GameStateManager.ChangeState(below);
			GameStateManager.CheckStates();
			// The countdown goes on top of the menu so that its return to the screen below can be
			// checked.
			GameStateManager.PushState(new GS_CountDown());
			GameStateManager.CheckStates();
			GS_CountDown countDown = (GS_CountDown)GameHarness.Top;
			var seen = new System.Collections.Generic.List<string>();
			DateTime limit = DateTime.Now.AddSeconds(10);
			// Ticks the clock for up to 10 s and records each new text of the label until the
			// countdown leaves the top.
			while (GameHarness.Top == countDown && DateTime.Now < limit)
			{
				ClockManager.Tick();
				if (GameHarness.Top != countDown)
					break;
				string text = GameHarness.Field<Label>(countDown, "_lblCountdown").Text;
				if (seen.Count == 0 || seen[seen.Count - 1] != text)
					seen.Add(text);
				Thread.Sleep(20);
			}
			// The countdown removes itself, leaving the menu that was beneath it.
			Assert.Same(below, GameHarness.Top);
			Assert.Equal(new[] { "3", "2", "1", "Go!" }, seen);
		}

		[Fact]
		public void ResultScreenLeftBehindDoesNotAnswerTheNextTrackEnd()
		{
			TwoPlayers(PlayerState.inGame);
			Environment.SetEnvironmentVariable("SDL_AUDIODRIVER", "dummy");
			AudioEngine.Initialize();
			string file = Path.Combine(Folders.NewTemporary(), "short.wav");
			GameHarness.WriteWav(file, 300);
			LoadTracks(file);

			// EndMusic subscribers from earlier tests were cleared by ResetGame, so only screens
			// created here can react.
			GameStateManager.ChangeState(new GS_MenuMain());
			GameStateManager.CheckStates();
			// A good answer's result resumes the paused track and waits for its end...
			AudioEngine.PlayMusic(file, true);
			GameStateManager.PushState(new GS_TrackResult(TrackResultType.GoodAnswer, 1));
			GameStateManager.CheckStates();
			Assert.True(AudioEngine.MusicPlaying);
			// ...until the players go on to the next screen.
			GameStateManager.ChangeState(new GS_MenuMain());
			GameStateManager.CheckStates();

			// The same track is played again unpaused; the loop waits up to 2 s (100 times 20 ms)
			// for the 300 ms tone to end.
			AudioEngine.PlayMusic(file, false);
			for (int i = 0; i < 100 && AudioEngine.MusicPlaying; i++)
				Thread.Sleep(20);
			// Update raises EndMusic; the result screen was replaced earlier, so no new state may
			// have been requested.
			AudioEngine.Update();
			Assert.Null(NewState);
		}
	}
}
