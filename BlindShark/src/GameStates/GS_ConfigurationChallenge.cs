/*
 * Screen for editing four challenge scores stored in GameManager: the gain and loss for a correct
 * or wrong answer, both on the player's own tracks and on other tracks. The constructor builds the
 * widgets and fills each text box from the current GameManager value. Init must run next to lay
 * everything out and draw the static labels into the frame surface; after that, Draw and
 * HandleEvents run each frame and CleanUp releases the widgets. The tab buttons and Validate copy
 * the boxes back into GameManager before changing state, while Cancel reloads the stored
 * configuration instead.
 */
using System;
using System.Collections.Generic;
using BlindShark.Widgets;
using SdlDotNet.Graphics;
using SdlDotNet.Graphics.Sprites;
using System.Drawing;
using SdlDotNet.Core;
using SdlDotNet.Input;
using BlindShark.GameElements;

namespace BlindShark.GameStates
{
    public class GS_ConfigurationChallenge : GameState
    {
        #region Attributes

        /// <summary>
        /// State to return to on Cancel. It is passed on to the other configuration screens, so
        /// Cancel from any tab leads back to the same state.
        /// </summary>
        private GameState _gsPrevious;

        /// <summary>
        /// Copy of the info-window background, with the title, category and unit labels drawn onto
        /// it once in Init.
        /// </summary>
        private Surface _sfFrame;
        private string _sFont;

        private Rectangle _rctFrame;

        //The buttons at the right of the screen
        private Button _btnConfigTracklist;
        private Button _btnConfigGame;
        private Button _btnConfigChallenge;

        private Button _btnValidate;
        private Button _btnCancel;

        private Label _lblTitle;
        private Label _lblPropositions;
        private Label _lblCategories;

        //Options
        private TextBox _txtOwnGoodAnswer;
        private TextBox _txtOwnBadAnswer;
        private TextBox _txtOtherGoodAnswer;
        private TextBox _txtOtherBadAnswer;

        #endregion

        #region Core

        public GS_ConfigurationChallenge(GameState previous)
        {
            _gsPrevious = previous;

            _sFont = "fonts/Fertigo_17b.otf";
            // Sets the font for every Label created after this point, not only for this screen's
            // labels.
            Label.DefaultFont = _sFont;

            _lblTitle = new Label(LanguageManager.Get("CFC_Title"), 36, Color.OrangeRed, TextAlignment.TopMiddle);
            _lblTitle.Underline = true;

            _lblPropositions = new Label("", 20, Color.Orange, TextAlignment.CenterLeft);

            _lblCategories = new Label("", 22, Color.Orange, TextAlignment.CenterRight);

            _btnConfigTracklist = new Button("gfx/buttons1.jpg", true);
            _btnConfigTracklist.Click += ChangeToTracklist;
            _btnConfigTracklist.Font = _sFont;
            _btnConfigTracklist.TextColor = Color.Orange;
            _btnConfigTracklist.TextSize = 20;
            _btnConfigTracklist.Text = LanguageManager.Get("CF_Tracklist");
            //---
            _btnConfigGame = new Button("gfx/buttons1.jpg", true);
            _btnConfigGame.Click += ChangeToGame;
            _btnConfigGame.Font = _sFont;
            _btnConfigGame.TextColor = Color.Orange;
            _btnConfigGame.TextSize = 20;
            _btnConfigGame.Text = LanguageManager.Get("CF_Game");

            _btnConfigChallenge = new Button("gfx/buttons2.jpg", false);
            // Disabled and given no Click handler, since it would open this same screen.
            _btnConfigChallenge.Enabled = false;
            _btnConfigChallenge.Font = _sFont;
            _btnConfigChallenge.TextColor = Color.SaddleBrown;
            _btnConfigChallenge.TextSize = 20;
            _btnConfigChallenge.Text = LanguageManager.Get("CF_Challenge");

            _btnValidate = new Button("gfx/buttons1.jpg", true);
            _btnValidate.Click += Validate;
            _btnValidate.Font = _sFont;
            _btnValidate.TextColor = Color.Orange;
            _btnValidate.TextSize = 20;
            _btnValidate.Text = LanguageManager.Get("CF_Validate");

            _btnCancel = new Button("gfx/buttons1.jpg", true);
            _btnCancel.Click += Cancel;
            _btnCancel.Font = _sFont;
            _btnCancel.TextColor = Color.Orange;
            _btnCancel.TextSize = 20;
            _btnCancel.Text = LanguageManager.Get("CF_Cancel");

            //Res
            _txtOwnGoodAnswer = new TextBox();
            // All four boxes share this setup: 32x26 pixels, numeric-only, at most three
            // characters, seeded from the matching GameManager value.
            _txtOwnGoodAnswer.Size = new Size(32, 26);
            _txtOwnGoodAnswer.FontFile = _sFont;
            _txtOwnGoodAnswer.FontSize = 18;
            _txtOwnGoodAnswer.OnlyNumeric = true;
            _txtOwnGoodAnswer.MaxLength = 3;
            _txtOwnGoodAnswer.Text = GameManager.GainOwnTrack.ToString();

            _txtOwnBadAnswer = new TextBox();
            _txtOwnBadAnswer.Size = new Size(32, 26);
            _txtOwnBadAnswer.FontFile = _sFont;
            _txtOwnBadAnswer.FontSize = 18;
            _txtOwnBadAnswer.OnlyNumeric = true;
            _txtOwnBadAnswer.MaxLength = 3;
            _txtOwnBadAnswer.Text = GameManager.LossOwnTrack.ToString();

            _txtOtherGoodAnswer = new TextBox();
            _txtOtherGoodAnswer.Size = new Size(32, 26);
            _txtOtherGoodAnswer.FontFile = _sFont;
            _txtOtherGoodAnswer.FontSize = 18;
            _txtOtherGoodAnswer.OnlyNumeric = true;
            _txtOtherGoodAnswer.MaxLength = 3;
            _txtOtherGoodAnswer.Text = GameManager.GainOtherTrack.ToString();

            _txtOtherBadAnswer = new TextBox();
            _txtOtherBadAnswer.Size = new Size(32, 26);
            _txtOtherBadAnswer.FontFile = _sFont;
            _txtOtherBadAnswer.FontSize = 18;
            _txtOtherBadAnswer.OnlyNumeric = true;
            _txtOtherBadAnswer.MaxLength = 3;
            _txtOtherBadAnswer.Text = GameManager.LossOtherTrack.ToString();
        }

        #endregion

        #region Methods

        /// <summary>
        /// Needs Init first, because _sfFrame is null before it. The background drawn in Init is
        /// not redrawn here; the frame, buttons and boxes are blitted over it on each call, and the
        /// labels appear only as part of the frame.
        /// </summary>
        public void Draw()
        {
            ScreenManager.MainScreen.Blit(_sfFrame, _rctFrame.Location);

            ScreenManager.MainScreen.Blit(_btnConfigTracklist.Surface, _btnConfigTracklist.Location);
            ScreenManager.MainScreen.Blit(_btnConfigGame.Surface, _btnConfigGame.Location);
            ScreenManager.MainScreen.Blit(_btnConfigChallenge.Surface, _btnConfigChallenge.Location);

            ScreenManager.MainScreen.Blit(_btnValidate.Surface, _btnValidate.Location);
            ScreenManager.MainScreen.Blit(_btnCancel.Surface, _btnCancel.Location);

            ScreenManager.MainScreen.Blit(_txtOwnGoodAnswer.Surface, _txtOwnGoodAnswer.Location);
            ScreenManager.MainScreen.Blit(_txtOwnBadAnswer.Surface, _txtOwnBadAnswer.Location);
            ScreenManager.MainScreen.Blit(_txtOtherGoodAnswer.Surface, _txtOtherGoodAnswer.Location);
            ScreenManager.MainScreen.Blit(_txtOtherBadAnswer.Surface, _txtOtherBadAnswer.Location);
        }

        public void CleanUp()
        {
            _sfFrame = null;

            _btnConfigTracklist.CleanUp();
            _btnConfigGame.CleanUp();
            _btnConfigChallenge.CleanUp();

            _btnValidate.CleanUp();
            _btnCancel.CleanUp();

            _txtOwnGoodAnswer.CleanUp();
            _txtOwnBadAnswer.CleanUp();
            _txtOtherGoodAnswer.CleanUp();
            _txtOtherBadAnswer.CleanUp();

            Events.Remove();
        }

        /// <summary>
        /// Each widget's HandleEvents runs once for every event Events.Poll reports, the disabled
        /// challenge button included.
        /// </summary>
        public void HandleEvents()
        {
            while (Events.Poll())
            {
                _btnConfigTracklist.HandleEvents();
                _btnConfigGame.HandleEvents();
                _btnConfigChallenge.HandleEvents();

                _btnValidate.HandleEvents();
                _btnCancel.HandleEvents();

                _txtOwnGoodAnswer.HandleEvents();
                _txtOwnBadAnswer.HandleEvents();
                _txtOtherGoodAnswer.HandleEvents();
                _txtOtherBadAnswer.HandleEvents();
            }
        }

        public void Update()
        {
        }

        /// <summary>
        /// Labels are drawn into _sfFrame, so their positions are relative to the frame. Buttons
        /// and text boxes are placed in screen coordinates by adding _rctFrame.X and Y, with the
        /// frame's top-left at (100, 50).
        /// </summary>
        public void Init()
        {
            ScreenManager.MainScreen.Blit(SurfaceManager.GetSurface("gfx/background.png"));
            // Copying into a new surface keeps the labels off the surface SurfaceManager returns.
            _sfFrame = new Surface(SurfaceManager.GetSurface("gfx/background_infoWindow.png").Size);
            _sfFrame.Blit(SurfaceManager.GetSurface("gfx/background_infoWindow.png"));
            _rctFrame = new Rectangle(new Point(100, 50), _sfFrame.Size);

            //Screen drawing
            _lblTitle.Location = new Point(0, 15);
            _lblTitle.Size = _rctFrame.Size;
            _lblTitle.Init();
            _sfFrame.Blit(_lblTitle.Surface, _lblTitle.Location);

            //Buttons on the right
            _btnConfigTracklist.Init();
            _btnConfigTracklist.X = _rctFrame.Right + 10;
            _btnConfigTracklist.Y = _rctFrame.Top + 40;
            //---
            _btnConfigGame.Init();
            _btnConfigGame.X = _rctFrame.Right + 10;
            _btnConfigGame.Y = _btnConfigTracklist.Bottom + 10;
            //---
            _btnConfigChallenge.Init();
            _btnConfigChallenge.X = _rctFrame.Right + 10;
            _btnConfigChallenge.Y = _btnConfigGame.Bottom + 10;

            //Validate buttons at the bottom
            _btnValidate.Init();
            // Validate sits 10 pixels in from the frame's bottom-right corner, and Cancel 10
            // pixels in from its bottom-left.
            _btnValidate.X = _rctFrame.Right - 10 - _btnValidate.Width;
            _btnValidate.Y = _rctFrame.Bottom - 10 - _btnValidate.Height;
            _btnCancel.Init();
            _btnCancel.X = _rctFrame.Left + 10;
            _btnCancel.Y = _rctFrame.Bottom - 10 - _btnCancel.Height;

            //Categories
            _lblCategories.X = 15;
            // Every row label is 230 by 32 at frame X 15. Each SetCategory call stores its Y, and
            // the next row is computed from it.
            _lblCategories.Size = new Size(230, 32);
            _lblPropositions.Size = new Size(65, 32);

            //Own Tracklist
            _lblCategories.Bold = true;
            _lblCategories.Underline = true;
            _lblCategories.TextAlignment = TextAlignment.CenterLeft;
            SetCategory(70, LanguageManager.Get("CFC_OwnTracks"));
            //GoodAnswer
            _lblCategories.Bold = false;
            _lblCategories.Underline = false;
            _lblCategories.TextAlignment = TextAlignment.CenterRight;
            // Rows step down by the label height: the header sits at 70, the good-answer row at
            // 102 and the bad-answer row at 134, all in frame coordinates.
            SetCategory(_lblCategories.Y + _lblCategories.Height, LanguageManager.Get("CFC_GoodAnswer") + " :");
            _txtOwnGoodAnswer.Init();
            // With the row at 102 and the label's right edge at 245 (15 + 230), the box lands at
            // screen (355, 155), from 100 + 245 + 10 and 50 + 102 + 3. The 3 roughly centres the
            // 26-pixel box in the 32-pixel row.
            _txtOwnGoodAnswer.Location = new Point(_rctFrame.X + _lblCategories.Right + 10, _rctFrame.Y + _lblCategories.Y + 3);
            // The unit label goes back into frame coordinates: the box's right edge 387, minus
            // 100, plus 5 gives X 292.
            SetProposition(_txtOwnGoodAnswer.Right - _rctFrame.X + 5, _lblCategories.Y, LanguageManager.Get("CFC_GoodAnswerUnit"));
            //BadAnswer
            SetCategory(_lblCategories.Y + _lblCategories.Height, LanguageManager.Get("CFC_BadAnswer") + " :");
            _txtOwnBadAnswer.Init();
            _txtOwnBadAnswer.Location = new Point(_rctFrame.X + _lblCategories.Right + 10, _rctFrame.Y + _lblCategories.Y + 3);
            SetProposition(_txtOwnBadAnswer.Right - _rctFrame.X + 5, _lblCategories.Y, LanguageManager.Get("CFC_BadAnswerUnit"));

            //Other Tracklist
            _lblCategories.Bold = true;
            _lblCategories.Underline = true;
            _lblCategories.TextAlignment = TextAlignment.CenterLeft;
            // Skipping two row heights plus 10 pixels leaves a gap: 134 + 64 + 10 puts this header
            // at 208 and its rows at 240 and 272.
            SetCategory(_lblCategories.Y + _lblCategories.Height * 2 + 10, LanguageManager.Get("CFC_OtherTracks") + " :");
            //GoodAnswer
            _lblCategories.Bold = false;
            _lblCategories.Underline = false;
            _lblCategories.TextAlignment = TextAlignment.CenterRight;
            SetCategory(_lblCategories.Y + _lblCategories.Height, LanguageManager.Get("CFC_GoodAnswer") + " :");
            _txtOtherGoodAnswer.Init();
            _txtOtherGoodAnswer.Location = new Point(_rctFrame.X + _lblCategories.Right + 10, _rctFrame.Y + _lblCategories.Y + 3);
            SetProposition(_txtOtherGoodAnswer.Right - _rctFrame.X + 5, _lblCategories.Y, LanguageManager.Get("CFC_GoodAnswerUnit"));
            //BadAnswer
            SetCategory(_lblCategories.Y + _lblCategories.Height, LanguageManager.Get("CFC_BadAnswer") + " :");
            _txtOtherBadAnswer.Init();
            _txtOtherBadAnswer.Location = new Point(_rctFrame.X + _lblCategories.Right + 10, _rctFrame.Y + _lblCategories.Y + 3);
            SetProposition(_txtOtherBadAnswer.Right - _rctFrame.X + 5, _lblCategories.Y, LanguageManager.Get("CFC_BadAnswerUnit"));
        }

        #region Transition

        /// <summary>
        /// An empty box keeps the value it had when the screen opened.
        /// </summary>
        private void SaveConfig()
        {
            int iValue;
            // Text that TryParse rejects also leaves the old value in place. The values go only
            // into GameManager's memory; Validate is what persists them.
            if (int.TryParse(_txtOwnGoodAnswer.Text, out iValue)) GameManager.GainOwnTrack = iValue;
            if (int.TryParse(_txtOwnBadAnswer.Text, out iValue)) GameManager.LossOwnTrack = iValue;
            if (int.TryParse(_txtOtherGoodAnswer.Text, out iValue)) GameManager.GainOtherTrack = iValue;
            if (int.TryParse(_txtOtherBadAnswer.Text, out iValue)) GameManager.LossOtherTrack = iValue;
        }

        /// <summary>
        /// Saves the boxes first so the edited values survive a tab switch.
        /// </summary>
        public void ChangeToTracklist()
        {
            SaveConfig();
            GameStateManager.ChangeState(new GS_ConfigurationTracklist(_gsPrevious));
        }

        public void ChangeToGame()
        {
            SaveConfig();
            GameStateManager.ChangeState(new GS_ConfigurationGame(_gsPrevious));
        }

        /// <summary>
        /// Persists the configuration and goes to the main menu, not to _gsPrevious.
        /// </summary>
        public void Validate()
        {
            SaveConfig();
            GameManager.SaveConfiguration();
            GameStateManager.ChangeState(new GS_MenuMain());
        }

        /// <summary>
        /// Box contents are not saved here; the configuration is reloaded through GameManager
        /// before returning to _gsPrevious.
        /// </summary>
        public void Cancel()
        {
            GameManager.LoadConfiguration();
            GameStateManager.ChangeState(_gsPrevious);
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Renders the shared category label at frame row y in its current style and draws it into
        /// the frame. The label keeps y, so callers place the next row from it.
        /// </summary>
        private void SetCategory(int y, string text)
        {
            _lblCategories.Y = y;
            _lblCategories.Text = text;
            _lblCategories.Init();
            _sfFrame.Blit(_lblCategories.Surface, _lblCategories.Location);
        }

        /// <summary>
        /// Draws a unit text to the right of a box in frame coordinates, reusing one label for all
        /// four units.
        /// </summary>
        private void SetProposition(int x, int y, string text)
        {
            _lblPropositions.Location = new Point(x, y);
            _lblPropositions.Text = text;
            _lblPropositions.Init();
            _sfFrame.Blit(_lblPropositions.Surface, _lblPropositions.Location);
        }

        #endregion

        #endregion
    }
}
