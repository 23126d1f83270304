/*
 * Creates or edits one player profile: a name plus an avatar picked from the image files in the
 * avatars folder. Given an existing file name, the constructor loads that profile; otherwise it
 * starts a new one. It then lists the avatars and paints the current one into sAvatar.
 * HandleEvents steps through the avatars with the arrow buttons. On OK it stores the name and
 * picture, derives a file name for a new profile, saves it under profiles and returns to the
 * player list. Everything is drawn on the main screen, in screen coordinates, each frame.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Text;
using SdlDotNet;
using Obvaro.Widgets;
using BlindShark.GameElements;
using System.Collections.Specialized;
using System.IO;
using Font = SdlDotNet.Font;

namespace BlindShark.GameStates
{
	public class gsPlayerInfo : GameState
	{
		private Surface sCadre, sAvatar, sLeftButton, sRightButton, sOkButton, sCancelButton;
		private string sFont;
		private Font fTitle;
		private string sTitle;
		private TextBox txtName;
		private Rectangle cadreRegion, titleRegion, avatarRegion, leftButtonRegion, rightButtonRegion, okButtonRegion, cancelButtonRegion, txtNameRegion;
		private Profile currentPlayer;
		private StringCollection avatarsList;
		/// <summary>
		/// Empty while the profile has no file yet; otherwise the bare file name inside profiles.
		/// </summary>
		private string profileFile;
		private bool createNewPlayer = true;
		/// <summary>
		/// -1 until InitAvatars sets it to an index into avatarsList.
		/// </summary>
		private int currentAvatar = -1;

		public gsPlayerInfo(string playerFile) : base()
		{
			//Initialisation
			if (playerFile != "" && File.Exists("profiles\\" + playerFile))
			{
				currentPlayer = new Profile("profiles\\" + playerFile);
				createNewPlayer = false;
				profileFile = playerFile;
			}
			else
			{
				// Reached for an empty name or a missing file. profileFile stays empty, so OK
				// derives a file name from the typed name.
				currentPlayer = new Profile();
				currentPlayer.Name = "Nouveau Joueur";
				createNewPlayer = true;
				profileFile = "";
			}

			//cadre background  ------------------------------
			sCadre = new Surface(SurfaceManager.GetSurface("gfx/background_infoWindow.png").Size);
			sCadre.Blit(SurfaceManager.GetSurface("gfx/background_infoWindow.png"));
			cadreRegion = new Rectangle(new Point(150, 50), sCadre.Size);

			//titreWindow   ------------------------------
			sFont = "fonts/Fertigo_17b.otf";
			fTitle = new Font(sFont, 36);
			fTitle.Underline = true;
			sTitle = (createNewPlayer ? "Création d'un profil" : "Modification d'un profil");
			titleRegion.Size = fTitle.SizeText(sTitle);
			titleRegion.Location = new Point(cadreRegion.X + (cadreRegion.Width - titleRegion.Width) / 2, cadreRegion.Y + 20);

			//leftButton   ------------------------------
			sLeftButton = SurfaceManager.GetSurface("gfx/button_leftArrow.png");
			leftButtonRegion.Size = sLeftButton.Size;
			leftButtonRegion.X = 69 + cadreRegion.X;
			leftButtonRegion.Y = 120 + cadreRegion.Y;
			sRightButton = SurfaceManager.GetSurface("gfx/button_rightArrow.png");
			rightButtonRegion.Size = sRightButton.Size;
			// The right arrow's left edge sits 69 pixels in from the frame's right side, as the
			// left arrow's does from the frame's left side.
			rightButtonRegion.X = cadreRegion.Right - 69;
			rightButtonRegion.Y = 120 + cadreRegion.Y;

			//avatar   ------------------------------
			avatarRegion = new Rectangle(new Point(cadreRegion.X + 127, titleRegion.Bottom + 20), new Size(250, 250));
			sAvatar = new Surface(avatarRegion.Size);
			// Must run before the blit below, which reads avatarsList at the index this sets.
			InitAvatars();
			sAvatar.Fill(Color.Black);
			// The picture is stretched to fill the whole 250 by 250 box over a black fill.
			sAvatar.Blit(SurfaceManager.GetSurface(avatarsList[currentAvatar]).Stretch(sAvatar.Size));

			//TextBox à utiliser
			txtNameRegion = new Rectangle(avatarRegion.X, avatarRegion.Bottom + 20, avatarRegion.Width, 30);
			// Takes an offset of (0, 0) and a screen position, because Draw paints this box
			// straight onto the main screen.
			txtName = new TextBox(new Point(0, 0), txtNameRegion.Location, txtNameRegion.Size);
			txtName.FontFile = sFont;
			txtName.Text = currentPlayer.Name;

			//Buttons ------------------------------
			sOkButton = SurfaceManager.GetSurface("gfx/button_OK.png");
			okButtonRegion.Size = sOkButton.Size;
			okButtonRegion.X = cadreRegion.Right - 25 - okButtonRegion.Width;
			okButtonRegion.Y = cadreRegion.Bottom - 25 - okButtonRegion.Height;

			sCancelButton = SurfaceManager.GetSurface("gfx/button_NOK.png");
			cancelButtonRegion.Size = sCancelButton.Size;
			cancelButtonRegion.X = cadreRegion.Left + 25;
			cancelButtonRegion.Y = cadreRegion.Bottom - 25 - cancelButtonRegion.Height;

			// Discards events still queued from before this state, so input is read only from here
			// on.
			Events.Remove();
		}

		#region Méthodes de GameState

		public void Draw()
		{
			ScreenManager.MainScreen.Blit(SurfaceManager.GetSurface("gfx/background.png"));
			ScreenManager.MainScreen.Blit(sCadre, cadreRegion.Location);
			ScreenManager.MainScreen.Blit(fTitle.Render(sTitle, Color.OrangeRed), titleRegion.Location);
			ScreenManager.MainScreen.Blit(sLeftButton, leftButtonRegion.Location);
			ScreenManager.MainScreen.Blit(sRightButton, rightButtonRegion.Location);
			ScreenManager.MainScreen.Blit(sAvatar, avatarRegion.Location);
			txtName.Draw(ScreenManager.MainScreen);
			ScreenManager.MainScreen.Blit(sOkButton, okButtonRegion.Location);
			ScreenManager.MainScreen.Blit(sCancelButton, cancelButtonRegion.Location);
		}

		public void CleanUp()
		{
			txtName.CleanUp();
			Events.Remove();
		}

		public void HandleEvents()
		{
			if (Events.Poll())
			{
				// The name box gets each event first; after that, at most one button acts.
				txtName.HandleEvents();
				//left
				if (currentAvatar > 0 && Mouse.IsButtonPressed(MouseButton.PrimaryButton) && leftButtonRegion.Contains(Mouse.MousePosition))
				{
					// The arrows stop at the first and last avatar rather than wrapping around.
					currentAvatar--;
					sAvatar.Fill(Color.Black);
					sAvatar.Blit(SurfaceManager.GetSurface(avatarsList[currentAvatar]).Stretch(sAvatar.Size));
				}
				else if (currentAvatar < (avatarsList.Count - 1) && Mouse.IsButtonPressed(MouseButton.PrimaryButton) && rightButtonRegion.Contains(Mouse.MousePosition))
				{
					currentAvatar++;
					sAvatar.Fill(Color.Black);
					sAvatar.Blit(SurfaceManager.GetSurface(avatarsList[currentAvatar]).Stretch(sAvatar.Size));
				}
				else if (Mouse.IsButtonPressed(MouseButton.PrimaryButton) && cancelButtonRegion.Contains(Mouse.MousePosition))
					GameStateManager.ChangeState(new gsConfigurePlayers());
				else if (Mouse.IsButtonPressed(MouseButton.PrimaryButton) && okButtonRegion.Contains(Mouse.MousePosition))
				{
					//saving
					if (txtName.Text == "")
						return;
					// An empty name has already returned above, so Name is never saved empty.
					currentPlayer.Name = txtName.Text;
					currentPlayer.PictureFile = avatarsList[currentAvatar].Substring(8 /* 8 = "avatars\".Length */);
					//filename check
					if (profileFile == "")
					{
						// Only a profile without a file derives one from the name; an existing
						// profile keeps its file even when renamed.
						profileFile = txtName.Text;
						StringBuilder sb = new StringBuilder();
						// Keeps only letters and digits, so "Jean-Luc 2" becomes "JeanLuc2.xml";
						// a name that reduces to nothing or to an existing file is refused.
						for (int i = 0; i < profileFile.Length; i++)
							if (Char.IsLetterOrDigit(profileFile[i]))
								sb.Append(profileFile[i]);
						profileFile = sb.ToString() + ".xml";
						if (sb.Length == 0 || File.Exists(Path.Combine("profiles", profileFile)))
						{
							// Clearing profileFile again lets the next OK click derive a name from
							// scratch.
							profileFile = "";
							return;
						}
					}
					//save
					currentPlayer.SaveToXml("profiles\\" + profileFile);
					//retourner à l'écran parent
					GameStateManager.ChangeState(new gsConfigurePlayers());
				}
			}
		}

		/// <summary>
		/// The constructor does all the setup and HandleEvents makes every change, so Update and
		/// Init have nothing to do.
		/// </summary>
		public void Update()
		{
		}

		public void Init()
		{
		}

		private void InitAvatars()
		{
			avatarsList = new StringCollection();
			// Paths come back as "avatars\" plus the file name, grouped by extension in the order
			// listed. That order is the order the arrows step through.
			avatarsList.AddRange(Directory.GetFiles("avatars", "*.jpg"));
			avatarsList.AddRange(Directory.GetFiles("avatars", "*.jpeg"));
			avatarsList.AddRange(Directory.GetFiles("avatars", "*.png"));
			avatarsList.AddRange(Directory.GetFiles("avatars", "*.bmp"));
			avatarsList.AddRange(Directory.GetFiles("avatars", "*.gif"));
			if (createNewPlayer)
				currentAvatar = 0;
			else
				currentAvatar = avatarsList.IndexOf("avatars\\" + currentPlayer.PictureFile);
			// A stored picture that is missing from the folder, which IndexOf reports as -1, falls
			// back to the first avatar.
			if (currentAvatar < 0)
				currentAvatar = 0;
		}

		#endregion
	}
}
