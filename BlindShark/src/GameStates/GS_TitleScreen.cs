/*
 * Title screen on a black background. It shows a logo scaled and centred on screen, plus the
 * localized title, subtitle, web text, and a version text followed by the file version of
 * blindshark.exe. The texts are measured and placed once in the constructor and rendered again on
 * every Draw. A time event registered with ClockManager turns on the press-space prompt, which
 * Draw omits until then. Escape quits the game and Space opens the main menu.
 */
using System;
using SdlDotNet.Core;
using SdlDotNet.Graphics;
using System.Drawing;
using Font = SdlDotNet.Graphics.Font;

namespace BlindShark.GameStates
{
    public class GS_TitleScreen : GameState
    {
        private Surface _sfLogo;
        private string _sFont;


        private Font _fTitle;
        private Font _fSubtitle;
        private Font _fWeb;
        private Font _fPressSpaceKey;
		private Font _fVersion;

        private string _sTitle;
        private string _sSubtitle;
        private string _sWeb;
        private string _sPress;
		private string _sVersion;
        private bool _bDisplayPress;

        private Rectangle _rctLogo;
        private Rectangle _rctTitle;
        private Rectangle _rctSubtitle;
        private Rectangle _rctWeb;
        private Rectangle _rctPress;
		private Rectangle _rctVersion;


        public GS_TitleScreen()
        {
            _sFont = "fonts/Fertigo_17b.otf";
            InitTexts();

            _bDisplayPress = false;
            // The callback only sets _bDisplayPress; ClockManager.Tick in the main loop is what
            // drives the event.
            ClockManager.AddTimeEvent(new TimeEvent(1, 3000, new TimeEvent.Call(ActivePressDisplay)));

        }
        
		
		#region Implementing IGameState
		public void CleanUp()
        {
            _sfLogo = null;
        }

		public void HandleEvents()
        {
            while (Events.Poll())
            {
				// A new KeyboardState reads the keys held at this moment, not the key of the
				// polled event. If both keys are held, Escape wins.
				SdlDotNet.Input.KeyboardState ks = new SdlDotNet.Input.KeyboardState();
                if (ks[SdlDotNet.Input.Key.Escape])
                {
                   GameStateManager.Quit();
                }

                else if (ks[SdlDotNet.Input.Key.Space])
                {
                    GameStateManager.ChangeState(new GS_MenuMain());
                }
            }
        }

		public void Update()
        {
            
        }

		public void Draw()
        {
            ScreenManager.MainScreen.Fill(Color.Black);

            ScreenManager.MainScreen.Blit(_sfLogo, _rctLogo.Location);

            ScreenManager.MainScreen.Blit(_fTitle.Render(_sTitle, Color.AntiqueWhite),
                _rctTitle.Location);
            ScreenManager.MainScreen.Blit(_fSubtitle.Render(_sSubtitle, Color.AntiqueWhite),
                _rctSubtitle.Location);
            ScreenManager.MainScreen.Blit(_fWeb.Render(_sWeb, Color.LightBlue),
                _rctWeb.Location);
			ScreenManager.MainScreen.Blit(_fVersion.Render(_sVersion, Color.LightGray),
				_rctVersion.Location);

            if (_bDisplayPress)
            {
                ScreenManager.MainScreen.Blit(_fPressSpaceKey.Render(_sPress, Color.LightSteelBlue),
                _rctPress.Location);
            }
        }


		public void Init()
        {
            // First the logo
            _sfLogo = SurfaceManager.GetSurface("gfx/logo.png");
            // The smaller of the two ratios keeps the aspect ratio and fits the logo inside 70% of
            // both screen dimensions. For an 800x600 screen and a 400x200 logo, the ratios are 2.1
            // by height and 1.4 by width; 1.4 gives a 560x280 logo placed at (120, 160).
            float scale_factor = System.Math.Min(
                70.0f * ScreenManager.Height / (100.0f * _sfLogo.Height),
                70.0f * ScreenManager.Width / (100.0f * _sfLogo.Width));
            _sfLogo = _sfLogo.CreateStretchedSurface(new Size(
                System.Convert.ToInt32(_sfLogo.Width * scale_factor),
                System.Convert.ToInt32(_sfLogo.Height * scale_factor)));
            _rctLogo = new Rectangle(
                (ScreenManager.Width - _sfLogo.Width) / 2,
                (ScreenManager.Height - _sfLogo.Height) / 2,
                _sfLogo.Width, _sfLogo.Height);
        }
        #endregion


        private void ActivePressDisplay()
        {
            _bDisplayPress = true;
        }
        

        private void InitTexts()
        {
            _sTitle = LanguageManager.Get("TS_Title");
            _fTitle = new Font(_sFont, 40);
            _rctTitle = new Rectangle(new Point(40, 40), _fTitle.SizeText(_sTitle));


            _sSubtitle = LanguageManager.Get("TS_Subtitle");
            _fSubtitle = new Font(_sFont, 32);
            _rctSubtitle = new Rectangle(new Point(60, 100), _fSubtitle.SizeText(_sSubtitle));


            _sWeb = LanguageManager.Get("TS_Web");
            _fWeb = new Font(_sFont, 18);
            _rctWeb = new Rectangle(new Point(0, 5), _fWeb.SizeText(_sWeb));
            // The web text sits in the top-right corner with a 5-pixel margin.
            _rctWeb.X = ScreenManager.Width - _rctWeb.Width - 5;

            _sVersion = LanguageManager.Get("TS_Version") + System.Diagnostics.FileVersionInfo.GetVersionInfo("blindshark.exe").FileVersion;
            _fVersion = new Font(_sFont, 12);
            _rctVersion = new Rectangle(new Point(5, 0), _fVersion.SizeText(_sVersion));
            // The version text sits in the bottom-left corner, flush with the bottom edge.
            _rctVersion.Y = ScreenManager.Height -_rctVersion.Height;

            _sPress = LanguageManager.Get("TS_Press");
            _fPressSpaceKey = new Font(_sFont, 32);
            _rctPress = new Rectangle(new Point(5, 0), _fPressSpaceKey.SizeText(_sPress));
            _rctPress.Y = ScreenManager.Height - _rctPress.Height - 10;
            // Uses _rctVersion, so the version text must be measured first. The prompt sits 10
            // pixels above the bottom, centred in the width to the right of the version text plus
            // a 5-pixel gap. With a screen 800 wide, version text 100 wide and prompt 300 wide:
            // (800-100-300-5)/2 + 105 = 197 + 105 = 302.
            _rctPress.X = (ScreenManager.Width - _rctVersion.Width - _rctPress.Width - 5)/ 2 + _rctVersion.Width + 5;
        }
    }
}
