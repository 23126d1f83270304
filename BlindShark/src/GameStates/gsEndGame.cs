/*
 * End-of-game screen listing each player's name, score and avatar, with winners drawn on a gold
 * band. Escape quits the program; Space removes every player and leaves for the menu.
 */
namespace BlindShark.GameStates{
	using System.Drawing;
	using SdlDotNet;

	using Obvaro.Audio;

	public class gsEndGame : GameState {

		private Surface cadre;
		private Surface[] avatars;
		
		private SdlDotNet.Font fTitle;
		private SdlDotNet.Font fPlayerName;
		private SdlDotNet.Font fPlayerScore;
		private SdlDotNet.Font fMessage;
		
		private string sFont;
		private string title;
		private string[] playerNames;
		private string[] playerScore;
		private string message;
		private bool[] winners;
		
		Rectangle cadreRegion;
		Rectangle titleRegion;
		Rectangle[] nameRegion;
		Rectangle[] scoreRegion;
		Rectangle[] avatarRegion;
		Rectangle messageRegion;
		
		public void Draw() {
			// The frame is reloaded on each draw so bands and text from the previous frame are not
			// kept.
			cadre = new Surface("gfx/background_infoWindow.png");
			
			cadre.Blit(fTitle.Render(title,Color.OrangeRed),titleRegion.Location);
			cadre.Blit(fMessage.Render(message,Color.AntiqueWhite),messageRegion.Location);
			for(int i=0; i < PlayerManager.Count; i++) {
				
				Color frontColor = Color.Orange;
				if(winners[i]) {
					// The band spans the frame width minus 20 px on each side and sits on the
					// player's 100 px row: y 75 for player 0 and 175 for player 1.
					Surface bandeauStatut = new Surface(new Size(cadre.Width - 40, 90));
					bandeauStatut.Fill(Color.Gold);
					cadre.Blit(bandeauStatut, new Point(20, 75 + 100 * i));
					frontColor = Color.Black;		
				}
				
				cadre.Blit(fPlayerName.Render(playerNames[i],frontColor),nameRegion[i].Location);
				cadre.Blit(fPlayerScore.Render(playerScore[i],frontColor),scoreRegion[i].Location);
				cadre.Blit(avatars[i],avatarRegion[i].Location);
			}
			
			ScreenManager.MainScreen.Blit(cadre, cadreRegion.Location);
	
		}
		
		public void CleanUp() {
			Events.Remove();
		}
		
		public void HandleEvents() {
			if(Events.Poll()) {
				KeyboardState ks = new KeyboardState();
				
				// Escape is checked before Space, so pressing both quits.
				if(ks[Key.Escape]) {
					GameStateManager.Quit();
					return;
				}
				
				if(ks[Key.Space]) {
					// Index 0 is removed each time because each removal shifts the remaining
					// players down; the loop stops when the count reaches zero.
					while(PlayerManager.Count > 0) {
						PlayerManager.RemovePlayer(0);
					}
					GameStateManager.PopState();
					GameStateManager.ChangeState(new gsMenu());
				}
			}
		}
		
		public void Update() {	}
		
		public void Init() {	}

	}
}
