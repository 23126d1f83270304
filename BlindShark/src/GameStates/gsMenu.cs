/*
 * Shows the main menu, four text entries in a frame, and switches to the chosen screen. The menu
 * field holds the highlighted entry, numbered 1 to 4 from top to bottom. HandleEvents moves the
 * highlight with the arrow keys and acts on Return. Draw renders the selected entry green and
 * underlined and the others orange. Init paints the background and bakes the title into the
 * frame's own copy, so it must run before Draw.
 */
using System.Collections.Generic;
using System.Drawing;
using BlindShark.GameElements;
using SdlDotNet;
using Font = SdlDotNet.Font;

namespace BlindShark.GameStates
{
	public class gsMenu : GameState
	{
		private Surface sCadre;
		private string sFont;
		private Font fTitle, fMenuSelected, fMenuUnselected;
		private string sTitle, sMenuJouer, sMenuConfigurer, sMenuJoueurs, sMenuQuitter;
		private Rectangle cadreRegion, titleRegion, menuJouerRegion, menuConfigurerRegion, menuJoueursRegion, menuQuitterRegion;
		/// <summary>
		/// The selected entry, 1 to 4, matching the cases in HandleEvents and Draw.
		/// </summary>
		private int menu;

		public gsMenu() :base()
		{
			sCadre = new Surface(SurfaceManager.GetSurface("gfx/background_infoWindow.png").Size);
			sCadre.Blit(SurfaceManager.GetSurface("gfx/background_infoWindow.png"));
			cadreRegion = new Rectangle(new Point(150, 50), sCadre.Size);

			sFont = "fonts/Fertigo_17b.otf";
			fTitle = new Font(sFont, 36);
			fTitle.Underline = true;
			sTitle = "Menu Principal";
			titleRegion = new Rectangle(new Point(0, 20), fTitle.SizeText(sTitle));
			titleRegion.X = (sCadre.Width - titleRegion.Width) / 2;
			fMenuSelected = new Font(sFont, 30);
			fMenuSelected.Underline = true;
			fMenuUnselected = new Font(sFont, 30);

			sMenuJouer = "Jouer";
			// Each entry is measured with the selected font, so its centred position serves both
			// styles.
			menuJouerRegion.Size = fMenuSelected.SizeText(sMenuJouer);
			// titleRegion is relative to the frame, so the frame's Y is added; each later entry
			// chains off the previous absolute Bottom, which has it already.
			menuJouerRegion.Y = cadreRegion.Y + titleRegion.Bottom + 30;
			menuJouerRegion.X = cadreRegion.X + (cadreRegion.Width - menuJouerRegion.Width) / 2;

			sMenuConfigurer = "Configuration";
			menuConfigurerRegion.Size = fMenuSelected.SizeText(sMenuConfigurer);
			menuConfigurerRegion.Y = menuJouerRegion.Bottom + 30;
			menuConfigurerRegion.X = cadreRegion.X + (cadreRegion.Width - menuConfigurerRegion.Width) / 2;

			sMenuJoueurs = "Gestion des Joueurs";
			menuJoueursRegion.Size = fMenuSelected.SizeText(sMenuJoueurs);
			menuJoueursRegion.Y = menuConfigurerRegion.Bottom + 30;
			menuJoueursRegion.X = cadreRegion.X + (cadreRegion.Width - menuJoueursRegion.Width) / 2;

			sMenuQuitter = "Quitter";
			menuQuitterRegion.Size = fMenuSelected.SizeText(sMenuQuitter);
			menuQuitterRegion.Y = menuJoueursRegion.Bottom + 30;
			menuQuitterRegion.X = cadreRegion.X + (cadreRegion.Width - menuQuitterRegion.Width) / 2;

			// Turns off SDL key repeat, so holding an arrow key moves the highlight only one step.
			Keyboard.KeyRepeat = false;
			menu = 1;
		}

		#region Méthodes de GameState

		public void Draw()
		{
			// Blitting the frame first covers whatever was drawn inside it on the previous frame,
			// before the entries are rendered again.
			ScreenManager.MainScreen.Blit(sCadre, new Point(150, 50));

			//menu jouer
			if (menu == 1)
				ScreenManager.MainScreen.Blit(fMenuSelected.Render(sMenuJouer, Color.Green), menuJouerRegion.Location);
			else
				ScreenManager.MainScreen.Blit(
					fMenuUnselected.Render(sMenuJouer, Color.Orange), menuJouerRegion.Location);

			//menu configuration
			if (menu == 2)
				ScreenManager.MainScreen.Blit(fMenuSelected.Render(sMenuConfigurer, Color.Green),
					menuConfigurerRegion.Location);
			else
				ScreenManager.MainScreen.Blit(
					fMenuUnselected.Render(sMenuConfigurer, Color.Orange), menuConfigurerRegion.Location);

			//menu Joueurs
			if (menu == 3)
				ScreenManager.MainScreen.Blit(fMenuSelected.Render(sMenuJoueurs, Color.Green),
					menuJoueursRegion.Location);
			else
				ScreenManager.MainScreen.Blit(
					fMenuUnselected.Render(sMenuJoueurs, Color.Orange), menuJoueursRegion.Location);

			//menu quitter
			if (menu == 4)
				ScreenManager.MainScreen.Blit(fMenuSelected.Render(sMenuQuitter, Color.Green),
					menuQuitterRegion.Location);
			else
				ScreenManager.MainScreen.Blit(
					fMenuUnselected.Render(sMenuQuitter, Color.Orange), menuQuitterRegion.Location);
		}

		public void CleanUp()
		{
			Events.Remove();
		}

		public void HandleEvents()
		{
			if (Events.Poll())
			{
				// These checks form one else-if chain, so each event moves the highlight at most
				// one step or triggers one entry. The bounds keep menu between 1 and 4 without
				// wrapping.
				if (Keyboard.IsKeyPressed(Key.DownArrow) && menu < 4)
					menu++;
				else if (Keyboard.IsKeyPressed(Key.UpArrow) && menu > 1)
					menu--;
				else if (Keyboard.IsKeyPressed(Key.Return))
				{
					switch (menu)
					{
						case 1:
							//jouer
							GameStateManager.ChangeState(new gsMenuPlay());
							break;

						case 2:
							//configuration
							GameStateManager.ChangeState(new gsConfiguration());
							break;

						case 3:
							//gestion des joueurs
							GameStateManager.ChangeState(new gsConfigurePlayers());
							break;

						// Quitting goes through GameStateManager rather than changing to another
						// state.
						case 4:
							//quitter
							GameStateManager.Quit();
							break;
					}
				}
			}
		}

		public void Init()
		{
			// The background is painted once here; Draw only repaints the frame area over it.
			ScreenManager.MainScreen.Blit(SurfaceManager.GetSurface("gfx/background.png"));
			sCadre.Blit(fTitle.Render(sTitle, Color.OrangeRed), titleRegion.Location);
		}

		/// <summary>
		/// Nothing on this screen changes over time, so Update has no work.
		/// </summary>
		public void Update()
		{
		}

		#endregion
	}
}
