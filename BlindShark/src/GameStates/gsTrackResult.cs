/*
 * Shows the outcome of a track in a frame at (150,50): dismissed, good answer, bad answer, track
 * ended or listening time exceeded. It gives a title and message chosen by TrackResultType, the
 * track description, the track's owner in challenge mode and any score change. The constructor
 * measures and horizontally centres every line once, and Draw repaints them on a fresh background
 * each frame. A key release leaves the screen: to gsCheckPlayers after a wrong answer while
 * players are still in, otherwise to gsChangeTrack. Init may subscribe to the end of the music,
 * which replaces this screen with a TrackEnd result.
 */
using System;
using System.Collections.Generic;

using System.Drawing;
using Obvaro.Audio;

using SdlDotNet;

namespace BlindShark.GameStates
{
    public class gsTrackResult : GameState
    {
        #region Ressources

        private Surface sCadre;
        private Point cadreLocation;

        private Font fTitle;
        private Font fTrackInfo;
        private Font fPressAnyKey;
        private Font fMessage;
        private Font fScore;
        private Font fTrackOwner;

        /// <summary>
        /// The handler is kept in a field so CleanUp can unsubscribe the same delegate it added.
        /// </summary>
        private KeyboardEventHandler keyPressed;

        #endregion

        #region Texte

        private string sTitle;
        private string sTrackInfo;
        private string sPressAnyKey;
        private string sMessage;
        private string sScore;
        private string sTrackOwner;

        /// <summary>
        /// Each region holds a text's frame-relative position, with X centred from the frame width
        /// and the measured text width, and Y fixed per line.
        /// </summary>
        private Rectangle titleRegion;
        private Rectangle trackInfoRegion;
        private Rectangle pressAnyKeyRegion;
        private Rectangle messageRegion;
        private Rectangle scoreRegion;
        private Rectangle trackOwnerRegion;
        

        private string sFont;

        #endregion

        #region Etat de l'écran

        /// <summary>
        /// Picks the title and message texts, whether the track description is shown, where a key
        /// press leads and whether Init listens for the end of the music.
        /// </summary>
        private TrackResultType screenType;

        #endregion

        #region Constructeurs

        /// <summary>
        /// Constructeur
        /// </summary>
        /// <param name="trackResultType">le state à afficher</param>
        public gsTrackResult(TrackResultType trackResultType) : this(trackResultType, 0) { }

        /// <summary>
        /// Constructeur
        /// </summary>
        /// <param name="trackResultType">le state à afficher</param>
        /// <param name="scoreEvolution">l'évolution du score a notifier</param>
        public gsTrackResult(TrackResultType trackResultType, int scoreEvolution)
        {
            #region Initialisation Etat
            screenType = trackResultType;
            #endregion

            #region Initialisation ressources de base
            // The frame surface is loaded from the background image, so its width drives every
            // centring computation below.
            sCadre = new Surface("gfx/background_infoWindow.png");
            cadreLocation = new Point(150, 50);

            sFont = "fonts/Fertigo_17b.otf";
            #endregion

            #region Initialisation Titre
            fTitle = new Font(sFont, 36);
            fTitle.Underline = true;

            switch (screenType)
            {
                case TrackResultType.Dismiss:
                    sTitle = "Abandon";
                    break;
                case TrackResultType.GoodAnswer:
                    sTitle = "Bonne Réponse";
                    break;
                case TrackResultType.BadAnswer:
                    sTitle = "Mauvaise Réponse";
                    break;
                case TrackResultType.TrackEnd:
                    sTitle = "Fin de la Chanson";
                    break;
                case TrackResultType.TimeLimit:
                    sTitle = "Temps d'écoute dépassé";
                    break;
            }

            titleRegion = new Rectangle(new Point(0, 20), fTitle.SizeText(sTitle));
            // Centring example: a frame 504 wide and a title 300 wide give X = (504 − 300) / 2 =
            // 102.
            titleRegion.X = (sCadre.Width - titleRegion.Width) / 2;
            #endregion

            #region Initialisation TrackInfo
            fTrackInfo = new Font(sFont, 20);

            sTrackInfo = GameManager.CurrentTrack.Description;

            trackInfoRegion = new Rectangle(new Point(0, 120), fTrackInfo.SizeText(sTrackInfo));
            trackInfoRegion.X = (sCadre.Width - trackInfoRegion.Width) / 2;
            #endregion

            #region Initialisation TrackOwner

            // The owner font, text and region exist only in challenge mode; Draw checks
            // ChallengeMode again before using them.
            if (GameManager.ChallengeMode)
            {
                fTrackOwner = new Font(sFont, 20);

                sTrackOwner = "proposé par " + PlayerManager.GetName(GameManager.CurrentTrackOwner);

                trackOwnerRegion = new Rectangle(new Point(0, 150), fTrackOwner.SizeText(sTrackOwner));
                trackOwnerRegion.X = (sCadre.Width - trackOwnerRegion.Width) / 2;
            }

            #endregion

            #region Initialisation Appuyer
            fPressAnyKey = new Font(sFont, 24);

            sPressAnyKey = "Pressez une touche pour poursuivre ...";

            pressAnyKeyRegion = new Rectangle(new Point(0, 450), fPressAnyKey.SizeText(sPressAnyKey));
            pressAnyKeyRegion.X = (sCadre.Width - pressAnyKeyRegion.Width) / 2;
            #endregion

            #region Initialisation Message
            fMessage = new Font(sFont, 30);

            switch (screenType)
            {
                case TrackResultType.Dismiss:
                    sMessage = "Trop Dur ?";
                    break;
                case TrackResultType.GoodAnswer:
                    sMessage = "Bien joué !";
                    break;
                case TrackResultType.BadAnswer:
                    sMessage = "Raté !";
                    break;
                case TrackResultType.TrackEnd:
                    sMessage = "C'est fini !";
                    break;
                case TrackResultType.TimeLimit:
                    sMessage = "Trop court ?";
                    break;
            }

            messageRegion = new Rectangle(new Point(0, 200), fMessage.SizeText(sMessage));
            messageRegion.X = (sCadre.Width - messageRegion.Width) / 2;
            #endregion

            #region Initialisation Score
            fScore = new Font(sFont, 28);

            // Starts empty so that only a positive change on a good or bad answer shows a line.
            // Draw skips the line while it is empty.
            sScore = "";
            switch (screenType)
            {
                case TrackResultType.GoodAnswer:
                    if (scoreEvolution > 0)
                    {
                        sScore = "+ " + scoreEvolution.ToString() + " point";
                        // Plural only above one: 1 gives "+ 1 point" and 3 gives "+ 3 points".
                        sScore += scoreEvolution > 1 ? "s" : "";
                    }
                    break;
                case TrackResultType.BadAnswer:
                    if (scoreEvolution > 0)
                    {
                        sScore = "- " + scoreEvolution.ToString() + " point";
                        sScore += scoreEvolution > 1 ? "s" : "";
                    }
                    break;
            }

            scoreRegion = new Rectangle(new Point(0, 250), fScore.SizeText(sScore));
            scoreRegion.X = (sCadre.Width - scoreRegion.Width) / 2;
            #endregion

            #region Initialisation évènement
            // Pending events are dropped before subscribing, so a key already queued from the
            // previous screen cannot skip this one at once.
            Events.Remove();
            keyPressed = new KeyboardEventHandler(KeyPressed);
            // The screen leaves on key release, through KeyPressed.
            Events.KeyboardUp += keyPressed;
            #endregion
        }
        #endregion

        #region Méthodes de base

        /// <summary>
        /// Dessiner sur l'écran
        /// </summary>
        public void Draw()
        {
            // A fresh background surface is loaded on each frame, so nothing drawn in an earlier
            // frame remains.
            sCadre = new Surface("gfx/background_infoWindow.png");

            sCadre.Blit(fTitle.Render(sTitle, Color.OrangeRed), titleRegion.Location);

            // After a wrong answer while players are still in the game, the track description and
            // owner stay hidden, so the remaining players do not see the answer.
            if (!(screenType == TrackResultType.BadAnswer && PlayerManager.CountPlaying != 0))
            {
                sCadre.Blit(fTrackInfo.Render(sTrackInfo, Color.Red), trackInfoRegion.Location);

                if (GameManager.ChallengeMode)
                    sCadre.Blit(fTrackOwner.Render(sTrackOwner, Color.Red), trackOwnerRegion.Location);
            }
            sCadre.Blit(fPressAnyKey.Render(sPressAnyKey, Color.AntiqueWhite), pressAnyKeyRegion.Location);

            sCadre.Blit(fMessage.Render(sMessage, Color.Orange), messageRegion.Location);

            if (sScore != "")
                sCadre.Blit(fScore.Render(sScore, Color.Orange), scoreRegion.Location);

            ScreenManager.MainScreen.Blit(sCadre, cadreLocation);
        }

        /// <summary>
        /// Changer d'écran
        /// </summary>    
        public void CleanUp()
        {
            // The handler removed here is the same instance added in the constructor, so it
            // matches. The EndMusic removal below matches a fresh delegate because C# delegates
            // compare equal on target and method.
            Events.KeyboardUp -= keyPressed;
            Events.Remove();
            // A left result screen must not answer the end of a later track.
            AudioEngine.EndMusic -= new EndMusicEventHandler(EndMusic);
        }

        /// <summary>
        /// Gérer les évènements
        /// </summary>
        public void HandleEvents()
        {
            // Polling dispatches queued events to the subscribed handlers, including KeyPressed.
            Events.Poll();
        }

        /// <summary>
        /// Mettre à jour l'état
        /// </summary>
        public void Update()
        {
            // Keeps the audio engine running while this screen is shown.
            AudioEngine.Update();
        }

        /// <summary>
        /// initialise l'écran
        /// </summary>
        public void Init()
        {
            // With the music paused, and unless the track has ended or other players can still
            // answer, PauseMusic is called and the end of the music is awaited. A TimeLimit result
            // also awaits it; a TrackEnd screen never subscribes, so it is not replaced again.
            if (AudioEngine.MusicPaused && screenType != TrackResultType.TrackEnd &&
                !(screenType == TrackResultType.BadAnswer && PlayerManager.CountPlaying != 0))
            {
                AudioEngine.PauseMusic();
                AudioEngine.EndMusic += new EndMusicEventHandler(EndMusic);
            }
            else if (screenType == TrackResultType.TimeLimit)
            {
                AudioEngine.EndMusic += new EndMusicEventHandler(EndMusic);
            }
        }
        #endregion

        #region Gestion d'évènements

        /// <summary>
        /// Si appuie sur clavier
        /// </summary>
        public void KeyPressed(object sender, KeyboardEventArgs e)
        {
            // Same test as in Draw: a wrong answer with players left returns to gsCheckPlayers,
            // and every other case moves on with gsChangeTrack(false).
            if (!(screenType == TrackResultType.BadAnswer && PlayerManager.CountPlaying != 0))
                GameStateManager.ChangeState(new gsChangeTrack(false));
            else
                GameStateManager.ChangeState(new gsCheckPlayers());
        }
        #endregion

        #region Events
        /// <summary>
        /// When the music ends, this screen is replaced by a TrackEnd result with no score change.
        /// </summary>
        private void EndMusic(object sender, EventArgs e)
        {
            GameStateManager.ChangeState(new gsTrackResult(TrackResultType.TrackEnd));
        }
        #endregion
    }
}
