/*
 * Shows the answer window for the player who buzzed: avatar, name and score, a text box for the
 * guess, an OK button and, when GameManager.AnsweringTimeLimit is positive, a countdown. The
 * constructor reads the answering player from PlayerManager and lays everything out on a 504×504
 * frame, which Draw repaints and blits to the screen at (150,50). Enter in the text box, or a
 * click on OK with a non-empty answer, goes through ButtonValidate. ButtonValidate stops the
 * countdown and then calls Validate; a countdown reaching zero calls Validate directly. Validate
 * changes the score, eliminates a wrong player and switches to a gsTrackResult screen.
 */
using System;
using System.Collections.Generic;


using System.Drawing;

using SdlDotNet;

using BlindShark.GameElements;
using Obvaro.Widgets;

namespace BlindShark.GameStates
{
    public class gsPlayerAnswer : GameState
    {
        #region Ressources

        /// <summary>
        /// Off-screen frame that every element is drawn onto, so positions used in Draw are
        /// relative to its top-left corner, not to the screen.
        /// </summary>
        private Surface sCadre;
        private Surface sAvatar;
        private Surface sButton;

        private string font;
        private Font fTitle;
        private Font fPlayerName;
        private Font fScore;
        private Font fCountdown;

        #endregion

        #region Texte
        private string sTitle;
        private string sPlayerName;
        private string sScore;
        private string sCountdown;

        private int iCountdown;

        /// <summary>
        /// Pixel sizes measured once in the constructor and used by Draw to centre each text.
        /// </summary>
        private Size titleSize;
        private Size playerNameSize;
        private Size scoreSize;

        /// <summary>
        /// Location and size of the rendered countdown number inside the frame, recomputed whenever
        /// the number changes so it stays centred in its 200×124 box.
        /// </summary>
        private Rectangle countdownRegion;
        #endregion

        #region Boite de texte
        TextBox textBox;
        #endregion

        #region Bouton OK
        private Rectangle buttonRegion;
        #endregion

        #region Emplacement

        /// <summary>
        /// Screen position of the frame. The button and text box hit regions add it to their
        /// frame-relative positions, because the mouse is read in screen coordinates.
        /// </summary>
        private Point locationCadre = new Point(150, 50);
        private Point locationAvatar = new Point(20, 100);
        private Point locationTextBox = new Point(20, 310);
        private Point locationButton = new Point(420, 400);

        #endregion

        /// <summary>
        /// Countdown timer. It is null when there is no time limit, and ButtonValidate sets it back
        /// to null after removing it from ClockManager.
        /// </summary>
        TimeEvent autoValidation;

        /// <summary>
        /// The in-game screen that opened this one; Validate calls its InitPlayer for the answering
        /// player.
        /// </summary>
        gsInGame source;

        public gsPlayerAnswer(gsInGame game)
        {
            source = game;

            sCadre = new Surface(new Size(504, 504));

            #region Init Graphismes fixes

            // The avatar is scaled to 140×140 so that, drawn at x 20, it ends at x 160, where the
            // name and score column starts in Draw.
            sAvatar = SurfaceManager.GetSurface("avatars/" + PlayerManager.GetAvatar(PlayerManager.Answering));
            sAvatar = sAvatar.Stretch(new Size(140, 140));

            sButton = SurfaceManager.GetSurface("gfx/button_OK.png");

            font = "fonts/Fertigo_17b.otf";

            fTitle = new Font(font, 36);
            fTitle.Underline = true;
            sTitle = "Répondez !";
            titleSize = fTitle.SizeText(sTitle);

            fPlayerName = new Font(font, 24);
            sPlayerName = PlayerManager.GetName(PlayerManager.Answering);
            playerNameSize = fPlayerName.SizeText(sPlayerName);

            fScore = new Font(font, 20);
            fScore.Italic = true;
            sScore = "Score : " + PlayerManager.GetScore(PlayerManager.Answering).ToString() + " points";
            scoreSize = fScore.SizeText(sScore);

            #endregion

            #region Partie conditionnelle
            // With a limit of 0 or less, no countdown font, region or timer is created, and Draw
            // skips the countdown for the same test.
            if (GameManager.AnsweringTimeLimit > 0)
            {
                fCountdown = new Font(font, 80);
                iCountdown = GameManager.AnsweringTimeLimit;
                sCountdown = iCountdown.ToString();
                // Centring example: if "15" measures 90×100, X becomes 40 + (200 − 90) / 2 = 95
                // and Y becomes 370 + (124 − 100) / 2 = 382.
                countdownRegion = new Rectangle(40, 370, 200, 124);
                Size countdownSize = fCountdown.SizeText(sCountdown);
                countdownRegion.X += (countdownRegion.Width - countdownSize.Width) / 2;
                countdownRegion.Y += (countdownRegion.Height - countdownSize.Height) / 2;
                countdownRegion.Size = countdownSize;
                // The timer starts from the remaining seconds and is registered with ClockManager,
                // which calls CountdownTick; it must be removed before a manual validation so it
                // cannot validate a second time.
                autoValidation = new TimeEvent(iCountdown, 1000, new TimeEvent.Call(CountdownTick));
                ClockManager.AddTimeEvent(autoValidation);
            }
            #endregion

            #region Init controles
            // The frame location is passed so the text box can build its click region in screen
            // coordinates: (150,50) + (20,310) gives a 464×30 region at (170,360).
            textBox = new TextBox(locationCadre, locationTextBox, new Size(464, 30));
            // Enter goes through ButtonValidate like the OK button, so the countdown is stopped on
            // that path too. Enter does not check for an empty answer.
            textBox.OnValidation += new TextBox.Validation(ButtonValidate);
            textBox.FontFile = font;
            // Focus is set after FontFile so that SetTextProperties, run by the Focused setter,
            // measures with the final font; it also subscribes the box to key presses.
            textBox.Focused = true;

            // Clears the SDL event queue so input still pending from the previous screen is not
            // read as typing here.
            Events.Remove();

            // The button is blitted at (420,400) inside the frame, so its screen hit region is
            // shifted by the frame location, giving (570,450).
            buttonRegion = new Rectangle(locationButton, sButton.Size);
            buttonRegion.X += locationCadre.X;
            buttonRegion.Y += locationCadre.Y;
            #endregion
        }

        public void Draw()
        {

            // Blitting the background first each frame erases what was drawn in the previous
            // frame, including an older countdown number.
            sCadre.Blit(SurfaceManager.GetSurface("gfx/background_infoWindow.png"));

            sCadre.Blit(fTitle.Render(sTitle, Color.OrangeRed), new Point((sCadre.Width - titleSize.Width) / 2, 20));

            // Name and score are centred in a 324-pixel column starting at x 160, right of the
            // avatar; the score sits under the name using the measured name height.
            sCadre.Blit(fPlayerName.Render(sPlayerName, Color.Brown),
                                new Point(160 + (324 - playerNameSize.Width) / 2, 100));
            sCadre.Blit(fScore.Render(sScore, Color.Brown),
                                new Point(160 + (324 - scoreSize.Width) / 2, 120 + playerNameSize.Height));

            sCadre.Blit(sAvatar, locationAvatar);

            sCadre.Blit(sButton, locationButton);

            textBox.Draw(sCadre);
            if (GameManager.AnsweringTimeLimit > 0)
            {
                sCadre.Blit(fCountdown.Render(sCountdown, Color.Olive), countdownRegion.Location);
            }

            // The whole frame reaches the screen in one blit, after all elements are drawn on it.
            ScreenManager.MainScreen.Blit(sCadre, locationCadre);

        }

        /// <summary>
        /// The text box is cleaned up first because losing focus turns key repeat back on; key
        /// repeat is then set off again for the next screen.
        /// </summary>
        public void CleanUp()
        {
            textBox.CleanUp();
            Events.Remove();
            Keyboard.KeyRepeat = false;
        }

        /// <summary>
        /// Input is handled only when Poll returned an event. The mouse button is read as held
        /// state, not as a click event.
        /// </summary>
        public void HandleEvents()
        {
            if (Events.Poll())
            {
                textBox.HandleEvents();

                // Clicking OK with an empty answer does nothing here, unlike Enter in the text
                // box.
                if (Mouse.IsButtonPressed(MouseButton.PrimaryButton) &&
                      buttonRegion.Contains(Mouse.MousePosition) && textBox.Text != "")
                    ButtonValidate();
            }

        }

        public void Update()
        {

        }

        public void Init()
        {

        }

        /// <summary>
        /// Checks the typed text against the current track with the configured accuracy. The points
        /// gained or lost depend on the game mode and, in challenge mode, on whether the answering
        /// player owns the track; they are then passed to the result screen.
        /// </summary>
        public void Validate()
        {
            int surplus = 0;

            // CAS : réponse juste
            if (GameManager.CurrentTrack.IsCorrect(textBox.Text, 
                                                   GameManager.AnswerAccuracy))
            {
                // Augmenter le score
                surplus = 0;
                // Outside challenge mode the fixed gain is used. In challenge mode, answering your
                // own track gives GainOwnTrack, and anyone else's gives GainOtherTrack.
                if (!GameManager.ChallengeMode)
                    surplus = GameManager.GainOnGoodAnswer;
                else if (PlayerManager.Answering == GameManager.CurrentTrackOwner)
                    surplus = GameManager.GainOwnTrack;
                else
                    surplus = GameManager.GainOtherTrack;
                PlayerManager.SetScore(PlayerManager.Answering, 
                                       PlayerManager.GetScore(PlayerManager.Answering) + surplus);
                // InitPlayer is called on the in-game screen before the switch, in both branches.
                source.InitPlayer(PlayerManager.Answering);
                // Changer d'écran
                GameStateManager.ChangeState(new gsTrackResult(TrackResultType.GoodAnswer, surplus));
            }
            // CAS : réponse fausse
            else
            {
                // Baisser le score
                surplus = 0;
                if (!GameManager.ChallengeMode)
                    surplus = GameManager.LossOnBadAnswer;
                else if (PlayerManager.Answering == GameManager.CurrentTrackOwner)
                    surplus = GameManager.LossOwnTrack;
                else
                    surplus = GameManager.LossOtherTrack;
                // The loss is subtracted, so a positive LossOnBadAnswer, LossOwnTrack or
                // LossOtherTrack lowers the score. The result screen shows it as "- n points".
                PlayerManager.SetScore(PlayerManager.Answering, 
                                       PlayerManager.GetScore(PlayerManager.Answering) - surplus);
                source.InitPlayer(PlayerManager.Answering);
                // Eliminer le joueur
                PlayerManager.SetState(PlayerManager.Answering, PlayerState.outGame);
                // Changer d'écran
                GameStateManager.ChangeState(new gsTrackResult(TrackResultType.BadAnswer, surplus));
            }

            
        }

        /// <summary>
        /// Runs on each timer call. When the count reaches 0 it validates whatever text has been
        /// typed, right or not, then re-measures and re-centres the new number as in the
        /// constructor.
        /// </summary>
        private void CountdownTick()
        {
            iCountdown--;
            if (iCountdown == 0)
            {
                Validate();
            }

            sCountdown = iCountdown.ToString();
            countdownRegion = new Rectangle(40, 370, 200, 124);
            Size countdownSize = fCountdown.SizeText(sCountdown);
            countdownRegion.X += (countdownRegion.Width - countdownSize.Width) / 2;
            countdownRegion.Y += (countdownRegion.Height - countdownSize.Height) / 2;
            countdownRegion.Size = countdownSize;
        }

        /// <summary>
        /// Shared by Enter and the OK button. The timer is removed before validating so a later
        /// tick cannot run Validate again.
        /// </summary>
        private void ButtonValidate()
        {
            if (autoValidation != null)
                ClockManager.Remove(autoValidation);
            autoValidation = null;
            
            Validate();
        }
    }
}
