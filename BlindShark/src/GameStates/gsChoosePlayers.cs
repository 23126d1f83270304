/*
 * Lets the players for a game be picked from the saved profiles. Init loads every XML profile in
 * the profiles folder into the left list. The plus button copies the left selection into the right
 * list, the minus button removes the right selection, and OK turns each chosen profile into a
 * Player before moving on to tracklist selection. Each button region is kept twice: relative to
 * the frame surface for drawing, and offset by the frame's screen position (150, 50) for mouse hit
 * tests. Draw rebuilds the frame on every call.
 */
using System;
using System.Drawing;
using System.IO;
using Obvaro.Widgets;
using SdlDotNet;
using BlindShark.GameElements;

namespace BlindShark.GameStates
{
	public class gsChoosePlayers : GameState
	{
		Surface sCadre;
		Surface sBackground;
		Surface sOkButton;
		Surface sAddRemove;
		
		string sTitle;
		Font fTitle;
		string sFont;

		ListView availablePlayers;
		ListView playingPlayers;

		Rectangle okButtonRegion;
		Rectangle addRemoveRegion;
		Rectangle okButtonScreenRegion, addScreenRegion, removeScreenRegion;
		Rectangle cadreRegion, titleRegion;
		
		public gsChoosePlayers()
		{
			//Initialisation des régions
			sBackground = new Surface("gfx/background.png");
			sCadre = new Surface("gfx/background_infoWindow.png");
			cadreRegion = new Rectangle(new Point(150, 50), sCadre.Size);

			sOkButton = new Surface("gfx/button_OK.png");
			okButtonRegion = new Rectangle(new Point(0,0), sOkButton.Size);
			// Places the OK button at the bottom-right of the frame with a 15-pixel margin; the
			// screen copy below adds the frame offset so clicks can be tested against it.
			okButtonRegion.X = cadreRegion.Width - okButtonRegion.Width-15;
			okButtonRegion.Y = cadreRegion.Height - okButtonRegion.Height-15;
			okButtonScreenRegion = okButtonRegion;
			okButtonScreenRegion.X += cadreRegion.X;
			okButtonScreenRegion.Y += cadreRegion.Y;

			addRemoveRegion = new Rectangle(254, 300, 230, 38);
			// Both buttons are composed once onto one transparent strip, the plus 51 pixels and
			// the minus 141 pixels into it. The 38x38 screen regions below use the same offsets,
			// e.g. the plus is hit-tested at x = 150 + 254 + 51 = 455, y = 50 + 300 = 350.
			sAddRemove = new Surface(addRemoveRegion.Size);
			sAddRemove.Transparent = true;
			sAddRemove.Blit(new Surface("gfx/button_plus.png"), new Point(51, 0));
			sAddRemove.Blit(new Surface("gfx/button_moins.png"), new Point(141, 0));
			addScreenRegion = new Rectangle(cadreRegion.X + addRemoveRegion.X + 51, cadreRegion.Y + addRemoveRegion.Y, 38, 38);
			removeScreenRegion = new Rectangle(cadreRegion.X + addRemoveRegion.X + 141, cadreRegion.Y + addRemoveRegion.Y, 38, 38);
			
			
			//Utilisation des polices
			sFont = "fonts/Fertigo_17b.otf";
			
			//Titre
			sTitle = "Choix des joueurs";
			fTitle = new Font(sFont,36);
			fTitle.Underline = true;
			titleRegion = new Rectangle(new Point(0,15), fTitle.SizeText(sTitle));
			// Centres the title horizontally inside the frame.
			titleRegion.X = (cadreRegion.Width - titleRegion.Width)/2;

			//Initialisation des listviews	
			availablePlayers = new ListView(cadreRegion.Location, new Point(20, 60), new Size(230,450));
			// Both lists get the frame's screen location so their hit regions match where the
			// frame is blitted; with 47-pixel rows the 250-pixel right list shows four rows per
			// page.
			playingPlayers = new ListView(cadreRegion.Location, new Point(254, 60), new Size(230,250));
		}

		public void Draw()
		{
			ScreenManager.MainScreen.Blit(sBackground);
			
			//Titre
			sCadre = new Surface("gfx/background_infoWindow.png");
			// The frame image is reloaded just before this, so the title, lists and buttons are
			// painted onto a clean copy each call instead of over the previous one.
			sCadre.Blit(fTitle.Render(sTitle, Color.OrangeRed), titleRegion.Location);
			//Dessin de la liste
			availablePlayers.Draw(sCadre);
			playingPlayers.Draw(sCadre);
			
			sCadre.Blit(sAddRemove, addRemoveRegion.Location);
			
			//Bouton Ok
			if (playingPlayers.Count > 0)
				sCadre.Blit(sOkButton, new Point(424,424));
			
			ScreenManager.MainScreen.Blit(sCadre, new Point(150, 50));
		}
		
		public void CleanUp()
		{
			Events.Remove();

			sBackground.Dispose();

			availablePlayers.CleanUp();
			playingPlayers.CleanUp();
		}
		
		public void HandleEvents()
		{
			// Nothing is processed on a call where no event was waiting.
			if (Events.Poll() == false)	return;

			//ListViews
			availablePlayers.HandleEvents();
			// The lists update their selection before the buttons are tested, so a plus click uses
			// the item chosen in the same pass.
			playingPlayers.HandleEvents();

			
			if (Mouse.IsButtonPressed(MouseButton.PrimaryButton)) 
			{
				//Ok
				if (playingPlayers.Count > 0 && okButtonScreenRegion.Contains(Mouse.MousePosition))
				{
					//Ajout des joueurs dans le PlayerManager
					foreach (Profile p in playingPlayers.Items)
					{
						// Each chosen profile gets its own Player, added in the right list's
						// order.
						PlayerManager.AddPlayer(new Player(p));
					}
						//On passe à la tracklist
					GameStateManager.ChangeState(new gsChooseTracklist(GameManager.ChallengeMode));
				}
				// Adds only while fewer than four players are chosen, something is selected on the
				// left, and that profile is not already in the right list, so no profile can play
				// twice.
				if ((playingPlayers.Count < 4) && (availablePlayers.SelectedItem != null) && addScreenRegion.Contains(Mouse.MousePosition) && (playingPlayers.Items.Contains(availablePlayers.SelectedItem) == false))
				{
					playingPlayers.Add(availablePlayers.SelectedItem);
				}
				if ((playingPlayers.Count > 0) && removeScreenRegion.Contains(Mouse.MousePosition))
				{
					// Removes the right list's selected entry; with nothing selected the list
					// keeps its contents.
					playingPlayers.RemoveSelected();
				}
			}
		}
		
		public void Update()
		{
			availablePlayers.Update();
			playingPlayers.Update();
		}
			
		public void Init()
		{
			DirectoryInfo di = new DirectoryInfo("profiles");
			// Each XML file in the profiles folder becomes one entry in the left list, in the
			// order GetFiles returns them.
			foreach(FileInfo fi in di.GetFiles("*.xml"))
			{
				Profile p = new Profile();
				p.ReadFromXml(fi.FullName);
				availablePlayers.Add(p);
			}
		}
	}
}
