/*
 * Drives the game through GameHarness from the title screen into the players menu to create, edit
 * and list player profiles, then reads the XML files under profiles/ once game.RunMain() has
 * returned. The Do steps check the screen on top while the session runs, and the file checks sit
 * after RunMain. One test skips the game and reads hand-written profile files, showing that
 * attribute order and the description element are both required.
 */
using System.IO;
using System.Collections.Generic;

using BlindShark.GameElements;
using BlindShark.GameStates;
using BlindShark.Widgets;
using Xunit;

namespace Tests
{
	public class ProfileTests
	{
		private const int Space = 32, Return = 13, Down = 274, Left = 276;

		/// <summary>
		/// From the title screen, Space opens the main menu, where Down twice and Return pick its
		/// third entry, the players menu.
		/// </summary>
		private static GameHarness OpenPlayersMenu()
		{
			GameHarness game = GameHarness.InEnglish();
			game.WaitForTop<GS_TitleScreen>().Key(Space).WaitForTop<GS_MenuMain>()
				.Key(Down).Key(Down).Key(Return).WaitForTop<GS_MenuPlayers>();
			return game;
		}

		[Fact]
		public void NewPlayerIsWrittenWithItsNameAndAvatarAndAnEmptyOrTakenNameWritesNothing()
		{
			GameHarness game = OpenPlayersMenu();
			// Set inside a Do step and compared after RunMain, so the saved avatar can be checked
			// against what the gallery showed.
			string avatar = null;
			game.Key(Down).Key(Return).WaitForTop<GS_PlayerProfile>()
				.SetText("_txtName", "Player".Length, "")
				.ClickOn("_btnValidate")
				.Do(() =>
				{
					Assert.IsType<GS_PlayerProfile>(GameHarness.Top);
					Assert.Empty(Directory.GetFiles("profiles"));
				})
				.SetText("_txtName", 0, "Jo Ann!")
				.Key(Left)
				.Do(() =>
				{
					ImageGallery gallery = GameHarness.Field<ImageGallery>(GameHarness.Top, "_glAvatars");
					// The test expects one Left press to leave index 1 of the gallery selected.
					Assert.Equal(1, gallery.SelectedIndex);
					// Only the file name is kept, because the profile stores PictureFile without
					// the avatars folder (compare avatar3.png with avatars/avatar3.png in the next
					// test).
					avatar = Path.GetFileName(GameHarness.Field<List<string>>(GameHarness.Top, "_lsAvatars")[1]);
				})
				.ClickOn("_btnValidate")
				.WaitForTop<GS_MenuPlayers>()
				// A name whose file is taken, or one with no letter, is refused like an empty one.
				.Key(Down).Key(Return).WaitForTop<GS_PlayerProfile>()
				.SetText("_txtName", "Player".Length, "Jo-Ann")
				.ClickOn("_btnValidate")
				.SetText("_txtName", "Jo-Ann".Length, "!?")
				.ClickOn("_btnValidate")
				.Do(() =>
				{
					Assert.IsType<GS_PlayerProfile>(GameHarness.Top);
					// "Jo Ann!" was saved as JoAnn.xml, so the space and the '!' are dropped from
					// the file name while Name keeps them. "Jo-Ann" maps to the same file and is
					// refused.
					Assert.Equal(new[] { Path.Combine("profiles", "JoAnn.xml") }, Directory.GetFiles("profiles"));
				});
			game.RunMain();

			Profile saved = new Profile();
			Assert.True(saved.ReadFromXml(Path.Combine("profiles", "JoAnn.xml")));
			Assert.Equal("Jo Ann!", saved.Name);
			Assert.Equal(avatar, saved.PictureFile);
		}

		[Fact]
		public void ModifiedPlayerShowsItsAvatarAndIsSavedBackToItsFile()
		{
			GameHarness game = OpenPlayersMenu();
			// Written as bob.xml in lowercase, a name the screen would not derive from "Bob", to
			// show that an edit saves back to the file it was read from.
			Profile bob = new Profile();
			bob.Name = "Bob";
			bob.PictureFile = "avatar3.png";
			bob.Description = "likes jazz";
			bob.SaveToXml(Path.Combine("profiles", "bob.xml"));

			game.Key(Return).WaitForTop<GS_ProfileSelection>()
				.ClickOn("_btnValidate")
				.WaitForTop<GS_PlayerProfile>()
				.Do(() =>
				{
					// The gallery opens on the profile's own avatar: the selected index points to
					// avatars/avatar3.png in _lsAvatars.
					int selected = GameHarness.Field<ImageGallery>(GameHarness.Top, "_glAvatars").SelectedIndex;
					Assert.Equal(Path.Combine("avatars", "avatar3.png"), GameHarness.Field<List<string>>(GameHarness.Top, "_lsAvatars")[selected]);
				})
				.SetText("_txtName", 3, "Bobby")
				.ClickOn("_btnValidate")
				.WaitForTop<GS_ProfileSelection>();
			game.RunMain();

			// The rename to Bobby writes no Bobby.xml; bob.xml keeps the same avatar and
			// description.
			Assert.Equal(new[] { Path.Combine("profiles", "bob.xml") }, Directory.GetFiles("profiles"));
			Profile saved = new Profile(Path.Combine("profiles", "bob.xml"));
			Assert.Equal("Bobby", saved.Name);
			Assert.Equal("avatar3.png", saved.PictureFile);
			Assert.Equal("likes jazz", saved.Description);
		}
	
		[Fact]
		public void WithNoProfileTheProfileAndPlayerChoiceScreensOpenAndDoNothing()
		{
			GameHarness game = OpenPlayersMenu();
			// With an empty profiles folder, Validate leaves the selection screen on top, and Add
			// Player leaves _lsPlayerCards empty.
			game.Key(Return).WaitForTop<GS_ProfileSelection>()
				.ClickOn("_btnValidate")
				.Do(() => Assert.IsType<GS_ProfileSelection>(GameHarness.Top))
				.ClickOn("_btnBack").WaitForTop<GS_MenuPlayers>()
				.Key(Down).Key(Down).Key(Return).WaitForTop<GS_MenuMain>()
				.Key(Return).WaitForTop<GS_MenuPlay>()
				.Key(Return).WaitForTop<GS_SelectPlayers>()
				.ClickOn("_btnAddPlayer")
				.Do(() =>
				{
					Assert.IsType<GS_SelectPlayers>(GameHarness.Top);
					Assert.Empty(GameHarness.Field<System.Collections.IList>(GameHarness.Top, "_lsPlayerCards"));
				});
			game.RunMain();
		}

		[Fact]
		public void ProfileReadFailsOnAttributesOutOfOrderOrAMissingDescription()
		{
			string dir = Folders.NewTemporary();
			string swapped = Path.Combine(dir, "swapped.xml"), bare = Path.Combine(dir, "bare.xml"), good = Path.Combine(dir, "good.xml");
			// pictureFile comes before name, which the reader refuses even though the same data in
			// the other order is accepted.
			File.WriteAllText(swapped, "<playerProfile pictureFile=\"a.png\" name=\"Al\"><description>d</description></playerProfile>");
			// Self-closing, with no description element, which is also refused.
			File.WriteAllText(bare, "<playerProfile name=\"Al\" pictureFile=\"a.png\" />");
			File.WriteAllText(good, "<playerProfile name=\"Al\" pictureFile=\"a.png\"><description>d</description></playerProfile>");
			Assert.False(new Profile().ReadFromXml(swapped));
			Assert.False(new Profile().ReadFromXml(bare));
			Assert.True(new Profile().ReadFromXml(good));
		}
	}
}
