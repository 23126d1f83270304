/*
 * Title screen: a scaled, centred logo with the program name, subtitle, link and version text. A
 * prompt appears once a 3000 ms clock event fires after construction. Keys lead away from it:
 * Escape quits, Space opens the menu and P opens player setup.
 */
namespace BlindShark.GameStates {
	using System.Diagnostics;
	using System.Drawing;

	using SdlDotNet;
	using Obvaro.Audio;

	public class gsTitleScreen : GameState {
		private Surface sLogo;
		
		private string sFont;
		private SdlDotNet.Font fTitle;
		private SdlDotNet.Font fSubtitle;
		private SdlDotNet.Font fWeb;
		private SdlDotNet.Font fPressSpaceKey;
		private SdlDotNet.Font fVersion;
		
		private string sTitle;
		private string sSubtitle;
		private string sWeb;
		private string sPress;
		private string sVersion;
		
		private bool bDisplayPress;
		
		private Rectangle logoRegion;
		private Rectangle titleRegion;
		private Rectangle subtitleRegion;
		private Rectangle webRegion;
		private Rectangle pressRegion;
		private Rectangle versionRegion;
		
		public gsTitleScreen() {
			InitBackground();
		}
		
		private void InitBackground() {
			sLogo = new Surface("gfx/logo.png");
			// Scales the logo to fit inside 70 % of the screen in both directions while keeping
			// its proportions. A 400 by 400 logo on an 800 by 600 screen gets min(1.05, 1.4) =
			// 1.05 and becomes 420 by 420.
			float rate = System.Math.Min ((float)(70f * ScreenManager.Height / (100f * sLogo.Height)), (float)(70f * ScreenManager.Width / (100f * sLogo.Width)));
			sLogo = sLogo.Stretch(new Size(System.Convert.ToInt32(sLogo.Width * rate), System.Convert.ToInt32(sLogo.Height * rate)));			
			// Centred on the screen: the 420 by 420 example lands at (190, 90).
			logoRegion = new Rectangle(new Point(System.Convert.ToInt32((ScreenManager.Width-sLogo.Width)/2), System.Convert.ToInt32((ScreenManager.Height-sLogo.Height)/2)), sLogo.Size);
						
			sFont = "fonts/Fertigo_17b.otf";
			
			sTitle = "BlindShark";
			fTitle = new SdlDotNet.Font(sFont, 40);
			titleRegion = new Rectangle(new Point(40,40),fTitle.SizeText(sTitle));
			
			sSubtitle = "Logiciel de Blind-Test";
			fSubtitle = new SdlDotNet.Font(sFont, 32);
			subtitleRegion = new Rectangle(new Point(60,100),fSubtitle.SizeText(sSubtitle));
			
			sWeb = "http://blindtest.example/";
			fWeb = new SdlDotNet.Font(sFont, 18);
			webRegion = new Rectangle(new Point(0,5),fWeb.SizeText(sWeb));
			// Right-aligned 5 px from the screen's right edge.
			webRegion.X = ScreenManager.Width - webRegion.Width - 5;
			
			// Read from the executable's file version; GetVersionInfo throws FileNotFoundException
			// when the file is not found.
			sVersion = "version " + FileVersionInfo.GetVersionInfo("blindshark.exe").FileVersion;
			fVersion = new SdlDotNet.Font(sFont, 12);
			versionRegion = new Rectangle(new Point(5,0),fVersion.SizeText(sVersion));
			versionRegion.Y = ScreenManager.Height - versionRegion.Height;
						
			sPress = "Pressez la touche Espace ...";
			fPressSpaceKey = new SdlDotNet.Font(sFont, 32);
			pressRegion = new Rectangle(new Point(5,0),fPressSpaceKey.SizeText(sPress));
			pressRegion.Y = ScreenManager.Height - pressRegion.Height - 10;
			// Centres the prompt in the space to the right of the version text. With an 800 px
			// screen, a 100 px version and a 400 px prompt, x is (800 - 100 - 400 - 5) / 2 + 105 =
			// 147 + 105 = 252.
			pressRegion.X = ((ScreenManager.Width - versionRegion.Width - pressRegion.Width - 5) / 2) + versionRegion.Width + 5;
			
			bDisplayPress = false;
						
			// The event calls ActivePressDisplay, which only sets the flag that Draw checks.
			ClockManager.AddTimeEvent(new TimeEvent(1, 3000, new TimeEvent.Call(ActivePressDisplay)));
		}

		public void CleanUp() {
		}
		
		public void HandleEvents() {
			Events.Poll();
			KeyboardState keyboardState = new KeyboardState();
			
			// Keys are tested in this order and each transition returns, so Escape wins over Space
			// and Space over P when several keys are held.
			if(keyboardState[Key.Escape]) {
				GameStateManager.Quit();
				return;
			}
			
			if(keyboardState[Key.Space]) {
				GameStateManager.ChangeState(new gsMenu());
				return;
			}
		
			if(keyboardState[Key.P]) {
				GameStateManager.ChangeState(new gsConfigurePlayers());
			}

		}

		public void Update() {
			
		}

		public void Draw() {
			// The screen is cleared first because the logo and texts are blitted over whatever the
			// previous frame left.
			ScreenManager.MainScreen.Fill(Color.Black);
			ScreenManager.MainScreen.Blit(sLogo, logoRegion.Location);
			
			ScreenManager.MainScreen.Blit(fTitle.Render(sTitle,Color.AntiqueWhite),titleRegion.Location);
			ScreenManager.MainScreen.Blit(fSubtitle.Render(sSubtitle,Color.AntiqueWhite),subtitleRegion.Location);
			ScreenManager.MainScreen.Blit(fWeb.Render(sWeb,Color.LightBlue), webRegion.Location);
			ScreenManager.MainScreen.Blit(fVersion.Render(sVersion,Color.LightGray), versionRegion.Location);
			if(bDisplayPress) {
				ScreenManager.MainScreen.Blit(fPressSpaceKey.Render(sPress,Color.LightSteelBlue), pressRegion.Location);				
			}
		}
		
		public void Init(){}
		
		private void ActivePressDisplay() {bDisplayPress = true;}
	}
}
