using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;

using BlindShark;
using BlindShark.GameElements;
using BlindShark.GameStates;
using BlindShark.Widgets;
using Xunit;

namespace Tests
{
	public class PlayTests
	{
		private const int Space = 32, Return = 13, Down = 274, Left = 276, KeyA = 'a', KeyL = 'l';

		/// <summary>A profile in profiles/.</summary>
		public static void WriteProfile(string name, string avatar)
		{
			Profile p = new Profile();
			p.Name = name;
			p.PictureFile = avatar;
			p.Description = "";
			p.SaveToXml(Path.Combine("profiles", name + ".xml"));
		}

		/// <summary>A tracklist in tracklists/: each track is (file, answer); a file not starting with "missing" is written as a WAV of the given length.</summary>
		public static void WriteTracklist(string name, int milliseconds, params string[] tracks)
		{
			string xml = "<tracklist title=\"" + name + "\" author=\"me\" randomize=\"off\"><description>About " + name + "</description><tracks>";
			for (int i = 0; i < tracks.Length; i += 2)
			{
				if (!tracks[i].StartsWith("missing"))
					GameHarness.WriteWav(tracks[i], milliseconds);
				xml += "<track description=\"" + tracks[i + 1] + "\" filename=\"" + tracks[i] + "\" clue=\"\"><answer text=\"" + tracks[i + 1] + "\" /></track>";
			}
			File.WriteAllText(Path.Combine("tracklists", name + ".xml"), xml + "</tracks></tracklist>");
		}

		private static Point ListItem(object screen, string listField, int index)
		{
			ListBox list = GameHarness.Field<ListBox>(screen, listField);
			return new Point(list.Location.X + 10, list.Location.Y + 20 + 47 * index + 10);
		}

		/// <summary>A game folder with English chosen, the settings given, and the profiles of Bob and Alice.</summary>
		private static GameHarness AliceAndBob(string settings)
		{
			GameHarness game = GameHarness.InEnglish(settings);
			WriteProfile("Bob", "avatar2.png");
			WriteProfile("Alice", "avatar1.png");
			return game;
		}

		/// <summary>From the title screen (or the main menu) to a standard game of Alice and Bob on the first tracklist.</summary>
		private static GameHarness StandardGame(GameHarness game, bool fromTitle = true)
		{
			return ToTwoPlayers(game, 0, fromTitle)
				.Click(() => ListItem(GameHarness.Top, "_lsbTracklists", 0))
				.ClickOn("_btnPlay");
		}

		/// <summary>From the title screen (or the main menu) to the player choice of a standard (0) or challenge (1) game, with Alice and Bob added.</summary>
		private static GameHarness ToTwoPlayers(GameHarness game, int mode, bool fromTitle = true)
		{
			if (fromTitle)
				game.WaitForTop<GS_TitleScreen>().Key(Space);
			game.WaitForTop<GS_MenuMain>().Key(Return).WaitForTop<GS_MenuPlay>();
			if (mode == 1)
				game.Key(Down);
			game.Key(Return).WaitForTop<GS_SelectPlayers>()
				.ClickOn("_btnAddPlayer")
				// Play is hidden with one player, and a click there does nothing.
				.ClickOn("_btnPlay")
				.Do(() => Assert.IsType<GS_SelectPlayers>(GameHarness.Top))
				.Key(Left)
				.ClickOn("_btnAddPlayer")
				.Do(() => Assert.Equal(2, GameHarness.Field<IList>(GameHarness.Top, "_lsPlayerCards").Count))
				.ClickOn("_btnPlay")
				.WaitForTop<GS_SelectTracklist>()
				.Do(() => Assert.Equal(new[] { "Alice", "Bob" }, Enumerable.Range(0, PlayerManager.Count).Select(PlayerManager.GetName)))
				// So is Play with no tracklist selected.
				.ClickOn("_btnPlay")
				.Do(() => Assert.IsType<GS_SelectTracklist>(GameHarness.Top));
			return game;
		}

		/// <summary>Player keys 'a' (Alice) and 'l' (Bob), then the check and the countdown, until the track plays.</summary>
		private static GameHarness KeysAndStart(GameHarness game)
		{
			return game.WaitForTop<GS_SelectPlayersKeys>().Key(KeyA).Key(KeyL).ClickOn("_btnValidate")
				.WaitForTop<GS_CheckPlayers>().Key(KeyA).Key(KeyL)
				.WaitForTop<GS_InGame>().WaitFor(() => Obvaro.Audio.AudioEngine.MusicPlaying);
		}

		/// <summary>Checks both players (those still in), then the countdown, until the track plays.</summary>
		private static GameHarness CheckAndStart(GameHarness game)
		{
			return game.WaitForTop<GS_CheckPlayers>().Key(KeyA).Key(KeyL)
				.WaitForTop<GS_InGame>().WaitFor(() => Obvaro.Audio.AudioEngine.MusicPlaying);
		}

		private static GameHarness Answer(GameHarness game, int buzzer, string text)
		{
			return game.Key(buzzer).WaitForTop<GS_Answering>().Type(text).Key(Return).WaitForTop<GS_TrackResult>();
		}

		/// <summary>A key once the result screen lets keys through (after 2 s).</summary>
		private static GameHarness Next(GameHarness game)
		{
			return game.WaitFor(() => GameHarness.Field<bool>(GameHarness.Top, "_bScreenActive")).Key(Space);
		}

		[Fact]
		public void StandardGameOfTwoPlayersEndsWithTheRightScoresAndWinner()
		{
			GameHarness game = AliceAndBob("goodAnswer=2\nbadAnswer=1\n");
			WriteTracklist("Sixties", 20000, "missing.wav", "Lost Song", "one.wav", "Yellow Submarine", "two.wav", "Hey Jude");

			StandardGame(game);
			KeysAndStart(game).Do(() => Assert.Equal("one.wav", GameManager.CurrentTrack.Filename));
			// Track one: Alice answers with a typo, within the accepted accuracy.
			Answer(game, KeyA, "yelow submarine")
				.Do(() => Assert.Equal(TrackResultType.GoodAnswer, GameHarness.Field<TrackResultType>(GameHarness.Top, "_trtScreenType")));
			Next(game);
			CheckAndStart(game).Do(() => Assert.Equal("two.wav", GameManager.CurrentTrack.Filename));
			// Track two: Alice is wrong and out until the next track; Bob gives up.
			Answer(game, KeyA, "let it be")
				.Do(() => Assert.Equal(PlayerState.outGame, PlayerManager.GetState(0)));
			Next(game);
			CheckAndStart(game)
				.ClickOn("_btnGiveUp")
				.WaitForTop<GS_TrackResult>()
				.Do(() => Assert.Equal(TrackResultType.Dismiss, GameHarness.Field<TrackResultType>(GameHarness.Top, "_trtScreenType")));
			Next(game)
				.WaitForTop<GS_EndGame>()
				.Do(() =>
				{
					Assert.Equal(1, PlayerManager.GetScore(0));
					Assert.Equal(0, PlayerManager.GetScore(1));
					Assert.Equal(new[] { "Alice" }, PlayerManager.Winners.Cast<Player>().Select(p => p.Name));
				})
				.Key(Space)
				.WaitForTop<GS_MenuMain>()
				.Do(() => Assert.Equal(0, PlayerManager.Count));
			game.RunMain();
		}

		[Fact]
		public void ChallengeGameGivesEachTrackItsOwnerAndScoresByOwnership()
		{
			GameHarness game = AliceAndBob("gainOwnTrack=1\ngainOtherTrack=3\nlossOwnTrack=2\nlossOtherTrack=5\n");
			WriteTracklist("Rock", 20000, "rock.wav", "Smoke on the Water");
			WriteTracklist("Jazz", 20000, "jazz.wav", "Take Five");
			Dictionary<string, string> picked = new Dictionary<string, string>();
			int alice = 0, bob = 0;

			ToTwoPlayers(game, 1);
			for (int player = 0; player < 2; player++)
			{
				int current = player;
				game.Do(() => Assert.Equal(PlayerManager.GetName(current), GameHarness.Field<Label>(GameHarness.Top, "_lblPlayer").Text))
					.Click(() => ListItem(GameHarness.Top, "_lsbTracklists", 0))
					.Do(() => picked[((Tracklist)GameHarness.Field<ListBox>(GameHarness.Top, "_lsbTracklists").SelectedItem).Title] = PlayerManager.GetName(current))
					.ClickOn("_btnPlay");
				if (player == 0)
					game.Do(() => Assert.Single(GameHarness.Field<List<IListObject>>(GameHarness.Field<ListBox>(GameHarness.Top, "_lsbTracklists"), "_lsItems")));
			}
			KeysAndStart(game);
			for (int track = 0; track < 2; track++)
			{
				bool first = track == 0;
				int owner = -1;
				game.Do(() =>
				{
					owner = GameManager.CurrentTrackOwner;
					string list = GameManager.CurrentTrack.Filename == "rock.wav" ? "Rock" : "Jazz";
					Assert.Equal(picked[list], PlayerManager.GetName(owner));
				});
				if (first)
				{
					// Bob is wrong on the first track, then Alice finds it.
					Answer(game, KeyL, "nothing like it").Do(() => bob -= owner == 1 ? 2 : 5);
					Next(game);
					CheckAndStart(game);
				}
				game.Key(KeyA).WaitForTop<GS_Answering>()
					.TypeNow(() => GameManager.CurrentTrack.Answers[0]).Key(Return)
					.WaitForTop<GS_TrackResult>()
					.Do(() =>
					{
						alice += owner == 0 ? 1 : 3;
						Assert.Equal("by " + PlayerManager.GetName(owner), GameHarness.Field<Label>(GameHarness.Top, "_lblTrackOwner").Text);
					});
				Next(game);
				if (first)
					CheckAndStart(game);
			}
			game.WaitForTop<GS_EndGame>().Do(() =>
			{
				Assert.Equal(alice, PlayerManager.GetScore(0));
				Assert.Equal(bob, PlayerManager.GetScore(1));
			});
			game.RunMain();
		}
	
		[Fact]
		public void QuitDuringAGameReturnsToTheMainMenuAndTheNextGameStartsWithTheKeyChoice()
		{
			GameHarness game = AliceAndBob("");
			WriteTracklist("Sixties", 2000, "one.wav", "Yellow Submarine");
			KeysAndStart(StandardGame(game))
				.ClickOn("_btnQuit")
				.WaitForTop<GS_MenuMain>()
				.Do(() => Assert.Equal(0, PlayerManager.Count))
				// The left game's track ends while the menu shows; the new game must not answer it.
				.WaitFor(() => !Obvaro.Audio.AudioEngine.MusicPlaying);
			KeysAndStart(StandardGame(game, false))
				.Do(() => Assert.Equal(new[] { (SdlDotNet.Input.Key)KeyA, (SdlDotNet.Input.Key)KeyL }, new[] { PlayerManager.GetKey(0), PlayerManager.GetKey(1) }));
			game.RunMain();
		}
	
		[Fact]
		public void ClueAfterItsDelayAndTimedAnswer()
		{
			GameHarness game = AliceAndBob("answerTime=1\nclueDisplay=2\nclueValue=1\n");
			WriteTracklist("Sixties", 20000, "one.wav", "Yellow Submarine");
			File.WriteAllText(Path.Combine("tracklists", "Sixties.xml"), File.ReadAllText(Path.Combine("tracklists", "Sixties.xml")).Replace("clue=\"\"", "clue=\"Beatles\""));
			KeysAndStart(StandardGame(game))
				.Do(() => Assert.False(GameHarness.Field<bool>(GameHarness.Top, "_bDisplayClue")))
				.WaitFor(() => GameHarness.Field<bool>(GameHarness.Top, "_bDisplayClue"))
				.Do(() => Assert.Equal("Beatles", GameHarness.Field<Label>(GameHarness.Top, "_lblClue").Text))
				// The answer is typed but not validated: the countdown validates it.
				.Key(KeyA).WaitForTop<GS_Answering>().Type("yellow submarine")
				.WaitForTop<GS_TrackResult>()
				.Do(() => Assert.Equal(1, PlayerManager.GetScore(0)));
			Next(game).WaitForTop<GS_EndGame>();
			game.RunMain();
		}

		[Fact]
		public void ListeningLimitGoesOnAfterAWrongAnswerAndWaitsForTheNextGamesKeys()
		{
			GameHarness game = AliceAndBob("listeningLimited=1\nlisteningTime=2\n");
			WriteTracklist("Sixties", 8000, "one.wav", "Yellow Submarine");
			Answer(KeysAndStart(StandardGame(game)), KeyA, "let it be");
			Next(game);
			CheckAndStart(game)
				.WaitForTop<GS_TrackResult>()
				.Do(() => Assert.Equal(TrackResultType.TimeLimit, GameHarness.Field<TrackResultType>(GameHarness.Top, "_trtScreenType")));
			// In the next game the limit starts with the track, not while the keys are chosen.
			DateTime until = DateTime.MaxValue;
			Next(game).WaitForTop<GS_EndGame>().Key(Space);
			StandardGame(game, false).WaitForTop<GS_SelectPlayersKeys>()
				.Do(() => until = DateTime.Now.AddSeconds(3))
				.WaitFor(() => DateTime.Now > until)
				.Do(() => Assert.IsType<GS_SelectPlayersKeys>(GameHarness.Top));
			game.RunMain();
		}
	}
}
