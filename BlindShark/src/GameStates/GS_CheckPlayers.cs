/*
 * Shows a frame listing every player and waits until each player still in the game has pressed
 * their buzzer key, then replaces itself with the countdown. Each player has a code in
 * _iPlayersState: +1 waiting, 0 checked, -1 out of the game. Init builds the frame with the title
 * and message drawn into it and colours each row by its code. HandleEvents turns a waiting player
 * to checked and re-renders that row in green. Update tests the codes every frame.
 */
using SdlDotNet.Graphics;
using SdlDotNet.Input;
using SdlDotNet.Core;

using System.Drawing;
using BlindShark.GameElements;
using BlindShark.Widgets;

namespace BlindShark.GameStates
{
	public class GS_CheckPlayers : GameState
	{
		Surface	_sfFrame;
		
		Rectangle	_rctFrame;
		
		Label		_lblTitle;
		Label[]		_lblPlayers;
		Label[]		_lblInstructions;
		Label		_lblMessage;
		
		int[]		_iPlayersState;
		
		public GS_CheckPlayers()
		{
			_lblTitle	= new Label(LanguageManager.Get("CP_Title"), 24, Color.OrangeRed, TextAlignment.TopMiddle);
			_lblTitle.Underline = true;
			_lblTitle.Location = new Point(0, 15);
			
			_lblPlayers			= new Label[PlayerManager.Count];
			_lblInstructions	= new Label[PlayerManager.Count];
			
			for (int i=0; i < PlayerManager.Count; i++) {
				_lblPlayers[i]		= new Label(PlayerManager.GetName(i), 30, Color.Black, TextAlignment.TopLeft);
				_lblInstructions[i]	= new Label("", 26, Color.Black, TextAlignment.TopLeft);
			}
			
			_lblMessage	= new Label(LanguageManager.Get("CP_Press"), 24, Color.AntiqueWhite, TextAlignment.TopMiddle);
			_lblMessage.AutoHeight = true;
			_lblMessage.Location = new Point(0, 450);
			
			// Any state other than inGame and outGame leaves the array's default 0, so such a
			// player counts as already checked.
			_iPlayersState = new int[PlayerManager.Count];
			for (int i = 0 ; i < PlayerManager.Count ; i++) {
				switch (PlayerManager.GetState(i)) {
					case PlayerState.inGame:
						_iPlayersState[i] = +1; 	// not checked
						break;
					case PlayerState.outGame:
						_iPlayersState[i] = -1;		// outgame
						break;
				}
			}
		}
		
		public void Draw()
		{
			ScreenManager.MainScreen.Blit(_sfFrame, _rctFrame.Location);
			
			for (int i=0; i < PlayerManager.Count; i++) {
				ScreenManager.MainScreen.Blit(_lblPlayers[i].Surface	, _lblPlayers[i].Location);
				ScreenManager.MainScreen.Blit(_lblInstructions[i].Surface, _lblInstructions[i].Location);
			}
		}
		
		public void CleanUp()
		{
			Events.Remove();
		}

		public void HandleEvents()
		{		
			while (Events.Poll()) {			
				// Read once per polled event, then queried for the key of every player still
				// waiting.
				KeyboardState ks = new KeyboardState();
				for (int i = 0 ; i < PlayerManager.Count ; i++) {
					if (_iPlayersState[i] == +1) {
						if (ks.IsKeyPressed(PlayerManager.GetKey(i))) {
							_iPlayersState[i] = 0;
							_lblPlayers[i].TextColor = Color.Green;
							_lblInstructions[i].TextColor = Color.Green;
							_lblInstructions[i].Text = LanguageManager.Get("CP_Checked");
							// Both labels are initialised again after their colour and text
							// change, and Draw blits their Surface.
							_lblPlayers[i].Init();
							_lblInstructions[i].Init();
						}
					}
				}
			}
		}
		
		public void Init()
		{
			//We blit the frame on a surface
			_sfFrame = new Surface(SurfaceManager.GetSurface("gfx/background_infoWindow.png").Size);
			_sfFrame.Blit(SurfaceManager.GetSurface("gfx/background_infoWindow.png"));
			_rctFrame = new Rectangle(new Point(150, 50), _sfFrame.Size);
			
			//We init and blit the title
			_lblTitle.Size = _rctFrame.Size;
			_lblTitle.Init();
			_sfFrame.Blit(_lblTitle.Surface, _lblTitle.Location);
			
			_lblMessage.Width = _rctFrame.Width;
			_lblMessage.Init();
			_sfFrame.Blit(_lblMessage.Surface, _lblMessage.Location);
			
			for (int i=0; i < PlayerManager.Count; i++) {
				Color c = Color.Black;
				switch (_iPlayersState[i]) {
					case -1: //outgame
						c = Color.Red;
						_lblInstructions[i].Text = LanguageManager.Get("CP_OutOfGame");
						break;
					case 0:	 //checked
						c = Color.Green;
						_lblInstructions[i].Text = LanguageManager.Get("CP_Checked");
						break;
					case 1:  //ingame
						c = Color.Orange;
						_lblInstructions[i].Text = LanguageManager.Get("CP_Unchecked");
						break;
				}
				// Rows are 100 pixels apart, starting 70 below the frame's top. Player 0's name
				// sits at y = 50+70 = 120 and player 2's at 50+70+200 = 320. The instruction line
				// is 40 pixels lower and 30 further right.
				_lblPlayers[i].Location = new Point(_rctFrame.X + 20, _rctFrame.Y + 70 + i*100);
				_lblPlayers[i].TextColor = c;
				_lblPlayers[i].AutoHeight = true;
				_lblPlayers[i].AutoWidth = true;
				_lblPlayers[i].Init();
				
				_lblInstructions[i].Location = new Point(_rctFrame.X + 50, _rctFrame.Y + 110 + i*100);
				_lblInstructions[i].TextColor = c;
				_lblInstructions[i].AutoHeight = true;
				_lblInstructions[i].AutoWidth = true;
				_lblInstructions[i].Init();
			}
		}
		
		public void Update()
		{
			bool bStartGame = true;
			for (int i = 0 ; i < PlayerManager.Count ; i++) {	
				// Every code must be 0 or -1: with codes {0, -1, +1} the third player keeps the
				// result false. With no players the loop is empty, and the change is requested on
				// the first Update.
				bStartGame = bStartGame && _iPlayersState[i] <= 0;
			}
			
			if (bStartGame) {
				// ChangeState only records the countdown; the switch happens at the next
				// CheckStates.
				GameStateManager.ChangeState(new GS_CountDown());
			}
		}
	}
}
