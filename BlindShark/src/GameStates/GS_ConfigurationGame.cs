/*
 * Shows and edits the game settings (answer time limit, points won on a good answer, points lost
 * on a bad one, listening time) as one page among the configuration screens. The constructor
 * builds the widgets and fills the text boxes from GameManager. Init must run before Draw, since
 * it builds the frame surface that Draw blits and places every widget. Click handlers copy the box
 * values back to GameManager before moving to a sibling page or the main menu; Cancel instead
 * reloads the configuration and returns to the previous state.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

using SdlDotNet.Core;
using SdlDotNet.Graphics;
using SdlDotNet.Graphics.Sprites;
using SdlDotNet.Input;

using BlindShark.Widgets;

namespace BlindShark.GameStates
{
    public class GS_ConfigurationGame : GameState
    {
        #region Attributes
        /// <summary>
        /// State that Cancel returns to; it is also passed unchanged to the tracklist and challenge
        /// pages when switching to them.
        /// </summary>
        private GameState _gsPrevious;

        /// <summary>
        /// Copy of the window image with the title and every row label blitted into it by Init;
        /// null before Init and after CleanUp.
        /// </summary>
        private Surface _sfFrame;

        private string _sFont;

        /// <summary>
        /// Screen rectangle of the frame, placed at (100, 50) by Init; buttons and text boxes are
        /// positioned from its edges in screen coordinates.
        /// </summary>
        private Rectangle _rctFrame;

        private Button _btnConfigTracklist;
        private Button _btnConfigGame;
        private Button _btnConfigChallenge;
        private Button _btnValidate;
        private Button _btnCancel;

        private Label _lblTitle;
        /// <summary>
        /// This label and _lblCategories are each reused for every row: each use re-renders the
        /// label and blits it into _sfFrame, so only those painted copies stay visible.
        /// </summary>
        private Label _lblPropositions;
        private Label _lblCategories;

        /// <summary>
        /// SaveConfig reads these four boxes' Text back into GameManager.
        /// </summary>
        private TextBox _txtAnswerDelay;
        private TextBox _txtGoodAnswer;
        private TextBox _txtBadAnswer;
        private TextBox _txtListeningDelay;
        #endregion

        #region Constructors
        public GS_ConfigurationGame(GameState previous)
        {
            _gsPrevious = previous;

            _sFont = "fonts/Fertigo_17b.otf";

            // Label.DefaultFont is a static setting, so it is assigned before the labels below are
            // built.
            Label.DefaultFont = _sFont;

            // Titre
            _lblTitle = new Label(LanguageManager.Get("CFG_Title"), 36, Color.OrangeRed, TextAlignment.TopMiddle);
            _lblTitle.Underline = true;

            // Texte d'informations
            _lblPropositions = new Label("", 20, Color.Orange, TextAlignment.CenterLeft);
            _lblCategories = new Label("", 22, Color.Orange, TextAlignment.CenterRight);

            _btnConfigTracklist = new Button("gfx/buttons1.jpg", true);
            _btnConfigTracklist.Click += new Button.ClickEvent(ChangeToTracklist);

            _btnConfigTracklist.Font = _sFont;
            _btnConfigTracklist.TextColor = Color.Orange;
            _btnConfigTracklist.TextSize = 20;
            _btnConfigTracklist.Text = LanguageManager.Get("CF_Tracklist");

            // This page's own button uses a different image, is disabled, has brown text and gets
            // no Click handler, unlike the navigation buttons.
            _btnConfigGame = new Button("gfx/buttons2.jpg",false);
            _btnConfigGame.Enabled = false;

            _btnConfigGame.Font = _sFont;
            _btnConfigGame.TextColor = Color.SaddleBrown;
            _btnConfigGame.TextSize = 20;
            _btnConfigGame.Text = LanguageManager.Get("CF_Game");

            _btnConfigChallenge = new Button("gfx/buttons1.jpg", true);
            _btnConfigChallenge.Click += new Button.ClickEvent(ChangeToChallenge);

            _btnConfigChallenge.Font = _sFont;
            _btnConfigChallenge.TextColor = Color.Orange;
            _btnConfigChallenge.TextSize = 20;
            _btnConfigChallenge.Text = LanguageManager.Get("CF_Challenge");

            _btnValidate = new Button("gfx/buttons1.jpg", true);
            _btnValidate.Click += new Button.ClickEvent(Validate);

            _btnValidate.Font = _sFont;
            _btnValidate.TextColor = Color.Orange;
            _btnValidate.TextSize = 20;
            _btnValidate.Text = LanguageManager.Get("CF_Validate");

            _btnCancel = new Button("gfx/buttons1.jpg", true);
            _btnCancel.Click += new Button.ClickEvent(Cancel);

            _btnCancel.Font = _sFont;
            _btnCancel.TextColor = Color.Orange;
            _btnCancel.TextSize = 20;
            _btnCancel.Text = LanguageManager.Get("CF_Cancel");

            // The four boxes share the same size, font, numeric-only rule and three-character
            // limit; only their starting value differs.
            _txtAnswerDelay = new TextBox();
            _txtAnswerDelay.Size = new Size(32, 26);
            _txtAnswerDelay.FontFile = _sFont;
            _txtAnswerDelay.FontSize = 18;
            _txtAnswerDelay.OnlyNumeric = true;
            _txtAnswerDelay.MaxLength = 3;
            _txtAnswerDelay.Text = GameManager.AnsweringTimeLimit.ToString();

            _txtGoodAnswer = new TextBox();
            _txtGoodAnswer.Size = new Size(32, 26);
            _txtGoodAnswer.FontFile = _sFont;
            _txtGoodAnswer.FontSize = 18;
            _txtGoodAnswer.OnlyNumeric = true;
            _txtGoodAnswer.MaxLength = 3;
            _txtGoodAnswer.Text = GameManager.GainOnGoodAnswer.ToString();

            _txtBadAnswer = new TextBox();
            _txtBadAnswer.Size = new Size(32, 26);
            _txtBadAnswer.FontFile = _sFont;
            _txtBadAnswer.FontSize = 18;
            _txtBadAnswer.OnlyNumeric = true;
            _txtBadAnswer.MaxLength = 3;
            _txtBadAnswer.Text = GameManager.LossOnBadAnswer.ToString();

            _txtListeningDelay = new TextBox();
            _txtListeningDelay.Size = new Size(32, 26);
            _txtListeningDelay.FontFile = _sFont;
            _txtListeningDelay.FontSize = 18;
            _txtListeningDelay.OnlyNumeric = true;
            _txtListeningDelay.MaxLength = 3;
            // Unlimited listening is shown as 0, and SaveConfig turns a 0 back into unlimited, so
            // both settings round-trip through this one box.
            _txtListeningDelay.Text = (GameManager.LimitedListening ? GameManager.ListeningTime.ToString() : "0");
        }
        #endregion

        #region Methods
        /// <summary>
        /// The frame is blitted first so that widgets over it (Validate and Cancel in its bottom
        /// corners, the text boxes in its rows) appear on top. Labels need no blit here because
        /// Init painted them into _sfFrame.
        /// </summary>
        public void Draw()
        {
            // On affiche le cadre (le décor)
            ScreenManager.MainScreen.Blit(_sfFrame, _rctFrame.Location);

            ScreenManager.MainScreen.Blit(_btnConfigTracklist.Surface, _btnConfigTracklist.Location);
            ScreenManager.MainScreen.Blit(_btnConfigGame.Surface, _btnConfigGame.Location);
            ScreenManager.MainScreen.Blit(_btnConfigChallenge.Surface, _btnConfigChallenge.Location);
            ScreenManager.MainScreen.Blit(_btnValidate.Surface, _btnValidate.Location);
            ScreenManager.MainScreen.Blit(_btnCancel.Surface, _btnCancel.Location);

            // Les TextBox
            ScreenManager.MainScreen.Blit(_txtAnswerDelay.Surface, _txtAnswerDelay.Location);
            ScreenManager.MainScreen.Blit(_txtGoodAnswer.Surface, _txtGoodAnswer.Location);
            ScreenManager.MainScreen.Blit(_txtBadAnswer.Surface, _txtBadAnswer.Location);
            ScreenManager.MainScreen.Blit(_txtListeningDelay.Surface, _txtListeningDelay.Location);

        }

        public void CleanUp()
        {
            _sfFrame = null;
            _btnConfigTracklist.CleanUp();
            _btnConfigGame.CleanUp();
            _btnConfigChallenge.CleanUp();
            _btnValidate.CleanUp();
            _btnCancel.CleanUp();
            _txtAnswerDelay.CleanUp();
            _txtGoodAnswer.CleanUp();
            _txtBadAnswer.CleanUp();
            _txtListeningDelay.CleanUp();

            // Events.Remove() empties the SDL event queue, so input left over from this screen is
            // not handled by the next state.
            Events.Remove();
        }

        /// <summary>
        /// Each event taken by Events.Poll is offered to every button and text box in turn until
        /// the queue is empty. A click handler may change the state while this loop is still
        /// running.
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

                _txtAnswerDelay.HandleEvents();
                _txtGoodAnswer.HandleEvents();
                _txtBadAnswer.HandleEvents();
                _txtListeningDelay.HandleEvents();
            }
        }

        /// <summary>
        /// Nothing on this screen changes over time; all work happens in the event handlers.
        /// </summary>
        public void Update()
        {
        }

        public void Init()
        {
            // The background is drawn to the main screen once here, not in Draw, which only
            // repaints the frame and widgets over it.
            ScreenManager.MainScreen.Blit(SurfaceManager.GetSurface("gfx/background.png"));

            // A new surface is filled from the window image, so the later label blits touch only
            // this copy and not the surface SurfaceManager returns.
            _sfFrame = new Surface(SurfaceManager.GetSurface("gfx/background_infoWindow.png").Size);
            _sfFrame.Blit(SurfaceManager.GetSurface("gfx/background_infoWindow.png"));

            _rctFrame = new Rectangle(new Point(100, 50), _sfFrame.Size);

            // Ajout du titre sur le cadre
            _lblTitle.Location = new Point(0, 15);
            // The title spans the full frame width so that TopMiddle alignment centres it; its
            // location is relative to _sfFrame, into which it is blitted.
            _lblTitle.Size = _rctFrame.Size;
            _lblTitle.Init();

            _sfFrame.Blit(_lblTitle.Surface, _lblTitle.Location);

            // Boutons style de config

            _btnConfigTracklist.Init();
            // Navigation buttons sit 10 px right of the frame, the first 40 px below its top and
            // each next one 10 px below the previous Bottom.
            _btnConfigTracklist.X = _rctFrame.Right + 10;
            _btnConfigTracklist.Y = _rctFrame.Top + 40;

            _btnConfigGame.Init();
            _btnConfigGame.X = _rctFrame.Right + 10;
            _btnConfigGame.Y = _btnConfigTracklist.Bottom + 10;

            _btnConfigChallenge.Init();
            _btnConfigChallenge.X = _rctFrame.Right + 10;
            _btnConfigChallenge.Y = _btnConfigGame.Bottom + 10;

            _btnValidate.Init();
            // Validate's right edge sits 10 px inside the frame's right edge and its bottom 10 px
            // above the frame's bottom; Cancel mirrors this at the left.
            _btnValidate.X = _rctFrame.Right - 10 - _btnValidate.Width;
            _btnValidate.Y = _rctFrame.Bottom - 10 - _btnValidate.Height;

            _btnCancel.Init();
            _btnCancel.X = _rctFrame.Left + 10;
            _btnCancel.Y = _rctFrame.Bottom - 10 - _btnCancel.Height;

            // Texte
            _lblCategories.X = 15;
            _lblCategories.Size = new Size(230, 32);
            _lblPropositions.Size = new Size(65, 32);

            // With the 32 px label height, rows land at Y 70, 144 (70+64+10), 176 (144+32) and 250
            // (176+64+10). Each SetCategory must run before its box is placed, since the box reads
            // _lblCategories.Y and Right.
            SetCategory(70, LanguageManager.Get("CFG_AnswerDelay") + " :");
            _txtAnswerDelay.Init();
            // The box sits 10 px right of the category label and 3 px below its top, moved to
            // screen space by adding the frame origin.
            _txtAnswerDelay.Location = new Point(_rctFrame.X + _lblCategories.Right + 10, _rctFrame.Y + _lblCategories.Y + 3);
            // The unit label starts 5 px after the box's right edge, converted back to frame
            // coordinates.
            SetProposition(_txtAnswerDelay.Right - _rctFrame.X + 5,
                _lblCategories.Y, LanguageManager.Get("CFG_AnswerDelayUnit"));

            SetCategory(_lblCategories.Y + _lblCategories.Height * 2 + 10, LanguageManager.Get("CFG_GoodAnswer") + " :");
            _txtGoodAnswer.Init();
            _txtGoodAnswer.Location = new Point(_rctFrame.X + _lblCategories.Right + 10, _rctFrame.Y + _lblCategories.Y + 3);
            SetProposition(_txtGoodAnswer.Right - _rctFrame.X + 5,
                _lblCategories.Y, LanguageManager.Get("CFG_GoodAnswerUnit"));

            // Unlike the other rows, this one is only a single label height below the previous
            // row.
            SetCategory(_lblCategories.Y + _lblCategories.Height, LanguageManager.Get("CFG_BadAnswer") + " :");
            _txtBadAnswer.Init();
            _txtBadAnswer.Location = new Point(_rctFrame.X + _lblCategories.Right + 10, _rctFrame.Y + _lblCategories.Y + 3);
            SetProposition(_txtBadAnswer.Right - _rctFrame.X + 5,
                _lblCategories.Y, LanguageManager.Get("CFG_BadAnswerUnit"));

            SetCategory(_lblCategories.Y + _lblCategories.Height * 2 + 10, LanguageManager.Get("CFG_ListeningDelay") + " :");
            _txtListeningDelay.Init();
            _txtListeningDelay.Location = new Point(_rctFrame.X + _lblCategories.Right + 10, _rctFrame.Y + _lblCategories.Y + 3);
            SetProposition(_txtListeningDelay.Right - _rctFrame.X + 5,
                _lblCategories.Y, LanguageManager.Get("CFG_ListeningDelayUnit"));
        }

        /// <summary>
        /// Writes only to GameManager's in-memory values; Validate is the caller that also calls
        /// SaveConfiguration.
        /// </summary>
        private void SaveConfig()
        {
            // An empty box keeps the value it had when the screen opened; OnlyNumeric and
            // MaxLength 3 keep other values between 0 and 999.
            int iValue;
            if (int.TryParse(_txtAnswerDelay.Text, out iValue)) GameManager.AnsweringTimeLimit = iValue;
            if (int.TryParse(_txtGoodAnswer.Text, out iValue)) GameManager.GainOnGoodAnswer = iValue;
            if (int.TryParse(_txtBadAnswer.Text, out iValue)) GameManager.LossOnBadAnswer = iValue;
            if (int.TryParse(_txtListeningDelay.Text, out iValue)) GameManager.ListeningTime = iValue;
            // A listening time of 0 means unlimited: a box holding "0" gives false, "30" gives
            // true.
            GameManager.LimitedListening = (GameManager.ListeningTime != 0);
        }

        public void ChangeToTracklist()
        {
            // The edits are stored in GameManager before leaving, so they are held there while the
            // other page is shown.
            SaveConfig();
            GameStateManager.ChangeState(new GS_ConfigurationTracklist(_gsPrevious));
        }
        public void ChangeToChallenge()
        {
            SaveConfig();
            GameStateManager.ChangeState(new GS_ConfigurationChallenge(_gsPrevious));
        }
        /// <summary>
        /// Persists the settings, then goes to the main menu rather than to _gsPrevious.
        /// </summary>
        public void Validate()
        {
            SaveConfig();
            GameManager.SaveConfiguration();
            GameStateManager.ChangeState(new GS_MenuMain());
        }
        public void Cancel()
        {
            // SaveConfig is not called, so the boxes' contents are dropped; LoadConfiguration runs
            // before returning to _gsPrevious.
            GameManager.LoadConfiguration();
            GameStateManager.ChangeState(_gsPrevious);
        }

        /// <summary>
        /// Moves the shared category label to frame-local y, calls Init after setting Text and
        /// before reading Surface, and paints the result into _sfFrame.
        /// </summary>
        private void SetCategory(int y, string text)
        {
            _lblCategories.Y = y;
            _lblCategories.Text = text;
            _lblCategories.Init();
            _sfFrame.Blit(_lblCategories.Surface, _lblCategories.Location);
        }
        /// <summary>
        /// Same as SetCategory for the unit label, with an explicit x taken from the matching text
        /// box.
        /// </summary>
        private void SetProposition(int x, int y, string text)
        {
            _lblPropositions.Location = new Point(x, y);
            _lblPropositions.Text = text;
            _lblPropositions.Init();
            _sfFrame.Blit(_lblPropositions.Surface, _lblPropositions.Location);
        }
        #endregion
    }
}
