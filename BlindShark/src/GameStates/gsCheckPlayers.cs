/*
 * Shows a presence check before each track: every player still in game must press their own key
 * before the countdown starts. The constructor copies each player's state into checkedPlayers, and
 * HandleEvents marks players whose key is down. Update turns each mark into a status line and
 * changes to gsCountDown once nobody is left waiting. Draw paints each name and status line in the
 * colour of its mark.
 */
namespace BlindShark.GameStates {
	using System.Drawing;
	using SdlDotNet;
	
	public class gsCheckPlayers : GameState {
		
		private Surface sCadre;
		
		private string sFont;
		
		private SdlDotNet.Font fTitle;
		private SdlDotNet.Font fPlayerName;
		private SdlDotNet.Font fPlayerInstruction;
		private SdlDotNet.Font fMessage;
		
		private string sTitle;
		private string[] sPlayerNames;
		private string[] sPlayerInstructions;
		private string sMessage;
		
		private Rectangle titleRegion;
		private Rectangle[] nameRegion;
		private Rectangle[] instructionRegion;
		private Rectangle messageRegion;
		
		/// <summary>
		/// Per-player mark: 1 is waiting for a key press, 0 has confirmed and -1 is out of the
		/// game. Only 1 holds back the countdown.
		/// </summary>
		private int[] checkedPlayers;
		
		public gsCheckPlayers () {
			sCadre = new Surface("gfx/background_infoWindow.png");
			
			sFont = "fonts/Fertigo_17b.otf";
			
			fTitle = new SdlDotNet.Font(sFont, 36);
			fTitle.Underline = true;
			sTitle = "Contrôle de présence";
			titleRegion = new Rectangle(new Point(0,20),fTitle.SizeText(sTitle));
			titleRegion.X = ((sCadre.Width - titleRegion.Width)/2);
			
			fMessage = new SdlDotNet.Font(sFont, 24);
			sMessage = "Pressez votre touche";
			messageRegion = new Rectangle(new Point(0,450),fMessage.SizeText(sMessage));
			messageRegion.X = ((sCadre.Width - messageRegion.Width)/2);
			
			fPlayerName = new SdlDotNet.Font(sFont, 30);
			fPlayerInstruction = new SdlDotNet.Font(sFont, 26);
			
			checkedPlayers = new int[PlayerManager.Count];

			sPlayerNames = new string[PlayerManager.Count];
			sPlayerInstructions = new string[PlayerManager.Count];
			
			nameRegion = new Rectangle[PlayerManager.Count];
			instructionRegion = new Rectangle[PlayerManager.Count];
			
			for(int i=0; i < PlayerManager.Count; i++) {
				// States other than inGame and outGame match no case and keep the array default of
				// 0, so such a player counts as already checked.
				switch(PlayerManager.GetState(i)) {
					case GameElements.PlayerState.inGame:
						checkedPlayers[i] = 1;
						break;
					case GameElements.PlayerState.outGame:
						checkedPlayers[i] = -1;
						break;
				}
				sPlayerNames[i] = PlayerManager.GetName(i);
				sPlayerInstructions[i] = "";
				
				// Rows are 100 px apart: player 0's name sits at y 70 and its status line at 110,
				// while player 1's are at 170 and 210.
				nameRegion[i] = new Rectangle(new Point(20,70+i*100),fPlayerName.SizeText(sPlayerNames[i]));
				instructionRegion[i] = new Rectangle(new Point(50,110+i*100), new Size(0,0));
			}
			
		}
		
		public void Draw() {
			// The frame is reloaded on every draw, so text blitted in the previous frame does not
			// pile up under this frame's text.
			sCadre = new Surface("gfx/background_infoWindow.png");
			
			sCadre.Blit(fTitle.Render(sTitle,Color.OrangeRed),titleRegion.Location);
			sCadre.Blit(fMessage.Render(sMessage,Color.AntiqueWhite),messageRegion.Location);
			for(int i=0; i < PlayerManager.Count; i++) {
				Color frontColor = Color.Black;
				if(checkedPlayers[i] == -1) {
					frontColor = Color.Red;
				} else if(checkedPlayers[i] == 0) {
					frontColor = Color.Green;
				} else if(checkedPlayers[i] == 1) {
					frontColor = Color.Orange;
				}
				sCadre.Blit(fPlayerName.Render(sPlayerNames[i],frontColor),nameRegion[i].Location);
				sCadre.Blit(fPlayerInstruction.Render(sPlayerInstructions[i],frontColor),instructionRegion[i].Location);
			}
			
			ScreenManager.MainScreen.Blit(sCadre,new Point(150,50));
		}
		
		public void CleanUp() {
			Events.Remove();
		}
		
		public void HandleEvents() {
			if(Events.Poll()) {
				KeyboardState ks = new KeyboardState();
				for(int i=0; i < PlayerManager.Count; i++) {
					// Only waiting players are flipped, so an out-of-game player's key is ignored
					// and a repeated press changes nothing.
					if(checkedPlayers[i] == 1 && ks.IsKeyPressed(PlayerManager.GetKey(i))) {
						checkedPlayers[i] = 0;
					}
				}
			}
		}
		
		public void Init() {
		}
		
		public void Update() {
			
			bool allPlayersChecked = true;
			for(int i=0; i < PlayerManager.Count; i++) {
				// Stays true only if every mark is 0 or -1. With no players the loop never runs
				// and the countdown starts at once.
				allPlayersChecked &= checkedPlayers[i] <= 0;
				if(checkedPlayers[i] == -1) {
					sPlayerInstructions[i] = "Hors-jeu";
				} else if(checkedPlayers[i] == 0) {
					sPlayerInstructions[i] = "Présence vérifiée ... OK";
				} else if(checkedPlayers[i] == 1) {
					sPlayerInstructions[i] = "Vérification de la présence en cours ...";
				}
			}
			
			if(allPlayersChecked) {
				GameStateManager.ChangeState(new gsCountDown());
			}
		}
	}
}
