/*
 * Lets each player in turn claim a distinct keyboard key before the game starts. Key presses
 * arrive through a KeyboardDown handler that the constructor subscribes and CleanUp removes, while
 * polled events only feed the Cancel and Validate buttons. KeyPressed records a key for the active
 * player and moves on, and Cancel steps back one player and frees that player's key. Both then
 * recolour the labels and enable or disable the buttons. Validate becomes available once every
 * player has a key, and it moves on to playing the first track.
 */
using System;
using System.Collections.Generic;
using SdlDotNet.Graphics;
using BlindShark.Widgets;
using System.Drawing;
using SdlDotNet.Input;

namespace BlindShark.GameStates
{
    /// <summary>
    /// States to make players select their defined keys
    /// </summary>
    public class GS_SelectPlayersKeys : GameState
    {
        private Surface _sfFrame;

        private Label _lblTitle;
        private Label[] _lblPlayers;
        private Label[] _lblInstructions;

        private string _sFont;

        private Rectangle _rctFrame;

        private Button _btnCancel;
        private Button _btnValidate;

        System.EventHandler<KeyboardEventArgs> _ehKeyPressed;
        /// <summary>
        /// Keys already taken, in player order, so index i holds player i's key; ToPreviousPlayer
        /// relies on this order to free the right one.
        /// </summary>
        List<Key> _lsSelectedKeys;

        /// <summary>
        /// Index of the player now choosing a key; it equals PlayerManager.Count once every player
        /// has chosen.
        /// </summary>
        int _iActivePlayer;

        public GS_SelectPlayersKeys()
        {
            _sFont = "fonts/Fertigo_17b.otf";
            
            _lblTitle = new Label(LanguageManager.Get("SPK_Title"), 36, Color.OrangeRed, TextAlignment.TopMiddle);
            _lblTitle.Underline = true;

            _lblPlayers = new Label[PlayerManager.Count];
            _lblInstructions = new Label[PlayerManager.Count];

            for (int i = 0; i < PlayerManager.Count; i++)
            {
                _lblPlayers[i] = new Label(PlayerManager.GetName(i), 30, Color.LightGray, TextAlignment.TopLeft);
                _lblInstructions[i] = new Label(LanguageManager.Get("SPK_Wait"), 26, Color.LightGray, TextAlignment.TopLeft);
            }

            _btnCancel = new Button("gfx/buttons1.jpg", true);

            _btnCancel.Click += new Button.ClickEvent(ToPreviousPlayer);
            _btnCancel.Font = _sFont;
            _btnCancel.TextColor = Color.Orange;
            _btnCancel.TextSize = 20;
            _btnCancel.Text = LanguageManager.Get("SPK_Cancel");

            _btnValidate = new Button("gfx/buttons1.jpg", true);
            _btnValidate.Click += new Button.ClickEvent(Validate);
            _btnValidate.Font = _sFont;
            _btnValidate.TextColor = Color.Orange;
            _btnValidate.TextSize = 20;
            _btnValidate.Text = LanguageManager.Get("SPK_Validate");
        
            _ehKeyPressed = new EventHandler<KeyboardEventArgs>(KeyPressed);
            // Subscribed in the constructor, so key presses reach KeyPressed from this point until
            // CleanUp unsubscribes.
            SdlDotNet.Core.Events.KeyboardDown += _ehKeyPressed;

            _lsSelectedKeys = new List<Key>();
        }

        #region IGameState Membres

        public void Draw()
        {
            // The frame carries only the background and title. Player labels and buttons are drawn
            // on top each time because their colour, text and enabled state change during
            // selection.
            ScreenManager.MainScreen.Blit(_sfFrame, _rctFrame.Location);

            for (int i = 0; i < PlayerManager.Count; i++)
            {
                ScreenManager.MainScreen.Blit(_lblPlayers[i].Surface, _lblPlayers[i].Location);
                ScreenManager.MainScreen.Blit(_lblInstructions[i].Surface, _lblInstructions[i].Location);
            }

            // Disabled buttons are not drawn at all.
            if (_btnCancel.Enabled)
            {
                ScreenManager.MainScreen.Blit(_btnCancel.Surface, _btnCancel.Location);
            }
            
            if (_btnValidate.Enabled)
            {
                ScreenManager.MainScreen.Blit(_btnValidate.Surface, _btnValidate.Location);
            }
        }

        public void CleanUp()
        {
            // Unsubscribing stops this state from assigning keys after it has been left.
            SdlDotNet.Core.Events.KeyboardDown -= _ehKeyPressed;
            SdlDotNet.Core.Events.Remove();
            _btnCancel.CleanUp();
            _btnValidate.CleanUp();
        }

        public void HandleEvents()
        {
            // Every queued event is passed to both buttons, whose Click handlers call
            // ToPreviousPlayer or Validate.
            while (SdlDotNet.Core.Events.Poll())
            {
                _btnCancel.HandleEvents();
                _btnValidate.HandleEvents();
            }
        }

        public void Init()
        {
            // informations window
            _sfFrame = new Surface(SurfaceManager.GetSurface("gfx/background_infoWindow.png").Size);

            _sfFrame.Blit(SurfaceManager.GetSurface("gfx/background_infoWindow.png"));

            _rctFrame = new Rectangle(new Point(150, 50), _sfFrame.Size);

            // init titre
            _lblTitle.Location = new Point(0, 15);
            _lblTitle.Size = _rctFrame.Size;
            _lblTitle.AutoHeight = true;
            _lblTitle.Init();
            _sfFrame.Blit(_lblTitle.Surface, _lblTitle.Location);

            for (int i = 0; i < PlayerManager.Count; i++)
            {
                // Player labels use screen coordinates offset from the frame, unlike the title,
                // which is blitted onto the frame itself.
                _lblPlayers[i].Location = new Point(_rctFrame.X + 20, _rctFrame.Y + 70+i*100);
                _lblPlayers[i].AutoHeight = true;
                _lblPlayers[i].AutoWidth = true;
                _lblPlayers[i].Init();

                _lblInstructions[i].Location = new Point(_rctFrame.X+50, _rctFrame.Y+110+i*100);
                _lblInstructions[i].AutoHeight = true;
                _lblInstructions[i].AutoWidth = true;
                _lblInstructions[i].Init();
            }

            _btnCancel.Init();
            // Init runs before placement because the button size is used here. Cancel sits in the
            // bottom-right corner and Validate in the bottom-left, each 10 pixels from the edges.
            _btnCancel.Location = new Point(_rctFrame.Right - _btnCancel.Width-10, _rctFrame.Bottom - _btnCancel.Height-10);
            _btnCancel.Enabled = false;
            _btnValidate.Init();
            _btnValidate.Location = new Point(_rctFrame.X+10, _rctFrame.Bottom - _btnValidate.Height-10);
            _btnValidate.Enabled = false;

            // Starting at 0 and calling ToNextPlayer highlights the first player and leaves both
            // buttons disabled, as long as there is at least one player.
            _iActivePlayer = 0;
            ToNextPlayer();

        }

        public void Update()
        {

        }

        #endregion

        #region Behavior

        /// <summary>
        /// Handles all the process of key selecting.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void KeyPressed(object sender, KeyboardEventArgs e)
        {
            // Return is ignored, as are keys already taken and any key pressed once every player
            // has one.
            if (e.Key != Key.Return && _iActivePlayer < PlayerManager.Count && !_lsSelectedKeys.Contains(e.Key))
            {
                PlayerManager.SetKey(_iActivePlayer, e.Key);
                _lsSelectedKeys.Add(e.Key);
                _iActivePlayer++;

                ToNextPlayer();
            }
        }

        /// <summary>
        /// Modifies arrows and buttons when switching to next player.
        /// </summary>
        private void ToNextPlayer()
        {
            // Example with two players: after the first key _iActivePlayer is 1, so player 0 turns
            // green, player 1 turns orange and Cancel is enabled. After the second key it is 2, so
            // player 1 turns green and Validate is enabled.
            if (_iActivePlayer > 0)
            {
                _lblPlayers[_iActivePlayer - 1].TextColor = Color.Green;
                _lblPlayers[_iActivePlayer - 1].Init();
                _lblInstructions[_iActivePlayer - 1].TextColor = Color.Green;
                _lblInstructions[_iActivePlayer - 1].Text = LanguageManager.Get("SPK_KeySelected");
                _lblInstructions[_iActivePlayer - 1].Init();
            }

            if (_iActivePlayer < PlayerManager.Count)
            {
                _lblPlayers[_iActivePlayer].TextColor = Color.Orange;
                _lblPlayers[_iActivePlayer].Init();
                _lblInstructions[_iActivePlayer].TextColor = Color.Orange;
                _lblInstructions[_iActivePlayer].Text = LanguageManager.Get("SPK_ChooseKey");
                _lblInstructions[_iActivePlayer].Init();
            }

            if (_iActivePlayer == PlayerManager.Count)
                _btnValidate.Enabled = true;

            if (_iActivePlayer != 0)
                _btnCancel.Enabled = true;
        }

        /// <summary>
        /// Modifies button and arrows when goes to previous player.
        /// </summary>
        private void ToPreviousPlayer()
        {
            // Steps back to the last player who chose and frees that player's key from the taken
            // list; the key stored through PlayerManager.SetKey is not changed here.
            _iActivePlayer--;
            _lsSelectedKeys.RemoveAt(_iActivePlayer);
            if (_iActivePlayer >= 0)
            {
                _lblPlayers[_iActivePlayer].TextColor = Color.Orange;
                _lblPlayers[_iActivePlayer].Init();
                _lblInstructions[_iActivePlayer].TextColor = Color.Orange;
                _lblInstructions[_iActivePlayer].Text = LanguageManager.Get("SPK_ChooseKey");
                _lblInstructions[_iActivePlayer].Init();
            }
            // The player after the new active one, if any, goes back to grey and waiting. Example
            // with two players who have both chosen: Cancel gives index 1, player 1 turns orange
            // again and Validate is disabled. Cancel again gives index 0, player 0 turns orange,
            // player 1 turns grey, and Cancel is disabled.
            if (_iActivePlayer < PlayerManager.Count - 1)
            {
                _lblPlayers[_iActivePlayer + 1].TextColor = Color.LightGray;
                _lblPlayers[_iActivePlayer + 1].Init();
                _lblInstructions[_iActivePlayer + 1].TextColor = Color.LightGray;
                _lblInstructions[_iActivePlayer + 1].Text = LanguageManager.Get("SPK_Wait");
                _lblInstructions[_iActivePlayer + 1].Init();
            }

            if (_iActivePlayer == 0)
                _btnCancel.Enabled = false;
            _btnValidate.Enabled = false;

        }
        
        /// <summary>
        /// Validates the choice of keys, goes to music state.
        /// </summary>
        private void Validate()
        {
            // Passing true tells GS_ChangeTrack not to advance the tracklist in its Init, so the
            // current track is the first one played.
            GameStateManager.ChangeState(new GS_ChangeTrack(true));
        }


        #endregion
    }
}
