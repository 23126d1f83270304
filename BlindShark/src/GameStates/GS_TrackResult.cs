/*
 * Result window shown after a track round, with texts that depend on the TrackResultType and an
 * optional score change. The constructor picks the strings, builds the labels and subscribes
 * KeyPressed to key releases. Init then renders everything into one frame surface, decides whether
 * the track is revealed, hooks the end of the music and starts a timer. Key presses are ignored
 * until that timer calls WaitFinished. After that, a key moves on to the next track, or to
 * GS_CheckPlayers when a wrong answer leaves players still in play. CleanUp removes both the
 * keyboard handler and the music handler.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using SdlDotNet.Input;
using SdlDotNet.Graphics;
using BlindShark.Widgets;
using Obvaro.Audio;

namespace BlindShark.GameStates
{
    public class GS_TrackResult : GameState
    {
        #region VAR

        Surface _sfFrame;
        Rectangle _rctFrame;

        Label _lblTitle;
        Label _lblTrackInfo;
        Label _lblTrackOwner;
        Label _lblMessage;
        Label _lblPressKey;
        Label _lblScore;

        /// <summary>
        /// Kept so CleanUp can unsubscribe the same delegate instance.
        /// </summary>
        EventHandler<KeyboardEventArgs> _ehKeyPressed;
        string _sTitle;
        string _sMessage;
        string _sScore;
        TrackResultType _trtScreenType;
        TimeEvent _tmeWait;
        /// <summary>
        /// False until WaitFinished runs; it gates both KeyPressed and the press-a-key label.
        /// </summary>
        bool _bScreenActive;

        #endregion

        #region CONSTRUCTOR

        /// <summary>
        /// Without a score change, InitStrings leaves the score text empty.
        /// </summary>
        public GS_TrackResult(TrackResultType trackResultType)
            : this(trackResultType, 0)
        {
        }

        public GS_TrackResult(TrackResultType trackResultType, int scoreEvolution)
        {
            _trtScreenType = trackResultType;
            InitStrings(scoreEvolution);

            _lblTitle = new Label(_sTitle, 36, Color.OrangeRed, TextAlignment.TopMiddle);
            _lblTitle.Underline = true;
            // Labels use X 0 with TopMiddle alignment, and Init sets each width to the frame's, so
            // they come out centred.
            _lblTitle.Location = new Point(0, 15);

            _lblTrackInfo = new Label(GameManager.CurrentTrack.Description, 20, Color.Red, TextAlignment.TopMiddle);
            _lblTrackInfo.Location = new Point(0, 120);
                        
            // The owner label exists only in challenge mode, and Init touches it only under the
            // same test.
            if (GameManager.ChallengeMode)
            {
                _lblTrackOwner = new Label(LanguageManager.Get("TR_By") + PlayerManager.GetName(GameManager.CurrentTrackOwner), 20, Color.Red, TextAlignment.TopMiddle);
                _lblTrackOwner.Location = new Point(0, 150);
            }

            _lblMessage = new Label(_sMessage, 30, Color.Orange, TextAlignment.TopMiddle);
            _lblMessage.Location = new Point(0, 200);

            _lblPressKey = new Label(LanguageManager.Get("TR_Press"), 24, Color.AntiqueWhite, TextAlignment.TopMiddle);
            _lblPressKey.Location = new Point(0, 450);

            _lblScore = new Label(_sScore, 28, Color.Orange, TextAlignment.TopMiddle);
            _lblScore.Location = new Point(0, 250);

            // Queued events are removed before subscribing, so a key released earlier is not
            // handled by this screen.
            SdlDotNet.Core.Events.Remove();
            _ehKeyPressed = new EventHandler<KeyboardEventArgs>(KeyPressed);
            SdlDotNet.Core.Events.KeyboardUp += _ehKeyPressed;
        }

        #endregion

        #region METHODS

        /// <summary>
        /// Everything, including the press-key label added later, is composed into _sfFrame, so one
        /// blit draws the whole screen.
        /// </summary>
        public void Draw()
        {
            ScreenManager.MainScreen.Blit(_sfFrame, _rctFrame.Location);
        }

        public void CleanUp()
        {
            SdlDotNet.Core.Events.KeyboardUp -= _ehKeyPressed;
            SdlDotNet.Core.Events.Remove();
            // Init may have subscribed it: a left-over handler would replace a later screen when
            // another track ends.
            AudioEngine.EndMusic -= new EndMusicEventHandler(EndMusic);
        }

        public void HandleEvents()
        {
            // Only one queued event is processed per frame, and that event may fire KeyPressed.
            SdlDotNet.Core.Events.Poll();
        }

        public void Update()
        {
            AudioEngine.Update();
        }

        public void Init()
        {
            // Copy of the shared cached background, so the labels can be drawn into it.
            _sfFrame = new Surface(SurfaceManager.GetSurface("gfx/background_infoWindow.png").Size);
            _sfFrame.Blit(SurfaceManager.GetSurface("gfx/background_infoWindow.png"));
            _rctFrame = new Rectangle(new Point(150, 50), _sfFrame.Size);

            _lblTitle.Width = _rctFrame.Width;
            _lblTitle.AutoHeight = true;
            _lblTitle.Init();
            _sfFrame.Blit(_lblTitle.Surface, _lblTitle.Location);

            _lblTrackInfo.Width = _rctFrame.Width;
            _lblTrackInfo.AutoHeight = true;
            _lblTrackInfo.Init();
            // After a wrong answer with players still playing, the track name and owner stay
            // hidden. In that case KeyPressed leads to GS_CheckPlayers rather than to a new track.
            if (_trtScreenType != TrackResultType.BadAnswer || PlayerManager.CountPlaying == 0)
            {
                _sfFrame.Blit(_lblTrackInfo.Surface, _lblTrackInfo.Location);

                if (GameManager.ChallengeMode)
                {
                    _lblTrackOwner.Width = _rctFrame.Width;
                    _lblTrackOwner.AutoHeight = true;
                    _lblTrackOwner.Init();
                    _sfFrame.Blit(_lblTrackOwner.Surface, _lblTrackOwner.Location);
                }
            }

            _lblMessage.Width = _rctFrame.Width;
            _lblMessage.AutoHeight = true;
            _lblMessage.Init();
            _sfFrame.Blit(_lblMessage.Surface, _lblMessage.Location);

            _lblPressKey.Width = _rctFrame.Width;
            _lblPressKey.AutoHeight = true;
            _lblPressKey.Init();
            // On the first Init the flag is still false, so drawing the label is left to
            // WaitFinished.
            if (_bScreenActive)
            {
                _sfFrame.Blit(_lblPressKey.Surface, _lblPressKey.Location);
            }

            _lblScore.Width = _rctFrame.Width;
            _lblScore.AutoHeight = true;
            _lblScore.Init();
            _sfFrame.Blit(_lblScore.Surface, _lblScore.Location);

            // When the music is paused and the track is being revealed (any result but TrackEnd),
            // PauseMusic is called and EndMusic subscribed, so the track ending replaces this
            // screen with a TrackEnd one. A TimeLimit screen also subscribes. A TrackEnd screen
            // never subscribes, so it cannot replace itself again.
            if (AudioEngine.MusicPaused && _trtScreenType != TrackResultType.TrackEnd
                && (_trtScreenType != TrackResultType.BadAnswer || PlayerManager.CountPlaying == 0))
            {
                AudioEngine.PauseMusic();
                AudioEngine.EndMusic += new EndMusicEventHandler(EndMusic);
            }
            else if (_trtScreenType == TrackResultType.TimeLimit)
            {
                AudioEngine.EndMusic += new EndMusicEventHandler(EndMusic);
            }

            // The timer ends the input lockout by calling WaitFinished; the flag is reset only
            // after the label code above has read it.
            _tmeWait = new TimeEvent(1, 2000, new TimeEvent.Call(WaitFinished));
            ClockManager.AddTimeEvent(_tmeWait);
            _bScreenActive = false;
        }

        /// <summary>
        /// Called on key release; the arguments are unused.
        /// </summary>
        public void KeyPressed(object sender, System.EventArgs e)
        {
            if (!_bScreenActive)
            {
                return;
            }
            else if (_trtScreenType != TrackResultType.BadAnswer || PlayerManager.CountPlaying == 0)
            {
                GameStateManager.ChangeState(new GS_ChangeTrack(false));
            }
            else
            {
                GameStateManager.ChangeState(new GS_CheckPlayers());
            }
        }

        private void EndMusic(object sender, System.EventArgs e)
        {
            // Hands over to a TrackEnd result with no score change; this screen's CleanUp
            // unsubscribes the handler.
            GameStateManager.ChangeState(new GS_TrackResult(TrackResultType.TrackEnd));
        }

        public void WaitFinished()
        {
            _bScreenActive = true;
            // The label is drawn into the frame once input is accepted, so the next Draw shows it.
            _sfFrame.Blit(_lblPressKey.Surface, _lblPressKey.Location);
        }

        /// <summary>
        /// All three texts are reset first, so a type without a case, or a score that is not
        /// positive, keeps empty strings.
        /// </summary>
        private void InitStrings(int iScore)
        {
            _sTitle = "";
            _sMessage = "";
            _sScore = "";
            switch (_trtScreenType)
            {
                case TrackResultType.Dismiss:
                    _sTitle = LanguageManager.Get("TR_GiveUp");
                    _sMessage = LanguageManager.Get("TR_GiveUpMessage");
                    break;
                case TrackResultType.GoodAnswer:
                    _sTitle = LanguageManager.Get("TR_Good");
                    _sMessage = LanguageManager.Get("TR_GoodMessage");
                    // The plural is built in code: 3 gives + 3 points and 1 gives + 1 point; zero
                    // or a negative score shows nothing.
                    if (iScore > 0)
                    {
                        _sScore = "+ " + iScore.ToString() + " point";
                        _sScore += (iScore > 1 ? "s" : "");
                    }
                    break;
                case TrackResultType.BadAnswer:
                    _sTitle = LanguageManager.Get("TR_Bad");
                    _sMessage = LanguageManager.Get("TR_BadMessage");
                    if (iScore > 0)
                    { 
                        // Unlike the gain text, the loss wording comes from the language file: 2
                        // gives - 2 followed by the TR_MorePoints text.
                        _sScore = "- " + iScore.ToString() + " " + (iScore > 1 ? LanguageManager.Get("TR_MorePoints") : LanguageManager.Get("TR_OnePoint")); 
                    }
                    break;
                case TrackResultType.TrackEnd:
                    _sTitle = LanguageManager.Get("TR_End");
                    _sMessage = LanguageManager.Get("TR_EndMessage");
                    break;
                case TrackResultType.TimeLimit:
                    _sTitle = LanguageManager.Get("TR_Limit");
                    _sMessage = LanguageManager.Get("TR_LimitMessage");
                    break;
            }
        }

        #endregion
    }
}
