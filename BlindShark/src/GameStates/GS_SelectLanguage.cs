/*
 * Language picker. Init fills a list box with one Language per .lng file in the languages folder
 * and centres it. Picking an entry raises SelectionChanged, which switches LanguageManager to that
 * language, shows the localized no-ask label and enables OK. The checkbox, label and OK button are
 * drawn only once that label has text. Validate stores the language and the no-ask choice, saves
 * the configuration and moves to the title screen.
 */
using System;

using System.Drawing;
using SdlDotNet.Core;
using SdlDotNet.Graphics;

using System.IO;

using BlindShark.Widgets;

namespace BlindShark.GameStates
{
    public class GS_SelectLanguage : GameState
    {
        private ListBox _lsbLanguages;
        private CheckBox _chkNoAskAnymore;
        private Label _lblNoAskAnymore;
        private Button _btnOK;

        public GS_SelectLanguage()
        {
            string font = "fonts/Fertigo_17b.otf";
            // Label.DefaultFont is a static setting; it is set here before any label of this state
            // is built.
            Label.DefaultFont = font;

            // The list of the available languages
            _lsbLanguages = new ListBox(250, 47);
            _lsbLanguages.SelectionChanged += new ListBox.SelectionChangedEvent(SelectLanguage);


            // The "ask it anymore" question and the checkbox
            _chkNoAskAnymore = new CheckBox(@"gfx/checkBoxes2.jpg");

            // Starts with empty text, which keeps the checkbox row and OK hidden in Draw until a
            // language is picked.
            _lblNoAskAnymore = new Label("", 22, Color.Black, TextAlignment.CenterLeft);


            // The validate button
            _btnOK = new Button(@"gfx/buttons1.jpg", true);
            _btnOK.Font = font;
            _btnOK.Text = "OK";
            _btnOK.TextColor = Color.Orange;
            _btnOK.TextSize = 20;

            _btnOK.Click += new Button.ClickEvent(Validate);
        }


        private void LoadLanguages()
        {
            // Load the available languages
            DirectoryInfo directory = new DirectoryInfo("languages");

            Language lng;

            // Each Language constructor switches LanguageManager.Language to its own ID to read
            // its description. After this loop, the current language is therefore the one from the
            // last file listed.
            foreach (FileInfo file in directory.GetFiles("*.lng"))
            {
                lng = new Language(file.Name);

                _lsbLanguages.AddItem(lng);
            }
        }



        #region Implementing IGameState
        public void Draw()
        {
            ScreenManager.MainScreen.Fill(Color.SaddleBrown);

            ScreenManager.MainScreen.Blit(_lsbLanguages.Surface, _lsbLanguages.Location);
            if (!_lblNoAskAnymore.Text.Equals(""))
            {
                ScreenManager.MainScreen.Blit(_chkNoAskAnymore.Surface, _chkNoAskAnymore.Location);
                ScreenManager.MainScreen.Blit(_lblNoAskAnymore.Surface, _lblNoAskAnymore.Location);
                ScreenManager.MainScreen.Blit(_btnOK.Surface, _btnOK.Location);
            }

        }
        public void CleanUp()
        {
            _lsbLanguages.CleanUp();
            _chkNoAskAnymore.CleanUp();
            _btnOK.CleanUp();
        }

        public void Init()
        {
            LoadLanguages();
            _lsbLanguages.Init();
            _lsbLanguages.Location = new Point((ScreenManager.Width - _lsbLanguages.Width) / 2, (ScreenManager.Height - _lsbLanguages.Height) / 2);

            _chkNoAskAnymore.Init();
            _chkNoAskAnymore.Location = new Point(10, ScreenManager.Height -10- _chkNoAskAnymore.Height);

            _lblNoAskAnymore.Location = new Point(_chkNoAskAnymore.Right + 10, _chkNoAskAnymore.Y);
            // The label starts 10 pixels right of the checkbox, which is itself 10 pixels from the
            // left edge. With this width, the label ends exactly at the right screen edge.
            _lblNoAskAnymore.Size = new Size(ScreenManager.Width - _chkNoAskAnymore.Width-20, _chkNoAskAnymore.Height);
            _lblNoAskAnymore.Init();

            _btnOK.Init();
            // Init resets OK to disabled; SelectLanguage is what enables it again.
            _btnOK.Enabled = false;
            _btnOK.X = ScreenManager.Width -10 - _btnOK.Width;
            _btnOK.Y = ScreenManager.Height - 10 - _btnOK.Height;
        }



        public void HandleEvents()
        {
            while (Events.Poll())
            {
                // Every polled event is offered to all three widgets, including those Draw keeps
                // hidden.
                _lsbLanguages.HandleEvents();
                _chkNoAskAnymore.HandleEvents();
                _btnOK.HandleEvents();
            }
        }

        public void Update()
        {

            
        }
        #endregion


        public void SelectLanguage()
        {
            Language lng = _lsbLanguages.SelectedItem as Language;
            // Switching the language here makes the NO_ASK lookup below return text in the picked
            // language.
            LanguageManager.Language = lng.ID;
            _lblNoAskAnymore.Text = LanguageManager.Get("NO_ASK");
            _lblNoAskAnymore.Init();

            _btnOK.Enabled = true;
        }



        public void Validate()
        {
            Language lng = _lsbLanguages.SelectedItem as Language;
            LanguageManager.Language = lng.ID;

            // Saved with the configuration: when the box is ticked, later starts open the title
            // screen and skip this one.
            LanguageManager.ChooseLanguage = !_chkNoAskAnymore.Checked;


            GameManager.SaveConfiguration();

            GameStateManager.ChangeState(new GS_TitleScreen());
        }
    }
}
