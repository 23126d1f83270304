/*
 * Drives the configuration tabs through GameHarness as a player would, then restarts the game in
 * the same folder to see what conf.txt brought back. Validate returns to the main menu and saves,
 * while Cancel leaves the GameManager values unchanged. Other tests call
 * GameManager.LoadConfiguration on a hand-written conf.txt, or build the tracklist tab outside the
 * game loop to see how its clue boxes set the clue choice.
 */
using System.IO;

using BlindShark;
using BlindShark.GameStates;
using Xunit;

namespace Tests
{
	public class ConfigurationTests
	{
		/// <summary>
		/// SDL key symbols passed to GameHarness.Key.
		/// </summary>
		private const int Space = 32, Return = 13, Down = 274;

		/// <summary>
		/// Title screen, Space to the main menu, then Down and Return on its second entry, which
		/// opens the tracklist tab.
		/// </summary>
		private static GameHarness OpenConfiguration(GameHarness game)
		{
			game.WaitForTop<GS_TitleScreen>().Key(Space).WaitForTop<GS_MenuMain>()
				.Key(Down).Key(Return).WaitForTop<GS_ConfigurationTracklist>();
			return game;
		}

		[Fact]
		public void SettingsOfTheThreeTabsAreSavedAndReadBackAndCancelDropsEdits()
		{
			GameHarness game = GameHarness.InEnglish();
			// Each oldLength is the number of Backspaces that clear the box's current text. The
			// "1x5" typed into the clue delay reads back as "15" below, so the letter is not kept.
			OpenConfiguration(game)
				.ClickOn("_chkRandomizeAlways")
				.ClickOn("_chkClueYes")
				.SetText("_txtClueDelay", 1, "1x5")
				.ClickOn("_chkStartMiddle")
				.SetText("_txtStartLimitMin", 1, "10")
				.SetText("_txtStartLimitMax", 2, "60")
				.ClickOn("_btnConfigGame").WaitForTop<GS_ConfigurationGame>()
				.SetText("_txtAnswerDelay", 1, "7")
				.SetText("_txtGoodAnswer", 1, "3")
				.SetText("_txtBadAnswer", 1, "2")
				.SetText("_txtListeningDelay", 2, "0")
				.ClickOn("_btnConfigChallenge").WaitForTop<GS_ConfigurationChallenge>()
				.SetText("_txtOwnGoodAnswer", 1, "4")
				.SetText("_txtOwnBadAnswer", 1, "1")
				.SetText("_txtOtherGoodAnswer", 1, "2")
				.SetText("_txtOtherBadAnswer", 1, "3")
				.ClickOn("_btnConfigTracklist").WaitForTop<GS_ConfigurationTracklist>()
				.Do(() => Assert.Equal("15", GameHarness.Field<BlindShark.Widgets.TextBox>(GameHarness.Top, "_txtClueDelay").Text))
				.ClickOn("_btnValidate")
				.WaitForTop<GS_MenuMain>();
			game.RunMain();

			// The next start reads them back.
			game = game.Restart();
			game.WaitForTop<GS_TitleScreen>().Do(() =>
			{
				Assert.Equal(GameManager.RandomChoice.Always, GameManager.RandomizedList);
				Assert.Equal(GameManager.ClueDisplay.AfterTime, GameManager.ClueDisplayChoice);
				Assert.Equal(15, GameManager.ClueDisplayValue);
				Assert.True(GameManager.RandomStart);
				Assert.Equal(10, GameManager.RndStartLimitMin);
				Assert.Equal(60, GameManager.RndStartLimitMax);
				Assert.Equal(7, GameManager.AnsweringTimeLimit);
				Assert.Equal(3, GameManager.GainOnGoodAnswer);
				Assert.Equal(2, GameManager.LossOnBadAnswer);
				Assert.False(GameManager.LimitedListening);
				Assert.Equal(4, GameManager.GainOwnTrack);
				Assert.Equal(1, GameManager.LossOwnTrack);
				Assert.Equal(2, GameManager.GainOtherTrack);
				Assert.Equal(3, GameManager.LossOtherTrack);
			});
			// A second visit changes the random choice and the good-answer gain, then leaves by
			// Cancel instead of Validate.
			OpenConfiguration(game)
				.ClickOn("_chkRandomizeNever")
				.ClickOn("_btnConfigGame").WaitForTop<GS_ConfigurationGame>()
				.SetText("_txtGoodAnswer", 1, "9")
				.ClickOn("_btnCancel")
				.WaitForTop<GS_MenuMain>()
				.Do(() =>
				{
					// Both still hold the values validated during the first run.
					Assert.Equal(GameManager.RandomChoice.Always, GameManager.RandomizedList);
					Assert.Equal(3, GameManager.GainOnGoodAnswer);
				});
			game.RunMain();
		}
	
		[Fact]
		public void LoadingSkipsUnknownKeysStopsAtABadNumberAndTakesAMinAboveTheDefaultMax()
		{
			// Used only for its fresh folder and reset managers; conf.txt is then written there
			// because that folder is the current directory.
			new GameHarness();
			// An unknown key, a min of 80 above the default max, and a non-number for badAnswer
			// placed before answerTime.
			File.WriteAllText("conf.txt", "colour=blue\ngoodAnswer=5\nrandomStartLimitMin=80\nrandomStartLimitMax=90\nbadAnswer=x\nanswerTime=9\n");
			GameManager.LoadConfiguration();
			Assert.Equal(5, GameManager.GainOnGoodAnswer);
			// min 80 is taken although the default max is 75; then max 90.
			Assert.Equal(80, GameManager.RndStartLimitMin);
			Assert.Equal(90, GameManager.RndStartLimitMax);
			// Loading stopped at the bad number: what follows keeps its default.
			Assert.Equal(0, GameManager.LossOnBadAnswer);
			Assert.Equal(0, GameManager.AnsweringTimeLimit);
		}

		[Fact]
		public void EmptiedBoxesKeepTheirValues()
		{
			// Each box emptied below was given a value by this conf.txt, so the saved file must
			// still carry that value.
			GameHarness game = GameHarness.InEnglish("clueValue=4\nrandomStartLimitMin=5\nrandomStartLimitMax=60\nanswerTime=7\ngainOwnTrack=3\n");
			OpenConfiguration(game)
				.SetText("_txtClueDelay", 1, "")
				.SetText("_txtStartLimitMin", 1, "")
				.SetText("_txtStartLimitMax", 2, "")
				.ClickOn("_btnConfigGame").WaitForTop<GS_ConfigurationGame>()
				.SetText("_txtAnswerDelay", 1, "")
				.ClickOn("_btnConfigChallenge").WaitForTop<GS_ConfigurationChallenge>()
				.SetText("_txtOwnGoodAnswer", 1, "")
				.ClickOn("_btnValidate")
				.WaitForTop<GS_MenuMain>();
			game.RunMain();

			game.Restart().WaitForTop<GS_TitleScreen>().Do(() =>
			{
				// Order: clue delay, start min, start max, answer time, own-track gain, matching
				// the boxes emptied above.
				Assert.Equal(new[] { 4, 5, 60, 7, 3 }, new[] { GameManager.ClueDisplayValue, (int)GameManager.RndStartLimitMin,
					(int)GameManager.RndStartLimitMax, GameManager.AnsweringTimeLimit, GameManager.GainOwnTrack });
			}).RunMain();
		}

		[Fact]
		public void ClueChoiceFollowsTheTracklistTabBoxes()
		{
			new GameHarness();
			// The tab runs without the game loop, so the state manager is set up by hand.
			GameStateManager.Init();
			// (clues yes?, delay) -> choice
			var cases = new[] {
				new { yes = false, delay = "5", choice = GameManager.ClueDisplay.Never },
				new { yes = true, delay = "0", choice = GameManager.ClueDisplay.Always },
				new { yes = true, delay = "12", choice = GameManager.ClueDisplay.AfterTime } };
			foreach (var c in cases)
			{
				// A new tab for each case, cleaned up before the next case, so no widget carries
				// state over.
				GS_ConfigurationTracklist tab = new GS_ConfigurationTracklist(null);
				tab.Init();
				GameHarness.Field<BlindShark.Widgets.CheckBox>(tab, "_chkClueYes").Checked = c.yes;
				GameHarness.Field<BlindShark.Widgets.TextBox>(tab, "_txtClueDelay").Text = c.delay;
				// After ChangeToGame the choice follows the boxes: unticked gives Never whatever
				// the delay, ticked with 0 gives Always, and ticked with a delay gives AfterTime.
				tab.ChangeToGame();
				Assert.Equal(c.choice, GameManager.ClueDisplayChoice);
				tab.CleanUp();
			}
		}
	}
}
