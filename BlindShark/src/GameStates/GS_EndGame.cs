/*
 * Shows the final scoreboard and waits for a key to leave the game. The constructor builds one
 * name label, score label and stretched avatar per player, and flags every player who holds the
 * top score. Init then paints the background, title, gold winner bands, player rows and message
 * onto one frame surface, so Draw only copies that frame to the screen. Escape quits; Space
 * removes all players and returns to the main menu. Init must run before Draw, and the player
 * count must not change between construction and Init, because the arrays are sized once.
 */
using System;
using System.Collections.Generic;
using SdlDotNet.Graphics;
using System.Drawing;
using BlindShark.Widgets;

namespace BlindShark.GameStates
{
    /// <summary>
    /// game state to display after the end of the game
    /// </summary>
    public class GS_EndGame : GameState
    {
        private Surface _sfFrame;

        private Surface[] _sfAvatars;

        private Label _lblTitle;
        private Label[] _lblPlayers;
        private Label[] _lblScores;
        private Label _lblMessage;

        private Rectangle _rctFrame;

        /// <summary>
        /// One flag per player, true for every player whose score equals the highest, so a tie
        /// gives several winners.
        /// </summary>
        bool[] _bWinners;

        private Rectangle[] _rctAvatars;

        public GS_EndGame()
        {
            // build label
            _lblTitle = new Label(LanguageManager.Get("END_Title"), 36, Color.OrangeRed, TextAlignment.TopMiddle);
            _lblTitle.Underline = true;
            _lblTitle.Location = new Point(0,15);
            // message
            _lblMessage = new Label(LanguageManager.Get("END_Message"), 24, Color.AntiqueWhite, TextAlignment.TopMiddle);
            _lblMessage.AutoHeight = true;
            _lblMessage.Location = new Point(0,450);

            // init winner flag array
            _bWinners = new bool[PlayerManager.Count];
            // init surface array
            _sfAvatars = new Surface[PlayerManager.Count];
            // init rect array
            _rctAvatars = new Rectangle[PlayerManager.Count];
            // init player label array
            _lblPlayers = new Label[PlayerManager.Count];
            // init score label array
            _lblScores = new Label[PlayerManager.Count];
            // Starting from int.MinValue means the first player always sets the maximum. Example
            // with scores 3, 5, 5: player 0 sets the maximum to 3 and is flagged; player 1 raises
            // it to 5, is flagged and clears player 0; player 2 equals 5 and is flagged, giving
            // false, true, true.
            int iMaxScore = int.MinValue;
            // go through players
            for (int i = 0; i < PlayerManager.Count; i++)
            {
                _lblPlayers[i] = new Label(PlayerManager.GetName(i), 30, Color.Orange, TextAlignment.TopLeft);
                // Rows are 100 pixels apart in frame coordinates: the name and avatar sit at
                // 80+i*100 and the score 40 pixels lower.
                _lblPlayers[i].Location = new Point(120, 80+i*100);
                _lblPlayers[i].AutoHeight = true;
                _lblPlayers[i].AutoWidth = true;
                _lblScores[i] = new Label(PlayerManager.GetScore(i).ToString()+" ", 26, Color.Orange, TextAlignment.TopLeft);
                // The plural text is used only when the absolute score exceeds 1, so scores of 0,
                // 1 and -1 take the singular text.
                _lblScores[i].Text += (Math.Abs(PlayerManager.GetScore(i))>1) ? LanguageManager.Get("END_MorePoints") : LanguageManager.Get("END_OnePoint");
                _lblScores[i].Location = new Point(150, 120+i*100);
                _lblScores[i].AutoHeight = true;
                _lblScores[i].AutoWidth = true;
                _rctAvatars[i] = new Rectangle(new Point(30, 80 + i * 100), new Size(80, 80));
                // The avatar image is stretched to the 80 by 80 box that sits left of the name.
                _sfAvatars[i] = SurfaceManager.GetSurface("avatars/" + PlayerManager.GetAvatar(i)).CreateStretchedSurface(_rctAvatars[i].Size);

                // info on winner by getting the best score
                if (PlayerManager.GetScore(i) == iMaxScore)
                {
                    _bWinners[i] = true;
                }
                else if (PlayerManager.GetScore(i) > iMaxScore)
                {
                    iMaxScore = PlayerManager.GetScore(i);
                    _bWinners[i] = true;
                    for (int j = 0; j < i; j++)
                        _bWinners[j] = false;
                }
            }
        }


        public void Draw()
        {
            // draw bg
            ScreenManager.MainScreen.Blit(_sfFrame, _rctFrame.Location);
        }
        #region Cleaun up
        public void CleanUp()
        {
            SdlDotNet.Core.Events.Remove();
        }
        #endregion

        #region Handle events
        public void HandleEvents()
        {
            // Only one pending event is read per call, and the key state is then sampled as a
            // whole rather than taken from that event.
            if (SdlDotNet.Core.Events.Poll())
            {
                SdlDotNet.Input.KeyboardState ks = new SdlDotNet.Input.KeyboardState();
                // ECHAP => QUIT
                if (ks[SdlDotNet.Input.Key.Escape])
                {
                    GameStateManager.Quit();
                    return;
                }
                else if (ks[SdlDotNet.Input.Key.Space])
                {
                    // Index 0 is removed again and again because each removal shifts the remaining
                    // players down; the loop ends when Count reaches 0.
                    while (PlayerManager.Count > 0)
                        PlayerManager.RemovePlayer(0);
                    GameStateManager.PopState();
                    GameStateManager.ChangeState(new GS_MenuMain());
                }
            }
        }
        #endregion

        public void Update()
        {
        }

        public void Init()
        {
            // background
            _sfFrame = new Surface(SurfaceManager.GetSurface("gfx/background_infoWindow.png").Size);
            _sfFrame.Blit(SurfaceManager.GetSurface("gfx/background_infoWindow.png"));
            _rctFrame = new Rectangle(new Point(150, 50), _sfFrame.Size);

            // Title
            _lblTitle.Width = _rctFrame.Width;
            _lblTitle.AutoHeight = true;
            // The title spans the full frame width set above, so its top-middle alignment centres
            // it on the frame.
            _lblTitle.Init();
            _sfFrame.Blit(_lblTitle.Surface, _lblTitle.Location);
            // players
            // go through players
            for(int i=0;i<PlayerManager.Count;i++)
            {
                Color colorText = Color.Orange;
                if (_bWinners[i])
                {
                    // winner background
                    Surface sftmp = new Surface(new Size(_sfFrame.Width-40, 90));
                    // The gold band is 90 pixels high and starts 5 pixels above the row, inset 20
                    // pixels on each side; winners' text switches to black on it.
                    sftmp.Fill(Color.Gold);
                    _sfFrame.Blit(sftmp, new Point(20, 75+100*i));
                    colorText = Color.Black;
                }
                _lblPlayers[i].TextColor = colorText;
                // Init is called after the colour is set and before the label's Surface is copied
                // onto the frame.
                _lblPlayers[i].Init();
                _sfFrame.Blit(_lblPlayers[i].Surface, _lblPlayers[i].Location);
                _lblScores[i].TextColor = colorText;
                _lblScores[i].Init();
                _sfFrame.Blit(_lblScores[i].Surface, _lblScores[i].Location);
                _sfFrame.Blit(_sfAvatars[i], _rctAvatars[i].Location);
            }
            // message
            _lblMessage.Width = _rctFrame.Width;
            _lblMessage.Init();
            _sfFrame.Blit(_lblMessage.Surface, _lblMessage.Location);
        }
    }
}
