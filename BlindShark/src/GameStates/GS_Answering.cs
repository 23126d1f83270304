/*
 * Runs the screen where one player types an answer to the current track. The constructor builds
 * the widgets and, when a time limit is set, a per-second countdown; Init must run before Draw
 * because it composes the frame surface and places every widget. Validation is reached in three
 * ways: Return in the text box, the button, or the countdown hitting zero. Validate scores the
 * answer, updates the player's score, refreshes that player in the GS_InGame it came from, and
 * switches to GS_TrackResult.
 */
using System.Drawing;

using SdlDotNet.Core;
using SdlDotNet.Graphics;
using SdlDotNet.Input;

using BlindShark.Widgets;

namespace BlindShark.GameStates
{
	/// <summary>
	/// Classe gérant l'état de réponse à une question
	/// </summary>
	public class GS_Answering : GameState
	{
		#region Fields
			/// <summary>
			/// Background, avatar and the three static labels drawn once in Init, so Draw only adds
			/// the live widgets on top.
			/// </summary>
			private Surface _sfFrame;
			private Surface _sfAvatar;
			
			private Widgets.Label _lblTitle;
			private Widgets.Label _lblPlayer;
			private Widgets.Label _lblScore;
			private Widgets.Label _lblCountdown;
						
			private Widgets.Button _btnValidate;
			private string _sFont;
		
			private int _iCountdown;
		
			private Widgets.TextBox _txtAnswer;
		
			private Rectangle _rctFrame;
			private Rectangle _rctAvatar;
			
			/// <summary>
			/// Stays null without a time limit, and is set to null once the player validates.
			/// </summary>
			private TimeEvent _teAutoValidation;
			
			private GS_InGame _gsSource;
		#endregion
		#region Constructor
			/// <summary>
			/// Initializes a new instance of the <see cref="BlindShark.GameStates.GS_Answering"/> class.
			/// </summary>
			/// <param name='game'>
			/// Game in which the new state started
			/// </param>
			public GS_Answering (GS_InGame game)
			{
				_gsSource = game;
				_sFont = "fonts/Fertigo_17b.otf";
					
				_btnValidate = new Widgets.Button("gfx/buttons1.jpg", true);
				_btnValidate.Click += new Widgets.Button.ClickEvent(ButtonValidate);
				_btnValidate.Font = _sFont;
				_btnValidate.Text = LanguageManager.Get ("ANS_Validate");
				_btnValidate.TextSize = 20;
				_btnValidate.TextColor = Color.Orange;
					
				_lblTitle = new Widgets.Label (LanguageManager.Get ("ANS_Answer"), 36, Color.OrangeRed, Widgets.TextAlignment.TopMiddle);
				_lblTitle.Underline = true;
				_lblTitle.Location = new Point(0, 15);
					
				// Name and score are read here, so the score label shows the total before this
				// answer is judged.
				_lblPlayer = new Widgets.Label (PlayerManager.GetName (PlayerManager.Answering), 24, Color.Brown, Widgets.TextAlignment.TopMiddle);
				_lblScore = new Widgets.Label (LanguageManager.Get ("ANS_Score") + " : " + PlayerManager.GetScore (PlayerManager.Answering) + " " + LanguageManager.Get ("ANS_Points"), 20, Color.Brown, Widgets.TextAlignment.TopMiddle);
					
				// Remains null when the limit is zero or negative; Draw, Init and CleanUp all test
				// for that.
				_lblCountdown = null;
				if(GameManager.AnsweringTimeLimit > 0)
				{
					_iCountdown = GameManager.AnsweringTimeLimit;
					_teAutoValidation = new TimeEvent(_iCountdown, 1000f, CountdownTick);
					ClockManager.AddTimeEvent(_teAutoValidation);
					_lblCountdown = new Widgets.Label (GameManager.AnsweringTimeLimit.ToString (), 80, Color.Olive, Widgets.TextAlignment.CenterMiddle);
				}
					
				_txtAnswer = new Widgets.TextBox();
				// Return goes through ButtonValidate, like a click, so the countdown is removed
				// before Validate runs.
				_txtAnswer.OnValidation += ButtonValidate;
				_txtAnswer.FontFile = _sFont;
				// The box starts focused so the player can type without clicking it first.
				_txtAnswer.Focused = true;

				// Discards events already queued, so input given before this state opened is not
				// handled by its widgets.
				Events.Remove ();
			}
		#endregion
		#region Public Methods
			/// <summary>
			/// Draw Surface onto MainScreen
			/// </summary>
			public void Draw()
			{
				// The frame goes first so the text box, button and countdown are drawn over it.
				ScreenManager.MainScreen.Blit (_sfFrame, _rctFrame.Location);
				ScreenManager.MainScreen.Blit (_txtAnswer.Surface, _txtAnswer.Location);
				ScreenManager.MainScreen.Blit (_btnValidate.Surface, _btnValidate.Location);
				if(_lblCountdown != null)
					ScreenManager.MainScreen.Blit (_lblCountdown.Surface, _lblCountdown.Location);
			}
		
			/// <summary>
			/// Removes all elements to free memory.
			/// </summary>
			public void CleanUp()
			{
				_txtAnswer.CleanUp();
				_btnValidate.CleanUp();
					
				_lblTitle.CleanUp();
				_lblPlayer.CleanUp();
				_lblScore.CleanUp();
					
				if(_lblCountdown != null)
					_lblCountdown.CleanUp();
				
				Events.Remove ();
				SdlDotNet.Input.Keyboard.KeyRepeat = false;
			}
		
			/// <summary>
			/// Handles the events.
			/// </summary>
			public void HandleEvents()
			{
				// Widgets read mouse state on each polled event; typed keys reach the text box
				// through the KeyboardDown handler it attaches in its own Init.
				while( Events.Poll() )
				{
					_txtAnswer.HandleEvents ();
					_btnValidate.HandleEvents ();
				}
			}
			/// <summary>
			/// Updates the state
			/// </summary>
			public void Update()
			{
			}
			/// <summary>
			/// Initialize the state elements, needed once when changing state
			/// or when content of game screen changes.
			/// </summary>
			public void Init()
			{
				// The avatar and labels are drawn onto this copy, not onto the surface
				// SurfaceManager returns.
				_sfFrame = new Surface (SurfaceManager.GetSurface ("gfx/background_infoWindow.png").Size);
				_sfFrame.Blit (SurfaceManager.GetSurface ("gfx/background_infoWindow.png"));
				_rctFrame = new Rectangle(new Point(150, 50), _sfFrame.Size);
				
				// Positions from here to the labels are relative to the frame, because they are
				// blitted into _sfFrame.
				_rctAvatar = new Rectangle(0, 0, 200, 200);
				_sfAvatar = new Surface(_rctAvatar.Size);
				_sfAvatar.Blit (SurfaceManager.GetSurface ("avatars/" + PlayerManager.GetAvatar(PlayerManager.Answering)).CreateStretchedSurface (_rctAvatar.Size));
				_rctAvatar.Location = new Point(20, 70);
				_sfFrame.Blit (_sfAvatar, _rctAvatar.Location);
					
				// Full frame width lets TopMiddle alignment centre the title.
				_lblTitle.Size = new Size(_rctFrame.Width, 0);
				_lblTitle.AutoHeight = true;
				_lblTitle.Init();
				_sfFrame.Blit (_lblTitle.Surface, _lblTitle.Location);
					
				_lblPlayer.AutoHeight = true;
				// Fills the space right of the avatar, less margins: a 500-pixel-wide frame gives
				// 500 - 200 - 40 = 260.
				_lblPlayer.Width = _rctFrame.Width - _rctAvatar.Width - 40;
				_lblPlayer.Location = new Point(_rctAvatar.Right, _rctAvatar.Y + 20);
				_lblPlayer.Init();
				_sfFrame.Blit (_lblPlayer.Surface, _lblPlayer.Location);
					
				_lblScore.AutoHeight = true;
				_lblScore.Width = _lblPlayer.Width;
				_lblScore.Location = new Point(_rctAvatar.Right, _lblPlayer.Bottom + 10);
				_lblScore.Init();
				_sfFrame.Blit (_lblScore.Surface, _lblScore.Location);
					
				if(_lblCountdown != null)
				{
					_lblCountdown.Size = new Size(200, 200);
					// The countdown is placed in screen coordinates because Draw blits it
					// separately; with a height of 200 its top is the frame bottom minus 220.
					_lblCountdown.X = _rctFrame.X + 20;
					_lblCountdown.Y = _rctFrame.Bottom - 20 - _lblCountdown.Height;
					_lblCountdown.Init();
				}
					
				// Screen coordinates: with the frame at y 50 and the avatar bottom at 270, the
				// box's top is 50 + 270 + 30 = 350.
				_txtAnswer.Location = new Point(_rctFrame.X + 20, _rctFrame.Y + _rctAvatar.Bottom + 30);
				_txtAnswer.Size = new Size(_rctFrame.Width - 40, 30);
				_txtAnswer.Init();
					
				// The button's width is only known after Init, and it is needed to right-align the
				// button with the text box.
				_btnValidate.Init();
				_btnValidate.X = _txtAnswer.Right - _btnValidate.Width;
				_btnValidate.Y = _txtAnswer.Bottom + 10;
			}
			#region Validation
			/// <summary>
			/// Evaluates the answer given by the player.
			/// </summary>
			public void Validate()
			{
				if(GameManager.CurrentTrack.IsCorrect(_txtAnswer.Text, GameManager.AnswerAccuracy))
				{
					int iGain = 0;
					if(!GameManager.ChallengeMode)
					{
						iGain = GameManager.GainOnGoodAnswer;
					}
					else
					{
						// In challenge mode the amount depends on whether the answering player
						// owns the current track.
						if(PlayerManager.Answering == GameManager.CurrentTrackOwner)
							iGain = GameManager.GainOwnTrack;
						else
							iGain = GameManager.GainOtherTrack;
					}
					PlayerManager.SetScore(PlayerManager.Answering, PlayerManager.GetScore(PlayerManager.Answering) + iGain);
					_gsSource.InitPlayer(PlayerManager.Answering);
					GameStateManager.ChangeState(new GS_TrackResult(TrackResultType.GoodAnswer, iGain));
				}
				else
				{
					int iLost = 0;
					if(!GameManager.ChallengeMode)
					{
						iLost = GameManager.LossOnBadAnswer;
					}
					else
					{
						if(PlayerManager.Answering == GameManager.CurrentTrackOwner)
							iLost = GameManager.LossOwnTrack;
						else
							iLost = GameManager.LossOtherTrack;
					}
					PlayerManager.SetScore(PlayerManager.Answering, PlayerManager.GetScore(PlayerManager.Answering) - iLost);
					_gsSource.InitPlayer(PlayerManager.Answering);
					// A wrong answer also puts the player out of the game.
					PlayerManager.SetState(PlayerManager.Answering, GameElements.PlayerState.outGame);
					GameStateManager.ChangeState(new GS_TrackResult(TrackResultType.BadAnswer, iLost));
				}
			}
			/// <summary>
			/// Decreases countdown and ends answering if time's over.
			/// </summary>
			private void CountdownTick()
			{
				_iCountdown--;
				if(_iCountdown <= 0)
				{
					// Validate changes state, yet the label below is still updated afterwards.
					Validate();
				}
				_lblCountdown.Text = _iCountdown.ToString();
				_lblCountdown.Init();
			}
			/// <summary>
			/// Called when button is clicked.
			/// </summary>
			private void ButtonValidate()
			{
				// Stops the clock from calling CountdownTick once the player has validated.
				if(_teAutoValidation != null)
					ClockManager.Remove(_teAutoValidation);
				_teAutoValidation = null;
				Validate();
			}
			#endregion
		#endregion
	}
}
