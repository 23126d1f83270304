using System;

using Obvaro.Audio;

using SdlDotNet;
using SdlDotNet.Core;
using SdlDotNet.Graphics;
using SdlDotNet.Graphics.Primitives;
using SdlDotNet.Input;

using System.Drawing;
using BlindShark.GameElements;
using BlindShark.Widgets;

namespace BlindShark.GameStates
{
	/// <summary>
	/// Main play state: plays the current track, watches each player's buzzer key, and hands
	/// control to the answering, track-result, key-selection and menu states by pushing them on top
	/// of itself.
	/// </summary>
	public class GS_InGame : GameState
	{
		private Label				_lblTitle;
		private Label				_lblAuthor;
		private Label				_lblClue;
		private PlayerCard[]		_pcPlayers;
		
		private Surface 			_sfBackground;
		private Surface				_sfFrame;
		private Surface				_sfDescription;
		private Surface				_sfClue;
		
		private Button				_btnGiveUp;
		private Button				_btnQuit;

		/// <summary>
		/// False while another state sits on top of this one; Update and the event loop then do
		/// nothing, and the frame, buttons and clue are hidden.
		/// </summary>
		private bool				_bActive;
		/// <summary>
		/// Set on the first Update so that key selection and the end-of-music handler happen only
		/// once.
		/// </summary>
		private bool				_bInitialized;
		
		private Rectangle			_rctFrame;
		private Rectangle			_rctDescription;
		private Rectangle			_rctClue;
		
		private string				_sFont;
		
		private bool				_bDisplayClue;
		
		// TimeEvent for the clue
		private TimeEvent			_teClue;
		
		// TimeEvent for the limited listening
		private TimeEvent			_teLimitedListening;
		#region Public methodes
		public GS_InGame()
		{
			_sFont = "fonts/Fertigo_17b.otf";
			
			//Init main label : title and author
			_lblTitle	= new Label(GameManager.TracklistName, 36, Color.OrangeRed, TextAlignment.TopMiddle);
			_lblTitle.Underline	= true;
			_lblTitle.Location	= new Point (0, 15);
			
			_lblAuthor	= new Label(GameManager.TracklistAuthor, 18, Color.Orange, TextAlignment.BottomRight);
			_lblAuthor.Italic	= true;
			_lblAuthor.Location = new Point(252, 77);
			_lblAuthor.Size		= new Size(425, 200);
			
			//Init the clue label
			_lblClue	= new Label("", 24, Color.BurlyWood, TextAlignment.CenterMiddle);
			
			//Init the playercards widgets
			_pcPlayers = new PlayerCard[PlayerManager.Count];
			for (int i=0; i<PlayerManager.Count; i++)
				_pcPlayers[i] = new PlayerCard(PlayerManager.GetPlayer(i));
			
			_btnGiveUp			= new Button("gfx/buttons1.jpg", true);
			_btnGiveUp.Click	+= new Button.ClickEvent(GiveUp);
			_btnGiveUp.Font		= _sFont;
			_btnGiveUp.TextColor	= Color.Orange;
			_btnGiveUp.TextSize	= 20;
			_btnGiveUp.Text		= LanguageManager.Get("ING_GiveUp");
			
			_btnQuit			= new Button("gfx/buttons1.jpg", true);
			_btnQuit.Click		+= new Button.ClickEvent(Quit);
			_btnQuit.Font		= _sFont;
			_btnQuit.TextColor	= Color.Red;
			_btnQuit.TextSize	= 20;
			_btnQuit.Text		= LanguageManager.Get("ING_Quit");
			
			_bDisplayClue = false;
			
			_teLimitedListening = null;
			
			_bActive = true;
			_bInitialized = false;
		}
		
		public void CleanUp()
		{
			_btnGiveUp.CleanUp();
			_btnQuit.CleanUp();
			
			Events.Remove();
			// A game left by Quit must not answer the end of a track in a later game.
			AudioEngine.EndMusic -= new EndMusicEventHandler(EndMusic);
		}
		
		public void HandleEvents()
		{
			_bActive = true;
			// Stops polling once a buzz has pushed the answering state, so that the same batch of
			// events cannot start a second answer.
			while(Events.Poll() && _bActive) {
				_btnGiveUp.HandleEvents();
				_btnQuit.HandleEvents();
				
				KeyboardState ks = new KeyboardState();
				
				for (int i=0; i < PlayerManager.Count; i++) {
					// Only players still inGame can buzz; players who are answering or outGame are
					// skipped.
					if (ks.IsKeyPressed(PlayerManager.GetKey(i)) && PlayerManager.GetState(i) == PlayerState.inGame) {
						PlayerManager.SetState(i, PlayerState.answering);
						// Pausing the music and both timers freezes the listening limit and the
						// clue delay while an answer is given.
						AudioEngine.PauseMusic();
						
						_bActive = false;
						
						if (_teClue!=null)
							_teClue.IsPaused = true;
						
						if (_teLimitedListening!=null)
							_teLimitedListening.IsPaused = true;
						
						GameStateManager.PushState(new GS_Answering(this));
						// Only the first matching player in index order gets to answer; ties go to
						// the lower index.
						break;
					}
				}
			}
		}
		
		public void Update()
		{
			if (!_bActive)
				return;
				
			// The first Update only pushes the key selection: the track and its timers start when
			// the game is back on top.
			if (!_bInitialized) {
				Initialized();
				return;
			}
			
			// NewSong is cleared after the clue and the listening timer are set up, so that this
			// block runs once per track.
			if (GameManager.NewSong) {
				InitClue(GameManager.CurrentTrack.Clue);
				if (GameManager.LimitedListening) {
					// Any timer left from the previous track is removed so that it cannot end the
					// new track early.
					if (_teLimitedListening!=null && !_teLimitedListening.IsDead)
						ClockManager.Remove(_teLimitedListening);

					// ListeningTime is in seconds, while timers count milliseconds: 30 gives
					// 30000.
					_teLimitedListening = new TimeEvent(1, GameManager.ListeningTime * 1000f, new TimeEvent.Call(EndListening));
					ClockManager.AddTimeEvent(_teLimitedListening);
				}
				
				GameManager.NewSong = false;
			}
			
			// Nobody is answering and the music is still paused, so an answer has just finished.
			// The second PauseMusic call is assumed to resume playback. The clue and listening
			// timers go on from where they were paused, and every card is redrawn.
			if (PlayerManager.Answering == -1 && AudioEngine.MusicPaused && _bActive) {
				AudioEngine.PauseMusic();
				if (_teClue!=null)
					_teClue.IsPaused = false;
				
				if (_teLimitedListening!=null)
					_teLimitedListening.IsPaused = false;
				
				for (int i=0; i< PlayerManager.Count; i++)
					InitPlayer(i);
			}
			
			AudioEngine.Update();
		}
		
		public void Draw()
		{
			// The background is always drawn, even when another state is on top, because
			// GameStateManager.Draw draws every stacked state from the bottom up.
			ScreenManager.MainScreen.Blit(_sfBackground);
			
			//We draw elements of the menu (hide during an answer)
			if (_bActive) {
				ScreenManager.MainScreen.Blit(_sfFrame, _rctFrame.Location);
				ScreenManager.MainScreen.Blit(_btnGiveUp.Surface, _btnGiveUp.Location);
				ScreenManager.MainScreen.Blit(_btnQuit.Surface, _btnQuit.Location);
					
				if (_lblClue.Text != "" && _bDisplayClue) {
					//We draw the game clue
					ScreenManager.MainScreen.Blit(_sfClue, _rctClue.Location);
					ScreenManager.MainScreen.Blit(_lblClue.Surface, _lblClue.Location);
				}
			}
			
			//We draw the player boxes at the end to get the rounded corners effect.
			for (int i=0; i< PlayerManager.Count; i++)
				ScreenManager.MainScreen.Blit(_pcPlayers[i].Surface, _pcPlayers[i].Location);
		}
		#endregion
		#region Private methodes
		/// <summary>
		/// Initializes the widgets
		/// </summary>
		public void Init()
		{
			//First of all, we will create a 800x600 surface to blit the background image
			_sfBackground	= new Surface(new Size(ScreenManager.Width, ScreenManager.Height));
			_sfBackground.Blit(SurfaceManager.GetSurface("gfx/background.png").CreateStretchedSurface(_sfBackground.Size));
			ScreenManager.MainScreen.Blit(_sfBackground);
			
			//We blit the frame on a surface
			_sfFrame = new Surface(SurfaceManager.GetSurface("gfx/background_infoLongue.png").Size);
			_sfFrame.Blit(SurfaceManager.GetSurface("gfx/background_infoLongue.png"));
			_rctFrame = new Rectangle(new Point(48, 48), _sfFrame.Size);

			//We init and blit the title and author labels			
			_lblTitle.AutoHeight = true;
			_lblTitle.Width = _rctFrame.Width;
			_lblTitle.Init();
			_sfFrame.Blit(_lblTitle.Surface, _lblTitle.Location);

			_lblAuthor.Init();
			_sfFrame.Blit(_lblAuthor.Surface, _lblAuthor.Location);
			
			//We blit the playlist description
			SdlDotNet.Graphics.Font f	= new SdlDotNet.Graphics.Font(_sFont, 18);
			string txtDescr	= GameManager.TracklistDescription;
			
			_rctDescription		= new Rectangle(252, 77, 425, 200);
			_sfDescription		= new Surface(_rctDescription.Size);
			_sfDescription.Fill(Color.Black);
			_sfDescription.Blit(f.Render(txtDescr, Color.Orange, true, _rctDescription.Width, 8), new Point(0,0));
			_sfDescription.Transparent		= true;
			_sfDescription.TransparentColor = Color.Black;
			
			_sfFrame.Blit(_sfDescription, _rctDescription.Location);
			
			//We init the player cards widgets, taking care of centering them to have at most 4
			for (int i=0; i< PlayerManager.Count; i++) {
				_pcPlayers[i].Init();
				// The cards are 190 px apart and centred around x=325. With 2 players they sit at
				// x=230 and 420; with 4 at 40, 230, 420 and 610.
				_pcPlayers[i].Location = new Point(325 - 95*(PlayerManager.Count-1) + i*190, ScreenManager.Height-_pcPlayers[i].Height);
			}
				
			//We init and blit the clue area (if any)
			_sfClue		= new Surface(SurfaceManager.GetSurface("gfx/clueArea.png").Size);
			_sfClue.Blit(SurfaceManager.GetSurface("gfx/clueArea.png"));
			_rctClue.Size = _sfClue.Size;
			_rctClue.Location = new Point(100, 352);
			_lblClue.Location = new Point(_rctClue.X, _rctClue.Y);
			_lblClue.Size = _rctClue.Size;
			_lblClue.Init();
			
			//We init the buttons
			_btnGiveUp.Init();
			_btnGiveUp.X = _rctFrame.X + 15;
			_btnGiveUp.Y = _rctFrame.Bottom - 15 - _btnGiveUp.Height;
			
			_btnQuit.Init();
			_btnQuit.X = _rctFrame.X + 15;
			_btnQuit.Y = _rctFrame.Y + _lblTitle.Bottom + 15;
		}
		
		/// <summary>
		/// Method called to initialize the widgets that cannot be initialized in the constructor
		/// </summary>
		private void Initialized()
		{
			// Subscribed here rather than in the constructor, and guarded by _bInitialized, so
			// that the handler is added only once.
			AudioEngine.EndMusic += new EndMusicEventHandler(EndMusic);
			
			//We say it's initialized (to avoid repeating this method)
			//and we open a new state : the players cards checking
			_bInitialized = true;
			// Deactivates itself before pushing the key-selection state, so that no buzzing
			// happens until control returns.
			_bActive = false;
			GameStateManager.PushState(new GS_SelectPlayersKeys());
		}
		
		/// <summary>
		/// Fires when the track finishes. It acts only while this state is on top, and stops the
		/// listening timer so that it does not also push a result.
		/// </summary>
		private void EndMusic(object sender, EventArgs e) {
			if (_bActive) {
				_bActive = false;
				if (_teLimitedListening!=null && !_teLimitedListening.IsDead)
					ClockManager.Remove(_teLimitedListening);
				GameStateManager.PushState(new GS_TrackResult(TrackResultType.TrackEnd));
			}
		}

		public void InitPlayer(int iPlayer)
		{
			_pcPlayers[iPlayer].Init();
		}
		
		public void InitClue(string clue)
		{
			//We create a timeevent to wait the delay for the clue, and a bool to know if we 
			//need to print the clue
			_bDisplayClue = false;
			
			// The old clue timer is always stopped first, even when the new track has no clue, so
			// that an old clue cannot pop up.
			if (_teClue != null && !_teClue.IsDead)
				ClockManager.Remove(_teClue);
			
			if (GameManager.ClueDisplayChoice == GameManager.ClueDisplay.Never)
				return;
			
			if (clue == "")
				return;
				
			_lblClue.Text = clue;
			_lblClue.Init();
			
			_bDisplayClue = false;
			if (GameManager.ClueDisplayChoice == GameManager.ClueDisplay.AfterTime) {
				// ClueDisplayValue is a delay in seconds; 10 gives a one-shot timer of 10000 ms.
				_teClue	= new TimeEvent(1, GameManager.ClueDisplayValue * 1000f, new TimeEvent.Call(ShowClue));
				ClockManager.AddTimeEvent(_teClue);
			} else if (GameManager.ClueDisplayChoice == GameManager.ClueDisplay.Always) {
				_bDisplayClue = true;
			}
		}
		
		public void ShowClue()
		{
			_bDisplayClue = true;
		}
		
		private void EndListening()
		{
			// The clue timer is removed so that ShowClue does not fire during the result screen.
			_bActive = false;
			if (_teClue!=null && !_teClue.IsDead)
				ClockManager.Remove(_teClue);
			GameStateManager.PushState(new GS_TrackResult(TrackResultType.TimeLimit));
		}

		#endregion

		#region Actions
		public void GiveUp()
		{
			// Giving up marks every player out of the game before the result is shown.
			for (int i = 0 ; i < PlayerManager.Count ; i++)
				PlayerManager.SetState(i, PlayerState.outGame);
			
			if (_teLimitedListening!=null && !_teLimitedListening.IsDead) {
				ClockManager.Remove(_teLimitedListening);
			}
			_bActive = false;
			
			GameStateManager.PushState(new GS_TrackResult(TrackResultType.Dismiss));
			
		}
		
		public void Quit()
		{
			// Players are always removed at index 0 until the list is empty, which avoids index
			// shifts.
			while (PlayerManager.Count > 0)
				PlayerManager.RemovePlayer(0);
			
			// The game is the only state on the stack: ChangeState replaces it with the main menu at
			// the next CheckStates (popping it first left an empty stack for this frame's Update).
			GameStateManager.ChangeState(new GS_MenuMain());
		}
		#endregion
	}
}
