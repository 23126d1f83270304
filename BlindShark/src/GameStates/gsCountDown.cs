/*
 * Shows a 3, 2, 1, 0 countdown centred on the screen, then pops itself off the state stack. A
 * clock event set to 1000 ms calls DecreaseCount, which lowers the count, re-centres the text and
 * pops the state when the count reaches -1.
 */
namespace BlindShark.GameStates {
	using System.Drawing;
	using SdlDotNet;
	
	public class gsCountDown : GameState {
		
		private Surface sCadre;
		
		private string sFont;
		
		private SdlDotNet.Font fMessage;
		
		private string sMessage;
		
		private Rectangle cadreRegion;
		private Rectangle messageRegion;
		
		private int iCount;
		
		public gsCountDown () {
			sCadre = new Surface("gfx/cadre_description.png");
			cadreRegion = new Rectangle(new Point(0,0), sCadre.Size);
			cadreRegion.Location = new Point ((ScreenManager.Width - sCadre.Width)/2, (ScreenManager.Height - sCadre.Height)/2);
			
			iCount = 3;
			
			sFont = "fonts/Fertigo_17b.otf";
			
			fMessage = new SdlDotNet.Font (sFont, 40);
			sMessage = iCount.ToString();
			messageRegion = new Rectangle(new Point(0,0),fMessage.SizeText(sMessage));
			messageRegion.Location = new Point ((sCadre.Width - messageRegion.Width)/2, (sCadre.Height - messageRegion.Height)/2);
			
			// The first argument, iCount+1 (4), matches the four calls that take the count from 3
			// through 2, 1 and 0 to -1.
			ClockManager.AddTimeEvent(new TimeEvent(iCount+1, 1000, new TimeEvent.Call(DecreaseCount)));
		}
		
		public void Draw() {
			sCadre = new Surface("gfx/cadre_description.png");
			sCadre.Blit(fMessage.Render(sMessage,Color.Red),messageRegion.Location);
			
			ScreenManager.MainScreen.Blit(sCadre,cadreRegion.Location);
		}
		
		public void CleanUp() {
			Events.Remove();
		}
		
		public void HandleEvents() {
		}
		
		public void Update() {
			
		}
		
		public void Init() {
		}
		
		public void DecreaseCount() {
			iCount--;
			sMessage = iCount.ToString();
			messageRegion = new Rectangle(new Point(0,0),fMessage.SizeText(sMessage));
			// The text is re-centred each time because the rendered width changes with the digit.
			messageRegion.Location = new Point ((sCadre.Width - messageRegion.Width)/2, (sCadre.Height - messageRegion.Height)/2);

			// 0 stays on screen for one interval; the call after it pops the state.
			if(iCount == -1) {
				GameStateManager.PopState();
			}
		}
	}
}
