/*
 * Runs one track round: it draws the tracklist details, the clue and a badge for each player. It
 * hands control to another state when a player buzzes, the dismiss area is clicked, the music ends
 * or the listening time runs out. bActive tells whether this state is in control: each hand-off
 * clears it and pushes a state on top, and Update and the detailed Draw branch only work while it
 * is set. Clue and listening timers are created per track, paused while a player answers and
 * resumed when Update finds no answer pending.
 */
namespace BlindShark.GameStates {
	using System.Drawing;
	using SdlDotNet;

	using Obvaro.Audio;

	public class gsInGame : GameState {
		/// <summary>
		/// Set by the first Update, which subscribes to EndMusic and pushes key selection before
		/// any track work starts.
		/// </summary>
		private bool bActive;
		private bool bInitialized;
		
		private Surface backgroundActive;
		private Surface backgroundInactive;
		private Surface player;
		private Surface playerOut;
		private Surface sfTracklistDescription;
		private Surface[] sPlayers;
		
		private GameElements.PlayerState[] playersStates;
		private string sFont;
		private SdlDotNet.Font fTracklistTitle;
		private SdlDotNet.Font fTracklistDescription;
		private SdlDotNet.Font fTracklistAuthor;
		private SdlDotNet.Font fPlayerName;
		private SdlDotNet.Font fPlayerScore;
		
		private string sTracklistTitle;
		private string sTracklistDescription;
		private string sTracklistAuthor;
		
		private Rectangle tracklistTitleRegion;
		private Rectangle tracklistDescriptionRegion;
		private Rectangle tracklistAuthorRegion;
		
		private bool displayClue;
		private SdlDotNet.Font fClue;
		private string sClue;
		private Rectangle clueRegion;
		private TimeEvent clueTimeEvent;
		
		private Surface sClueBg;
		private Rectangle clueBgRegion;

		private TimeEvent limitedListeningTimeEvent;
		
		private Rectangle dismissRegion;
		
		public gsInGame() {
			// Screen area where a left click ends the track for everyone with a Dismiss result.
			dismissRegion = new Rectangle(75,285,200,40);
			
			InitBackground();
			
			player = SurfaceManager.GetSurface("gfx/playerOK.png");
			playerOut = SurfaceManager.GetSurface("gfx/playerNOK.png");
			
			sFont = "fonts/Fertigo_17b.otf";
			
			sPlayers = new Surface[PlayerManager.Count];
			playersStates = new GameElements.PlayerState[PlayerManager.Count];
		
			fPlayerName = new SdlDotNet.Font(sFont, 16);
			fPlayerScore = new SdlDotNet.Font(sFont, 24);
			
			for(int i=0; i < PlayerManager.Count; i++) {
				InitPlayer(i);
			}
			
			fTracklistTitle = new SdlDotNet.Font(sFont, 36);
			fTracklistTitle.Underline = true;
			sTracklistTitle = GameManager.TracklistName;
			tracklistTitleRegion = new Rectangle(new Point(65,65),fTracklistTitle.SizeText(sTracklistTitle));
			tracklistTitleRegion.X = (backgroundActive.Width - tracklistTitleRegion.Width)/2;

			fTracklistDescription = new SdlDotNet.Font(sFont, 18);
			sTracklistDescription = GameManager.TracklistDescription;
			tracklistDescriptionRegion = new Rectangle(310,135,400,180);
			sfTracklistDescription = new Surface(tracklistDescriptionRegion.Size);
			sfTracklistDescription.Fill(Color.Black);
			// The description is rendered once, wrapped to the 400 px region, on a black surface.
			// Black is then made transparent so only the text shows over the background.
			sfTracklistDescription.Blit(fTracklistDescription.Render(sTracklistDescription,Color.Orange, true, tracklistDescriptionRegion.Width, 8), new Point(0,0));
			sfTracklistDescription.Transparent = true;
			sfTracklistDescription.TransparentColor = Color.Black;
			
			fTracklistAuthor = new SdlDotNet.Font(sFont, 18);
			fTracklistAuthor.Italic = true;
			// An empty author gives an empty line instead of a bare prefix.
			sTracklistAuthor = GameManager.TracklistAuthor != "" ? "tracklist par " + GameManager.TracklistAuthor : "";
			tracklistAuthorRegion = new Rectangle(new Point(300,300),fTracklistAuthor.SizeText(sTracklistAuthor));
			// Right-aligned so the text ends at x 720.
			tracklistAuthorRegion.X = 720 - tracklistAuthorRegion.Width;
						
			fClue = new SdlDotNet.Font(sFont, 24);
			displayClue = false;
			clueTimeEvent = null;
			
			sClueBg = SurfaceManager.GetSurface("gfx/clueArea.png");
			clueBgRegion.Size = sClueBg.Size;
			clueBgRegion.Y = 352;
			clueBgRegion.X = 100;
			
			limitedListeningTimeEvent = null;
			
			bActive = true;
			bInitialized = false;
		}
		
		private void InitBackground() {
			backgroundActive = SurfaceManager.GetSurface("gfx/inGame.png");
			backgroundInactive = SurfaceManager.GetSurface("gfx/background.png");
			backgroundActive = backgroundActive.Stretch(ScreenManager.MainScreen.Size);
			backgroundInactive = backgroundInactive.Stretch(ScreenManager.MainScreen.Size);
		}

		public void CleanUp() {
			Events.Remove();
			// A game that is left must not answer the end of a track in a later game.
			AudioEngine.EndMusic -= new EndMusicEventHandler(EndMusic);
		}
		
		public void HandleEvents() {
			// Entering HandleEvents marks the state active again; the branches below clear it
			// before pushing another state.
			bActive = true;
			if(Events.Poll() && bActive) {		
				//gestion des touches des joueurs
				if(Mouse.IsButtonPressed(MouseButton.PrimaryButton) && dismissRegion.Contains(Mouse.MousePosition)) {
					for(int i=0; i < PlayerManager.Count; i++) {
						PlayerManager.SetState(i, GameElements.PlayerState.outGame);
					}
					if(limitedListeningTimeEvent != null && !limitedListeningTimeEvent.IsDead) {
						ClockManager.Remove(limitedListeningTimeEvent);
					}
					bActive = false;
					GameStateManager.PushState(new gsTrackResult(TrackResultType.Dismiss));
				}
								
				KeyboardState ks = new KeyboardState();
				// Players are scanned in index order, and the first in-game player whose key is
				// down takes the answer. The return stops a second player from answering in the
				// same poll.
				for(int i=0; i < PlayerManager.Count; i++) {
					if(ks.IsKeyPressed(PlayerManager.GetKey(i)) && PlayerManager.GetState(i) == GameElements.PlayerState.inGame) {					
						PlayerManager.SetState(i, GameElements.PlayerState.answering);
						// The music and both timers are paused so the listening limit and the clue
						// delay do not run while the answer is given.
						AudioEngine.PauseMusic();
						bActive = false;
						if(clueTimeEvent != null) {clueTimeEvent.IsPaused = true;}
						if(limitedListeningTimeEvent != null) {limitedListeningTimeEvent.IsPaused = true;}
						GameStateManager.PushState(new gsPlayerAnswer(this));
						return;
					}
				}
			}
		}

		public void Update() {
			
			if(!bActive) {return;}
			
			// The first update only hooks the end-of-music handler and pushes key selection; the
			// track and its timers start when the game is back on top.
			if(!bInitialized) {Initialized(); return;}
			
			// NewSong is set when the track changes. Handling it here, once per track, sets up the
			// clue and replaces any listening timer left from the previous track.
			if(GameManager.NewSong) {
				InitClue(GameManager.CurrentTrack.Clue);
				if(GameManager.LimitedListening) {
					if(limitedListeningTimeEvent != null && !limitedListeningTimeEvent.IsDead) {
						ClockManager.Remove(limitedListeningTimeEvent);
					}
					// ListeningTime is in seconds: a value of 30 gives a 30 000 ms event that
					// calls EndListening.
					limitedListeningTimeEvent = new TimeEvent(1, GameManager.ListeningTime * 1000, new TimeEvent.Call(EndListening));
					ClockManager.AddTimeEvent(limitedListeningTimeEvent);				
				}
				GameManager.NewSong = false;
			}
			
			// Runs when the state is back in control with no player answering and the music still
			// paused. PauseMusic is called again, both timers resume and the badges are rebuilt to
			// show current states and scores.
			if(PlayerManager.Answering == -1 && AudioEngine.MusicPaused && bActive) {
				AudioEngine.PauseMusic();
				if(clueTimeEvent != null) {clueTimeEvent.IsPaused = false;}
				if(limitedListeningTimeEvent != null) {limitedListeningTimeEvent.IsPaused = false;}
				for(int i=0; i < PlayerManager.Count; i++) {
					InitPlayer(i);
				}
			}
			
			AudioEngine.Update();
		}

		public void Draw() {
			
			if(bActive) {
				ScreenManager.MainScreen.Blit(backgroundActive);
				ScreenManager.MainScreen.Blit(fTracklistTitle.Render(sTracklistTitle,Color.OrangeRed), tracklistTitleRegion.Location);
				ScreenManager.MainScreen.Blit(sfTracklistDescription,tracklistDescriptionRegion.Location);
				ScreenManager.MainScreen.Blit(fTracklistAuthor.Render(sTracklistAuthor,Color.Orange), tracklistAuthorRegion.Location);
				if(sClue != null && displayClue) {
					ScreenManager.MainScreen.Blit(sClueBg,clueBgRegion.Location);
					ScreenManager.MainScreen.Blit(fClue.Render(sClue,Color.BurlyWood), clueRegion.Location);
				}
			} else {
				ScreenManager.MainScreen.Blit(backgroundInactive);
			}
			
			for(int i=0; i < PlayerManager.Count; i++) {
				// Badges are 190 px apart and centred on x 325: with three players they start at x
				// 135, 325 and 515. They sit on the bottom edge of the screen.
				Point pt = new Point(325-95*(PlayerManager.Count-1) + i*190, ScreenManager.Height - player.Height);					
				ScreenManager.MainScreen.Blit(sPlayers[i], pt);			
			}
			
		}
		


		public void Init() {}
		

		private void Initialized() {
			AudioEngine.EndMusic += new EndMusicEventHandler(EndMusic);
			
			bInitialized = true;
			bActive = false;
			GameStateManager.PushState(new gsSelectKey());
		}
		
		private void EndMusic(object sender, System.EventArgs e) {
			// Ignored unless this state is in control, so a track that ends while another state is
			// on top pushes no result.
			if(bActive) {
				bActive = false;
				if(limitedListeningTimeEvent != null && !limitedListeningTimeEvent.IsDead) {
					ClockManager.Remove(limitedListeningTimeEvent);
				}
				GameStateManager.PushState(new gsTrackResult(TrackResultType.TrackEnd));				
			}
		}
		
		public void InitPlayer(int iPlayer) {
			// Rebuilds the badge from scratch: a transparent surface the size of the base image,
			// then the base image, the avatar, the name and the score.
			sPlayers[iPlayer] = new Surface(player.Size);
			sPlayers[iPlayer].Fill(Color.Transparent);
			sPlayers[iPlayer].Transparent = true;
			sPlayers[iPlayer].TransparentColor = Color.Transparent;
			playersStates[iPlayer] = PlayerManager.GetState(iPlayer);
			// inGame and answering share the same base image; outGame uses the other one.
			switch(playersStates[iPlayer]) {
				case GameElements.PlayerState.inGame:
					sPlayers[iPlayer].Blit(player);
					break;
				case GameElements.PlayerState.answering:
					sPlayers[iPlayer].Blit(player);
					break;
				case GameElements.PlayerState.outGame:
					sPlayers[iPlayer].Blit(playerOut);
					break;
			}
			Surface sAvatar = SurfaceManager.GetSurface("avatars/" + PlayerManager.GetAvatar(iPlayer)).Stretch(new Size(76,76));
 			sPlayers[iPlayer].Blit(sAvatar,new Point(37,22));
 			
 			Surface sName = fPlayerName.Render(PlayerManager.GetName(iPlayer),Color.Yellow);
			// Centres the name in a 110 by 24 box whose corner is at (20, 106): a name 60 px wide
			// lands at x 45.
			Point ptName = new Point((110 - sName.Width)/2, (24 - sName.Rectangle.Height)/2);
 			sPlayers[iPlayer].Blit(sName,new Point(20 + ptName.X,106 + ptName.Y));
 			
 			Surface sScore = fPlayerScore.Render(PlayerManager.GetScore(iPlayer).ToString(),Color.AntiqueWhite);
 			// The score is centred the same way in a 44 by 34 box at (90, 148).
 			Point ptScore = new Point((44 - sScore.Rectangle.Width)/2, (34 - sScore.Rectangle.Height)/2);
 			sPlayers[iPlayer].Blit(sScore,new Point(90 + ptScore.X,148 + ptScore.Y));
		}
		
		public void InitClue(string clue) {
			displayClue = false;
			// Any clue timer from the previous track is removed so it cannot show this track's
			// clue early.
			if(clueTimeEvent != null && !clueTimeEvent.IsDead) {
				ClockManager.Remove(clueTimeEvent);
			}
			
			// A choice value of 0 or an empty clue leaves displayClue false, so no clue is drawn
			// even though sClue may still hold the previous clue.
			if ((int)GameManager.ClueDisplayChoice == 0) {return;}
			if (clue == "") {return;}

			sClue = clue;
			clueRegion.Size = fClue.SizeText(sClue);
			clueRegion.X = (ScreenManager.MainScreen.Width - clueRegion.Width) / 2;
			clueRegion.Y = 360;
							
			displayClue = false;
			
			
			if (GameManager.ClueDisplayChoice == GameManager.ClueDisplay.AfterTime) {			
				// ClueDisplayValue is in seconds; ShowClue runs when the timer fires.
				clueTimeEvent = new TimeEvent(1, GameManager.ClueDisplayValue * 1000, new TimeEvent.Call(ShowClue));
				ClockManager.AddTimeEvent(clueTimeEvent);
			} else if (GameManager.ClueDisplayChoice == GameManager.ClueDisplay.Always) {
				displayClue = true;
			}
		}
		
		public void ShowClue() {displayClue = true;}
		
		private void EndListening() {
			bActive = false;
			// The clue timer is removed so it cannot fire while the TimeLimit result is on top.
			if(clueTimeEvent != null && !clueTimeEvent.IsDead) {
				ClockManager.Remove(clueTimeEvent);
			}
			GameStateManager.PushState(new gsTrackResult(TrackResultType.TimeLimit));				
		}
	}
}
