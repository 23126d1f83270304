using System.Collections.Generic;
using SdlDotNet;
using System.Drawing;

namespace BlindShark.GameStates
{
    public class gsMenuPlay : GameState
    {
        /// <summary>
        /// Off-screen copy of the panel; Init renders the title onto it once, so Draw only blits
        /// this surface each frame.
        /// </summary>
        private SdlDotNet.Surface sCadre;

        private string sFont;
        private SdlDotNet.Font fTitle;
        private SdlDotNet.Font fMenuSelected;
        private SdlDotNet.Font fMenuUnselected;

        private string sTitle;
        private string sMenuStandard;
        private string sMenuChallenge;
        private string sMenuRetour;

        private Rectangle cadreRegion;
        private Rectangle titleRegion;
        private Rectangle menuStandardRegion;
        private Rectangle menuChallengeRegion;
        private Rectangle menuRetourRegion;

        /// <summary>
        /// Selected item index: 1 standard, 2 challenge, 3 back.
        /// </summary>
        private int menu;

        public gsMenuPlay()
        {
            // On initialise la surface pour le cadre
            sCadre = new SdlDotNet.Surface(SurfaceManager.GetSurface("gfx/background_infoWindow.png").Size);
            // On dessine le cadre au centre de la surface
            sCadre.Blit(SurfaceManager.GetSurface("gfx/background_infoWindow.png"));
            // On enregistre la position du cadre
            cadreRegion = new Rectangle(new Point(150, 50), sCadre.Size);

            sFont = "fonts/Fertigo_17b.otf";
            fTitle = new SdlDotNet.Font(sFont, 36);
            fTitle.Underline = true;

            sTitle = "Jouer une partie";
            // On définit la position du titre par rapport au cadre
            titleRegion = new Rectangle(new Point(0, 20), fTitle.SizeText(sTitle));
            // Horizontal centring inside the panel: a 400 px panel and a 200 px title put the
            // title at X = 100 relative to the panel.
            titleRegion.X = (sCadre.Width - titleRegion.Width) / 2;

            fMenuSelected = new SdlDotNet.Font(sFont, 30);
            fMenuSelected.Underline = true;
            fMenuUnselected = new SdlDotNet.Font(sFont, 30);

            sMenuStandard = "Partie Standard";
            // On parle de la position du premier element du menu par rapport au cadre
            menuStandardRegion.Size = fMenuSelected.SizeText(sMenuStandard);
            // titleRegion is relative to the panel while cadreRegion is on screen, so adding
            // cadreRegion.Y converts the title bottom to screen space. Example: a 40 px tall title
            // gives 50 + 60 + 30 = 140.
            menuStandardRegion.Y = cadreRegion.Y + titleRegion.Bottom + 30;
            // On centre l'element par rapport au cadre
            menuStandardRegion.X = cadreRegion.X + (cadreRegion.Width - menuStandardRegion.Width) / 2;

            sMenuChallenge = "Partie Challenge";
            // On parle de la position du deuxième element du menu par rapport au cadre
            menuChallengeRegion.Size = fMenuSelected.SizeText(sMenuChallenge);
            // menuStandardRegion.Bottom is already in screen coordinates, so only the 30 px gap is
            // added.
            menuChallengeRegion.Y = menuStandardRegion.Bottom + 30;
            // On centre l'element par rapport au cadre
            menuChallengeRegion.X = cadreRegion.X + (cadreRegion.Width - menuChallengeRegion.Width) / 2;

            sMenuRetour = "Retour";
            // On parle de la position du troisième element du menu par rapport au cadre
            menuRetourRegion.Size = fMenuSelected.SizeText(sMenuRetour);
            // Same pattern as the challenge item: 30 px below its screen-space Bottom.
            menuRetourRegion.Y = menuChallengeRegion.Bottom + 30;
            // On centre l'element par rapport au cadre
            menuRetourRegion.X = cadreRegion.X + (cadreRegion.Width - menuRetourRegion.Width) / 2;

            // With key repeat off, holding an arrow moves the selection one step per key event
            // instead of scrolling through the items.
            Keyboard.KeyRepeat = false;
            // The selection starts on the first item and stays within 1 to 3 because HandleEvents
            // only moves it inside those bounds.
            menu = 1;
        }

        ///////// Partie d'affichage des menus ///////////

        public void Draw()
        {
            // On dessine le cadre
            ScreenManager.MainScreen.Blit(sCadre, new Point(150, 50));

            // On vérifie que l'utilisateur est en train de séléctionner le premier menu
            if (menu == 1)
            {
                // Oui il y est alors l'affichage de cette option est en vert pour bien montrer que l'utilisateur est sur cette option
                ScreenManager.MainScreen.Blit(fMenuSelected.Render(sMenuStandard, Color.Green), menuStandardRegion.Location);
            }
            // Ce n'est pas le cas alors l'affichage de cette option est en orange
            else
                ScreenManager.MainScreen.Blit(fMenuUnselected.Render(sMenuStandard, Color.Orange), menuStandardRegion.Location);

            // On vérifie que l'utilisateur est en train de séléctionner le deuxième menu
            if (menu == 2)
            {
                // Oui il y est alors l'affichage de cette option est en vert pour bien montrer que l'utilisateur est sur cette option
                ScreenManager.MainScreen.Blit(fMenuSelected.Render(sMenuChallenge, Color.Green), menuChallengeRegion.Location);
            }
            // Ce n'est pas le cas alors l'affichage de cette option est en orange
            else
                ScreenManager.MainScreen.Blit(fMenuUnselected.Render(sMenuChallenge, Color.Orange), menuChallengeRegion.Location);

            // On vérifie que l'utilisateur est en train de séléctionner le troisième menu
            if (menu == 3)
            {
                // Oui il y est alors l'affichage de cette option est en vert pour bien montrer que l'utilisateur est sur cette option
                ScreenManager.MainScreen.Blit(fMenuSelected.Render(sMenuRetour, Color.Green), menuRetourRegion.Location);
            }
            // Ce n'est pas le cas alors l'affichage de cette option est en orange
            else
                ScreenManager.MainScreen.Blit(fMenuUnselected.Render(sMenuRetour, Color.Orange), menuRetourRegion.Location);
        }

        ///////// Libère les ressources /////////
        public void CleanUp()
        {
            // Called when leaving this state so queued events are not handled by the next one.
            SdlDotNet.Events.Remove();
        }

        ///////// Gère les évènenemtns /////////
        public void HandleEvents()
        {
            // Si il y a un évènement
            if (SdlDotNet.Events.Poll())
            {
                // Si une touche du clavier a été enfoncée
                if (SdlDotNet.Keyboard.IsKeyPressed(Key.DownArrow) && menu < 3)
                    // On incrémente l'option du menu sur laquelle est l'utilisateur pour pouvoir descendre dans le menu
                    menu++;
                else if (SdlDotNet.Keyboard.IsKeyPressed(Key.UpArrow) && menu > 1)
                    menu--;
                else if (SdlDotNet.Keyboard.IsKeyPressed(Key.Return))
                {
                    // Each value matches the item drawn green in Draw; any other value would make
                    // Enter do nothing.
                    switch (menu)
                    {
                        case 1:
                            // ChallengeMode must be set before the state change so gsChoosePlayers
                            // sees the chosen mode; both game modes share that next screen.
                            GameManager.ChallengeMode = false;
                            GameStateManager.ChangeState(new gsChoosePlayers());
                            break;
                        case 2:
                            GameManager.ChallengeMode = true;
                            GameStateManager.ChangeState(new gsChoosePlayers());
                            break;
                        case 3:
                            GameStateManager.ChangeState(new gsMenu());
                            break;
                    }
                }
            }
        }

        ///////// Init les ressources /////////////
        public void Init()
        {
            // On charge l'image de fond
            ScreenManager.MainScreen.Blit(SurfaceManager.GetSurface("gfx/background.png"));
            // On affiche le titre
            sCadre.Blit(fTitle.Render(sTitle, Color.OrangeRed), titleRegion.Location);
        }

        /// <summary>
        /// Nothing changes between frames apart from input handled in HandleEvents.
        /// </summary>
        public void Update() { }
    }
}
