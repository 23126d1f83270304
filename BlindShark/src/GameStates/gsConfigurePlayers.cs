/*
 * Lists the saved player profiles and lets the user edit one, create a new one or return to the
 * menu. Init fills the list from every XML file in the profiles folder, and Draw repaints the
 * whole screen each frame. HandleEvents hands the selected entry's file name to gsPlayerInfo; an
 * empty name means a new profile.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using SdlDotNet;
using Obvaro.Widgets;
using BlindShark.GameElements;
using System.IO;
using Font = SdlDotNet.Font;

namespace BlindShark.GameStates
{
	/// <summary>
	/// Pairs a loaded profile with its file name. ToString passes through to the profile, so the
	/// list shows the profile's own text.
	/// </summary>
	internal struct ProfileFile
	{
		public Profile profile;
		/// <summary>
		/// Only the bare name, such as Player1.xml, is kept; gsPlayerInfo puts the profiles folder
		/// in front.
		/// </summary>
		public string file;

		public override string ToString()
		{
			return profile.ToString();
		}
	}

	public class gsConfigurePlayers : GameState
	{
		private Surface sCadre, sNewButton, sModifyButton, sCloseButton;
		private string sFont, sTitle;
		private Font fTitle;
		private ListView lstPlayers;
		private Rectangle cadreRegion, titleRegion, newButtonRegion, modifyButtonRegion, closeButtonRegion;

		public gsConfigurePlayers() : base()
		{
			//Objets pour l'affichage principal
			sCadre = SurfaceManager.GetSurface("gfx/background_infoWindow.png");
			cadreRegion = new Rectangle(new Point(150, 50), sCadre.Size);
			sFont = "fonts/Fertigo_17b.otf";
			sTitle = "Configuration des Profils";
			fTitle = new Font(sFont, 36);
			fTitle.Underline = true;
			titleRegion.Size = fTitle.SizeText(sTitle);
			// Unlike the configuration screen, these regions are already in screen coordinates,
			// since everything is drawn straight onto the main screen.
			titleRegion.X = cadreRegion.X + (cadreRegion.Width - titleRegion.Width) / 2;
			titleRegion.Y = cadreRegion.Y + 15;
			lstPlayers = new ListView(new Point(0,0), new Point(cadreRegion.X + 20, titleRegion.Bottom + 20), new Size(230,450));
			sNewButton = SurfaceManager.GetSurface("gfx/button_Nouveau.png");
			newButtonRegion.Size = sNewButton.Size;
			newButtonRegion.Y = titleRegion.Bottom + 20;
			// The offset of 274 places the buttons right of the list, which starts 20 in and is
			// 230 wide, leaving a 24 pixel gap.
			newButtonRegion.X = cadreRegion.X + (274);
			sModifyButton = SurfaceManager.GetSurface("gfx/button_Modifier.png");
			modifyButtonRegion.Size = sModifyButton.Size;
			modifyButtonRegion.Y = newButtonRegion.Bottom + 20;
			modifyButtonRegion.X = cadreRegion.X + (274);
			sCloseButton = SurfaceManager.GetSurface("gfx/button_NOK.png");
			closeButtonRegion.Size = sCloseButton.Size;
			closeButtonRegion.Y = cadreRegion.Bottom - 20 - closeButtonRegion.Height;
			closeButtonRegion.X = cadreRegion.Right - 20 - closeButtonRegion.Width;
		}

		#region Méthodes de GameState

		public void Draw()
		{
			ScreenManager.MainScreen.Blit(SurfaceManager.GetSurface("gfx/background.png"));
			ScreenManager.MainScreen.Blit(sCadre, cadreRegion.Location);
			ScreenManager.MainScreen.Blit(fTitle.Render(sTitle, Color.OrangeRed), titleRegion.Location);
			lstPlayers.Draw(ScreenManager.MainScreen);
			ScreenManager.MainScreen.Blit(sNewButton, newButtonRegion.Location);
			ScreenManager.MainScreen.Blit(sModifyButton, modifyButtonRegion.Location);
			ScreenManager.MainScreen.Blit(sCloseButton, closeButtonRegion.Location);
		}

		public void CleanUp()
		{
			Events.Remove();
			lstPlayers.CleanUp();
		}

		public void HandleEvents()
		{
			if (Events.Poll())
			{
				// The list takes each event before the buttons. The else-if chain lets at most one
				// button act per event, and Modify needs a selected entry.
				lstPlayers.HandleEvents();
				//nouveau
				if (Mouse.IsButtonPressed(MouseButton.PrimaryButton) && newButtonRegion.Contains(Mouse.MousePosition))
					GameStateManager.ChangeState(new gsPlayerInfo(""));
				//modification
				else if (lstPlayers.SelectedItem != null && Mouse.IsButtonPressed(MouseButton.PrimaryButton) && modifyButtonRegion.Contains(Mouse.MousePosition))
					GameStateManager.ChangeState(new gsPlayerInfo(((ProfileFile)lstPlayers.SelectedItem).file));
				//retour
				else if (Mouse.IsButtonPressed(MouseButton.PrimaryButton) && closeButtonRegion.Contains(Mouse.MousePosition))
					GameStateManager.ChangeState(new gsMenu());
			}
		}

		public void Update()
		{
			lstPlayers.Update();
		}

		public void Init()
		{
			//init des joueurs configurés
			DirectoryInfo di = new DirectoryInfo("profiles");
			// Without a profiles folder the list simply stays empty.
			if (!di.Exists)
				return;
			// pf is a struct, so each Add stores its own copy. Creating a new Profile for each
			// file keeps those copies from sharing one profile object.
			ProfileFile pf = new ProfileFile();
			foreach (FileInfo f in di.GetFiles("*.xml"))
			{
				pf.profile = new Profile();
				pf.profile.ReadFromXml(f.FullName);
				pf.file = f.Name;
				lstPlayers.Add(pf);
			}
		}

		#endregion
	}
}
