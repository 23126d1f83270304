/*
 * Runs the tracklist settings screen. The constructor reads the current GameManager values into
 * three single-choice checkbox groups (track randomizing, clue display, start position) and three
 * numeric text boxes. Init lays the widgets out and bakes all static text into a frame surface,
 * while Draw, HandleEvents and CleanUp serve the game loop. Each checkbox's ChangeValue handler
 * unchecks and re-enables the other boxes of its group. Leaving through the game or challenge
 * tabs, or through Validate, first writes the widgets back into GameManager via SaveConfig; only
 * Validate then saves the configuration, while Cancel reloads it.
 */
using System;
using System.Drawing;
using System.Collections.Generic;

using SdlDotNet.Core;
using SdlDotNet.Graphics;
using SdlDotNet;
using SdlDotNet.Graphics.Primitives;
using SdlDotNet.Input;

using BlindShark.Widgets;

namespace BlindShark.GameStates
{
    /// <summary>
    /// Passes the state it was opened from on to the sibling configuration screens, so they receive
    /// that same return target rather than this screen.
    /// </summary>
    public class GS_ConfigurationTracklist : GameState
    {
        private const string CHECKBOX_FILE = "gfx/checkBoxes.jpg";
		
		#region Members
		
        /// <summary>
        /// State shown again by Cancel and handed on unchanged when switching to the game or
        /// challenge configuration screens.
        /// </summary>
        private GameState _gsPrevious;
        /// <summary>
        /// Frame background with the title, category and option texts blitted onto it once in Init;
        /// widgets are drawn separately on top each frame. Null until Init and again after CleanUp.
        /// </summary>
        private Surface _sfFrame;

        private string _sFont;

        /// <summary>
        /// Screen placement of the frame. Widget positions are screen coordinates, while text
        /// blitted onto _sfFrame uses coordinates relative to this rectangle's corner.
        /// </summary>
        private Rectangle _rctFrame;

        #region Widgets

        private Button _btnConfigTracklist;
        private Button _btnConfigGame;
        private Button _btnConfigChallenge;
        private Button _btnValidate;
        private Button _btnCancel;

        private CheckBox _chkRandomizeNever;
        private CheckBox _chkRandomizeAlways;
        private CheckBox _chkRandomizeTracklist;

        private CheckBox _chkClueYes;
        private CheckBox _chkClueNo;

        private CheckBox _chkStartBeginning;
        private CheckBox _chkStartMiddle;

        private Label _lblTitle;
        private Label _lblPropositions;
        private Label _lblCategories;

        private TextBox _txtClueDelay;

        private TextBox _txtStartLimitMin;
        private TextBox _txtStartLimitMax;

        #endregion
		
		#endregion
		
		#region Life and Death

        public GS_ConfigurationTracklist(GameState previous)
        {
            _gsPrevious = previous;

            _sFont = @"fonts/Fertigo_17b.otf";

            // Sets the static default font for every Label created afterwards, not only the ones
            // on this screen.
            Label.DefaultFont = _sFont;

            _lblTitle = new Label(LanguageManager.Get("CFT_Title"), 36, Color.OrangeRed, TextAlignment.TopMiddle);
            _lblTitle.Underline = true;

            // These two labels are reused: SetCategory and SetProposition move and re-render them
            // for each line of text, and Init reads their last position to place the next widget.
            _lblPropositions = new Label("", 20, Color.Orange, TextAlignment.CenterLeft);
            _lblCategories = new Label("", 22, Color.Orange, TextAlignment.CenterRight);

            // The tab for this screen is disabled and uses a different image from the other
            // buttons, marking it as the current page.
            _btnConfigTracklist = new Button("gfx/buttons2.jpg", false);
            _btnConfigTracklist.Enabled = false;
            _btnConfigTracklist.Font = _sFont;
            _btnConfigTracklist.TextColor = Color.SaddleBrown;
            _btnConfigTracklist.TextSize = 20;
            _btnConfigTracklist.Text = LanguageManager.Get("CF_Tracklist");

            _btnConfigGame = new Button("gfx/buttons1.jpg", true);
            _btnConfigGame.Click += ChangeToGame;
            _btnConfigGame.Font = _sFont;
            _btnConfigGame.TextColor = Color.Orange;
            _btnConfigGame.TextSize = 20;
            _btnConfigGame.Text = LanguageManager.Get("CF_Game");

            _btnConfigChallenge = new Button("gfx/buttons1.jpg", true);
            _btnConfigChallenge.Click += ChangeToChallenge;
            _btnConfigChallenge.Font = _sFont;
            _btnConfigChallenge.TextColor = Color.Orange;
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

            // Each group starts with the box matching the stored setting checked and disabled, so
            // the chosen option cannot be clicked off; the handlers below move that state when
            // another box is chosen.
            _chkRandomizeNever = new CheckBox(CHECKBOX_FILE);
            _chkRandomizeNever.Checked = GameManager.RandomizedList == GameManager.RandomChoice.Never;
            _chkRandomizeNever.Enabled = (!_chkRandomizeNever.Checked);
            _chkRandomizeNever.ChangeValue += ChangeValRandomizeNever;

            _chkRandomizeAlways = new CheckBox(CHECKBOX_FILE);
            _chkRandomizeAlways.Checked = GameManager.RandomizedList == GameManager.RandomChoice.Always;
            _chkRandomizeAlways.Enabled = (!_chkRandomizeAlways.Checked);
            _chkRandomizeAlways.ChangeValue += ChangeValRandomizeAlways;

            _chkRandomizeTracklist = new CheckBox(CHECKBOX_FILE);
            _chkRandomizeTracklist.Checked = GameManager.RandomizedList == GameManager.RandomChoice.TracklistChoice;
            _chkRandomizeTracklist.Enabled = (!_chkRandomizeTracklist.Checked);
            _chkRandomizeTracklist.ChangeValue += ChangeValRandomizeTracklist;

            _chkClueNo = new CheckBox(CHECKBOX_FILE);
            _chkClueNo.Checked = GameManager.ClueDisplayChoice == GameManager.ClueDisplay.Never;
            _chkClueNo.Enabled = (!_chkClueNo.Checked);
            _chkClueNo.ChangeValue += ChangeValClueNo;

            _chkClueYes = new CheckBox(CHECKBOX_FILE);
            // Anything other than Never counts as showing clues; whether it is Always or AfterTime
            // is recomputed from the delay value in SaveConfig.
            _chkClueYes.Checked = !(GameManager.ClueDisplayChoice == GameManager.ClueDisplay.Never);
            _chkClueYes.Enabled = (!_chkClueYes.Checked);
            _chkClueYes.ChangeValue += ChangeValClueYes;

            _chkStartBeginning = new CheckBox(CHECKBOX_FILE);
            // RandomStart false means starting from the beginning, so the two start boxes are set
            // as each other's negation.
            _chkStartBeginning.Checked = !GameManager.RandomStart;
            _chkStartBeginning.Enabled = (!_chkStartBeginning.Checked);
            _chkStartBeginning.ChangeValue += ChangeValStartBeginning;

            _chkStartMiddle = new CheckBox(CHECKBOX_FILE);
            _chkStartMiddle.Checked = GameManager.RandomStart;
            _chkStartMiddle.Enabled = (!_chkStartMiddle.Checked);
            _chkStartMiddle.ChangeValue += ChangeValStartMiddle;

            _txtClueDelay = new TextBox();
            _txtClueDelay.Size = new Size(32, 26);
            _txtClueDelay.FontFile = _sFont;
            _txtClueDelay.FontSize = 18;
            _txtClueDelay.OnlyNumeric = true;
            // Two digits with numeric-only input keep the value between 0 and 99.
            _txtClueDelay.MaxLength = 2;
            _txtClueDelay.Text = GameManager.ClueDisplayValue.ToString();

            _txtStartLimitMin = new TextBox();
            _txtStartLimitMin.Size = new Size(32, 26);
            _txtStartLimitMin.FontFile = _sFont;
            _txtStartLimitMin.FontSize = 18;
            _txtStartLimitMin.OnlyNumeric = true;
            _txtStartLimitMin.MaxLength = 2;
            _txtStartLimitMin.Text = GameManager.RndStartLimitMin.ToString();

            _txtStartLimitMax = new TextBox();
            _txtStartLimitMax.Size = new Size(32, 26);
            _txtStartLimitMax.FontFile = _sFont;
            _txtStartLimitMax.FontSize = 18;
            _txtStartLimitMax.OnlyNumeric = true;
            _txtStartLimitMax.MaxLength = 2;
            _txtStartLimitMax.Text = GameManager.RndStartLimitMax.ToString();
        }
		
		#endregion
		
		#region GameState Methods
        
        /// <summary>
        /// Blits the prepared frame first so every widget overlays it.
        /// </summary>
        public void Draw()
        {
            // Frame
            ScreenManager.MainScreen.Blit(_sfFrame, _rctFrame.Location);

            // Button
            ScreenManager.MainScreen.Blit(_btnConfigTracklist.Surface, _btnConfigTracklist.Location);
            ScreenManager.MainScreen.Blit(_btnConfigGame.Surface, _btnConfigGame.Location);
            ScreenManager.MainScreen.Blit(_btnConfigChallenge.Surface, _btnConfigChallenge.Location);
            ScreenManager.MainScreen.Blit(_btnValidate.Surface, _btnValidate.Location);
            ScreenManager.MainScreen.Blit(_btnCancel.Surface, _btnCancel.Location);

            // Checkbox
            ScreenManager.MainScreen.Blit(_chkRandomizeNever.Surface, _chkRandomizeNever.Location);
            ScreenManager.MainScreen.Blit(_chkRandomizeAlways.Surface, _chkRandomizeAlways.Location);
            ScreenManager.MainScreen.Blit(_chkRandomizeTracklist.Surface, _chkRandomizeTracklist.Location);

            ScreenManager.MainScreen.Blit(_chkClueNo.Surface, _chkClueNo.Location);
            ScreenManager.MainScreen.Blit(_chkClueYes.Surface, _chkClueYes.Location);

            ScreenManager.MainScreen.Blit(_chkStartBeginning.Surface, _chkStartBeginning.Location);
            ScreenManager.MainScreen.Blit(_chkStartMiddle.Surface, _chkStartMiddle.Location);

            //TextBox
            ScreenManager.MainScreen.Blit(_txtClueDelay.Surface, _txtClueDelay.Location);
            ScreenManager.MainScreen.Blit(_txtStartLimitMin.Surface, _txtStartLimitMin.Location);
            ScreenManager.MainScreen.Blit(_txtStartLimitMax.Surface, _txtStartLimitMax.Location);
        }

        /// <summary>
        /// Drops the frame surface, which Init recreates, and releases each widget.
        /// </summary>
        public void CleanUp()
        {
            _sfFrame = null;

            _btnConfigTracklist.CleanUp();
            _btnConfigGame.CleanUp();
            _btnConfigChallenge.CleanUp();
            _btnValidate.CleanUp();
            _btnCancel.CleanUp();

            _chkRandomizeNever.CleanUp();
            _chkRandomizeAlways.CleanUp();
            _chkRandomizeTracklist.CleanUp();

            _chkClueNo.CleanUp();
            _chkClueYes.CleanUp();

            _chkStartBeginning.CleanUp();
            _chkStartMiddle.CleanUp();
            
            _txtClueDelay.CleanUp();
            _txtStartLimitMin.CleanUp();
            _txtStartLimitMax.CleanUp();

            Events.Remove();
        }
        
        /// <summary>
        /// Drains the SDL event queue, calling every widget's HandleEvents once per polled event.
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

                _chkRandomizeNever.HandleEvents();
                _chkRandomizeAlways.HandleEvents();
                _chkRandomizeTracklist.HandleEvents();

                _chkClueNo.HandleEvents();
                _chkClueYes.HandleEvents();

                _chkStartBeginning.HandleEvents();
                _chkStartMiddle.HandleEvents();

                _txtClueDelay.HandleEvents();
                _txtStartLimitMin.HandleEvents();
                _txtStartLimitMax.HandleEvents();
            }
        }
        
        public void Update()
        {
            
        }
        
        /// <summary>
        /// Order matters here: the frame must exist before any SetCategory or SetProposition call
        /// blits onto it, and each widget is placed from the label positions left by the call just
        /// before it.
        /// </summary>
        public void Init()
        {
            ScreenManager.MainScreen.Blit(SurfaceManager.GetSurface("gfx/background.png"));

            // A fresh surface is built and the background copied into it, so text blitted here
            // goes onto this screen's own copy rather than the surface returned by SurfaceManager.
            _sfFrame = new Surface(SurfaceManager.GetSurface("gfx/background_infoWindow.png").Size);
            _sfFrame.Blit(SurfaceManager.GetSurface("gfx/background_infoWindow.png"));

            // Frame at (100, 50) on screen; the tab buttons use Right + 10, e.g. a 500-wide frame
            // puts them at x = 610.
            _rctFrame = new Rectangle(new Point(100, 50), _sfFrame.Size);

            // Frame-relative position because the title is blitted onto the frame; spanning the
            // frame's width lets TopMiddle alignment center it.
            _lblTitle.Location = new Point(0, 15);
            _lblTitle.Size = _rctFrame.Size;
            _lblTitle.Init();
            
            _sfFrame.Blit(_lblTitle.Surface, _lblTitle.Location);

            _btnConfigTracklist.Init();
            _btnConfigTracklist.X = _rctFrame.Right + 10;
            _btnConfigTracklist.Y = _rctFrame.Top + 40;

            _btnConfigGame.Init();
            _btnConfigGame.X = _rctFrame.Right + 10;
            _btnConfigGame.Y = _btnConfigTracklist.Bottom + 10;

            _btnConfigChallenge.Init();
            _btnConfigChallenge.X = _rctFrame.Right + 10;
            _btnConfigChallenge.Y = _btnConfigGame.Bottom + 10;

            _btnValidate.Init();
            // Validate sits in the frame's bottom-right corner and Cancel bottom-left, each with a
            // 10-pixel margin, placed after Init and before their Width and Height are read.
            _btnValidate.X = _rctFrame.Right - 10 - _btnValidate.Width;
            _btnValidate.Y = _rctFrame.Bottom - 10 - _btnValidate.Height;

            _btnCancel.Init();
            _btnCancel.X = _rctFrame.Left + 10;
            _btnCancel.Y = _rctFrame.Bottom - 10 - _btnCancel.Height;

            // Category labels are right-aligned in a 280-wide box starting 15 px into the frame,
            // so their Right edge (295) plus 10 is the column where the controls begin.
            _lblCategories.X = 15;
            _lblCategories.Size = new Size(280, 32);
            _lblPropositions.Size = new Size(65, 32);

            // Category Y values are frame-relative and each is derived from the previous
            // category's Y. With a 32-pixel label height the clue section starts at 70 + 4 * 32 +
            // 10 = 208, leaving room for the three randomize rows.
            SetCategory(70, LanguageManager.Get("CFT_RandomizeTracks") + " :");
            _chkRandomizeNever.Init();
            // Widgets take screen coordinates, so the frame offset is added back to the label's
            // frame-relative position.
            _chkRandomizeNever.Location = new Point(_rctFrame.X + _lblCategories.Right + 10, _rctFrame.Y + _lblCategories.Y);
            // Option text goes just right of its checkbox; subtracting the frame offset turns the
            // checkbox's screen position into frame coordinates for blitting.
            SetProposition(_chkRandomizeNever.Right - _rctFrame.X, _chkRandomizeNever.Y - _rctFrame.Y, LanguageManager.Get("CFT_RandomizeNever"));

            _chkRandomizeAlways.Init();
            // Each further randomize box stacks directly under the previous one.
            _chkRandomizeAlways.Location = new Point(_chkRandomizeNever.X, _chkRandomizeNever.Bottom);
            SetProposition(_chkRandomizeAlways.Right - _rctFrame.X, _chkRandomizeAlways.Y - _rctFrame.Y, LanguageManager.Get("CFT_RandomizeAlways"));

            _chkRandomizeTracklist.Init();
            _chkRandomizeTracklist.Location = new Point(_chkRandomizeAlways.X, _chkRandomizeAlways.Bottom);
            SetProposition(_chkRandomizeTracklist.Right - _rctFrame.X, _chkRandomizeTracklist.Y - _rctFrame.Y, LanguageManager.Get("CFT_RandomizeDepending"));

            SetCategory(_lblCategories.Y + _lblCategories.Height * 4 + 10, LanguageManager.Get("CFT_ClueDisplay") + " :");
            _chkClueNo.Init();
            _chkClueNo.Location = new Point(_rctFrame.X + _lblCategories.Right + 10, _rctFrame.Y + _lblCategories.Y);
            SetProposition(_chkClueNo.Right - _rctFrame.X, _chkClueNo.Y - _rctFrame.Y, LanguageManager.Get("CFT_ClueDisplayNo"));

            _chkClueYes.Init();
            // Placed after the text just drawn for the No option, so both clue choices share one
            // row. This relies on _lblPropositions still holding that label's position.
            _chkClueYes.Location = new Point(_rctFrame.X + _lblPropositions.Right, _rctFrame.Y + _lblPropositions.Y);
            SetProposition(_chkClueYes.Right - _rctFrame.X, _chkClueYes.Y - _rctFrame.Y, LanguageManager.Get("CFT_ClueDisplayYes"));

            SetCategory(_lblCategories.Y + _lblCategories.Height, LanguageManager.Get("CFT_ClueValue") + " :");
            _txtClueDelay.Init();
            _txtClueDelay.Location = new Point(_rctFrame.X + _lblCategories.Right + 10, _rctFrame.Y + _lblCategories.Y + 3);
            // The unit text sits 5 px right of the text box and uses the category's Y, lining up
            // with the row label rather than with the box, which is shifted down 3 px.
            SetProposition(_txtClueDelay.Right - _rctFrame.X + 5, _lblCategories.Y, LanguageManager.Get("CFT_ClueValueUnit"));

            SetCategory(_lblCategories.Y + _lblCategories.Height * 2 + 10, LanguageManager.Get("CFT_RandomStart") + " :");
            _chkStartBeginning.Init();
            _chkStartBeginning.Location = new Point(_rctFrame.X + _lblCategories.Right + 10, _rctFrame.Y + _lblCategories.Y);
            SetProposition(_chkStartBeginning.Right - _rctFrame.X, _chkStartBeginning.Y - _rctFrame.Y, LanguageManager.Get("CFT_RandomStartBeginning"));

            _chkStartMiddle.Init();
            _chkStartMiddle.Location = new Point(_rctFrame.X + _lblPropositions.Right, _rctFrame.Y + _lblPropositions.Y);
            SetProposition(_chkStartMiddle.Right - _rctFrame.X, _chkStartMiddle.Y - _rctFrame.Y, LanguageManager.Get("CFT_RandomStartMiddle"));

            // Min and max boxes share one row: max follows the min caption just drawn, the same
            // chaining used for the Yes and Middle boxes.
            SetCategory(_lblCategories.Y + _lblCategories.Height, LanguageManager.Get("CFT_RandomStartLimits") + " :");
            _txtStartLimitMin.Init();
            _txtStartLimitMin.Location = new Point(_rctFrame.X + _lblCategories.Right + 10, _rctFrame.Y + _lblCategories.Y + 3);
            SetProposition(_txtStartLimitMin.Right - _rctFrame.X + 5, _lblCategories.Y, LanguageManager.Get("CFT_RandomStartLimitMin"));
            _txtStartLimitMax.Init();
            _txtStartLimitMax.Location = new Point(_rctFrame.X + _lblPropositions.Right, _rctFrame.Y + _lblPropositions.Y + 3);
            SetProposition(_txtStartLimitMax.Right - _rctFrame.X + 5, _lblCategories.Y, LanguageManager.Get("CFT_RandomStartLimitMax"));
        }
		
		#endregion
		
		#region Privates Methods
		
        /// <summary>
        /// Copies widget state into GameManager's static settings without saving them; called by
        /// every exit except Cancel.
        /// </summary>
        private void SaveConfig()
        {
            // Never takes precedence over Always, and TracklistChoice is the fallback whenever
            // neither of those two is checked.
            if (_chkRandomizeNever.Checked)
            {
                GameManager.RandomizedList = GameManager.RandomChoice.Never;
            }
            else if (_chkRandomizeAlways.Checked)
            {
                GameManager.RandomizedList = GameManager.RandomChoice.Always;
            }
            else
            {
                GameManager.RandomizedList = GameManager.RandomChoice.TracklistChoice;
            }

            // An emptied box keeps the value it had when the screen opened.
            int iValue;
            if (int.TryParse(_txtClueDelay.Text, out iValue)) GameManager.ClueDisplayValue = iValue;
            // A zero delay with clues enabled is stored as Always, any other delay as AfterTime,
            // e.g. 15 gives AfterTime.
            GameManager.ClueDisplayChoice = (_chkClueYes.Checked ? (GameManager.ClueDisplayValue == 0 ? GameManager.ClueDisplay.Always : GameManager.ClueDisplay.AfterTime) : GameManager.ClueDisplay.Never);

            // Only the Middle box is read, so if neither start box were checked RandomStart would
            // be false.
            GameManager.RandomStart = _chkStartMiddle.Checked;
            if (int.TryParse(_txtStartLimitMin.Text, out iValue)) GameManager.RndStartLimitMin = iValue;
            if (int.TryParse(_txtStartLimitMax.Text, out iValue)) GameManager.RndStartLimitMax = iValue;
        }
		
		#endregion

        #region Events Methods

        /// <summary>
        /// Switching tabs commits the edits into GameManager first, so the sibling screen sees
        /// them, and passes on the original previous state.
        /// </summary>
        public void ChangeToGame()
        {
            SaveConfig();
            GameStateManager.ChangeState(new GS_ConfigurationGame(_gsPrevious));
        }

        public void ChangeToChallenge()
        {
            SaveConfig();
            GameStateManager.ChangeState(new GS_ConfigurationChallenge(_gsPrevious));
        }

        /// <summary>
        /// Commits the edits, saves them through GameManager.SaveConfiguration and goes to the main
        /// menu rather than to the previous state.
        /// </summary>
        public void Validate()
        {
            SaveConfig();

            GameManager.SaveConfiguration();
            GameStateManager.ChangeState(new GS_MenuMain());
        }

        /// <summary>
        /// Reloads the configuration through GameManager.LoadConfiguration without calling
        /// SaveConfig, so this screen's edits are not committed, then returns to the stored
        /// previous state.
        /// </summary>
        public void Cancel()
        {
            GameManager.LoadConfiguration();
            GameStateManager.ChangeState(_gsPrevious);
        }

        /// <summary>
        /// Re-renders the shared category label at frame-relative y and stamps it onto the frame.
        /// Its X stays at 15, and its Y remains set for the caller to position the matching
        /// control.
        /// </summary>
        private void SetCategory(int y, string text)
        {
            _lblCategories.Y = y;
            _lblCategories.Text = text;
            _lblCategories.Init();
            
            _sfFrame.Blit(_lblCategories.Surface, _lblCategories.Location);
        }

        /// <summary>
        /// Same reuse for option text: x and y are frame-relative, and the label's new Right is
        /// what the next box in a row is placed against.
        /// </summary>
        private void SetProposition(int x, int y, string text)
        {
            _lblPropositions.Location = new Point(x, y);
            _lblPropositions.Text = text;
            _lblPropositions.Init();

            _sfFrame.Blit(_lblPropositions.Surface, _lblPropositions.Location);
        }

        /// <summary>
        /// Handlers keep one choice per group: the chosen box is disabled and the others are
        /// re-enabled and unchecked. For example, choosing Always after Never leaves only Always
        /// checked, with Never and Tracklist clickable.
        /// </summary>
        public void ChangeValRandomizeNever()
        {
            _chkRandomizeNever.Enabled = false;
            _chkRandomizeAlways.Enabled = true;
            _chkRandomizeTracklist.Enabled = true;
            _chkRandomizeAlways.Checked = false;
            _chkRandomizeTracklist.Checked = false;
        }

        public void ChangeValRandomizeAlways()
        {
            _chkRandomizeAlways.Enabled = false;
            _chkRandomizeNever.Enabled = true;
            _chkRandomizeTracklist.Enabled = true;
            _chkRandomizeNever.Checked = false;
            _chkRandomizeTracklist.Checked = false;
        }

        public void ChangeValRandomizeTracklist()
        {
            _chkRandomizeTracklist.Enabled = false;
            _chkRandomizeNever.Enabled = true;
            _chkRandomizeAlways.Enabled = true;
            _chkRandomizeNever.Checked = false;
            _chkRandomizeAlways.Checked = false;
        }

        /// <summary>
        /// Two-box groups follow the same pattern with a single partner box.
        /// </summary>
        public void ChangeValClueNo()
        {
            _chkClueNo.Enabled = false;
            _chkClueYes.Enabled = true;
            _chkClueYes.Checked = false;
        }

        public void ChangeValClueYes()
        {
            _chkClueYes.Enabled = false;
            _chkClueNo.Enabled = true;
            _chkClueNo.Checked = false;
        }

        public void ChangeValStartBeginning()
        {
            _chkStartBeginning.Enabled = false;
            _chkStartMiddle.Enabled = true;
            _chkStartMiddle.Checked = false;
        }

        public void ChangeValStartMiddle()
        {
            _chkStartMiddle.Enabled = false;
            _chkStartBeginning.Enabled = true;
            _chkStartBeginning.Checked = false;
        }
        
        #endregion
    }
}
