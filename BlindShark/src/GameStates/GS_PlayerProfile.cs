/*
 * Screen for creating a player profile or editing an existing one, chosen by which constructor is
 * used. The constructors load or default the Profile and build widgets through InitComponents.
 * Init must run next: it composes the frame, places the gallery, lays out the buttons and creates
 * the name TextBox that HandleEvents, Draw and CleanUp use. Each frame, every polled event drives
 * all four widgets. Validate copies the name and the chosen avatar into the Profile and writes it
 * as XML under profiles. Cancel then leaves for the players menu after a creation, or for profile
 * selection after an edit.
 */
using System;
using System.Collections.Generic;
using System.Text;
using SdlDotNet.Graphics;
using SdlDotNet.Input;
using System.Drawing;
using BlindShark.Widgets;
using BlindShark.GameElements;
using System.IO;
using Font = SdlDotNet.Graphics.Font;

namespace BlindShark.GameStates
{
    public class GS_PlayerProfile : GameState
    {
        #region VARS

        Surface _sfFrame;
        string _sFont;
        Font _fTitle;
        string _sTitle;

        TextBox _txtName;        
        Button _btnValidate;
        Button _btnCancel;
        ImageGallery _glAvatars;
        List<string> _lsAvatars;

        Rectangle _rctFrame;
        Rectangle _rctTitle;

        /// <summary>
        /// Decides both whether Validate derives a new file name and which screen Cancel returns
        /// to.
        /// </summary>
        bool _bCreateNewPlayer;
        Profile _prProfile;
        /// <summary>
        /// Profile file name relative to the profiles folder; it stays empty on creation until
        /// Validate builds it.
        /// </summary>
        string _sProfileFile;
        
        #endregion

        #region CONSTRUCTOR

        public GS_PlayerProfile()
        {
            _prProfile = new Profile();
            _prProfile.Name = LanguageManager.Get("PP_DefaultName");
            _bCreateNewPlayer = true;
            _sProfileFile = "";
            _sTitle = LanguageManager.Get("PP_TitleCreation");
            InitComponents();
        }

        public GS_PlayerProfile(string playerFile)
        {
            // The file name is taken relative to the profiles folder and kept, so Validate saves
            // back over the same file.
            _prProfile = new Profile("profiles\\" + playerFile);
            _bCreateNewPlayer = false;
            _sProfileFile = playerFile;
            _sTitle = LanguageManager.Get("PP_TitleModification");
            InitComponents();
            // Avatar paths come from Directory.GetFiles with an "avatars" prefix and the system's
            // separator, so the stored picture name has to be prefixed the same way to be found.
            _glAvatars.SelectedIndex = _lsAvatars.IndexOf(Path.Combine("avatars", _prProfile.PictureFile));
        }

        private void InitComponents()
        {
            _sFont = "fonts/Fertigo_17b.otf";
            _fTitle = new Font(_sFont, 36);
            _fTitle.Underline = true;

            // The avatar list must exist before the gallery is filled from it, and its order is
            // what SelectedIndex refers to.
            InitAvatars();
            _glAvatars = new ImageGallery();
            _glAvatars.BackColor = Color.Brown;
            _glAvatars.BorderColor = Color.Black;
            _glAvatars.BorderSize = 2;
            _glAvatars.Size = new Size(404, 204);
            _glAvatars.CenterImageSize = new Size(180, 180);
            _glAvatars.SideImageSize = new Size(90, 90);
            _glAvatars.AddRange(_lsAvatars);

            _btnValidate = new Button("gfx/buttons1.jpg", true);
            _btnValidate.Click += new Button.ClickEvent(Validate);
            _btnValidate.Font = _sFont;
            _btnValidate.Text = LanguageManager.Get("PP_ValidateButton");
            _btnValidate.TextColor = Color.Orange;
            _btnValidate.TextSize = 20;
            _btnCancel = new Button("gfx/buttons1.jpg", true);
            _btnCancel.Click += new Button.ClickEvent(Cancel);
            _btnCancel.Font = _sFont;
            _btnCancel.Text = LanguageManager.Get("PP_CancelButton");
            _btnCancel.TextColor = Color.Orange;
            _btnCancel.TextSize = 20;

            // Removes SDL events still queued from the previous screen so they are not handled
            // here.
            SdlDotNet.Core.Events.Remove();
        }

        #endregion

        #region METHODS

        /// <summary>
        /// Drawing goes back to front; the title is already part of _sfFrame, so it is not blitted
        /// separately.
        /// </summary>
        public void Draw()
        {
            ScreenManager.MainScreen.Blit(SurfaceManager.GetSurface("gfx/background.png"));

            ScreenManager.MainScreen.Blit(_sfFrame, _rctFrame.Location);

            ScreenManager.MainScreen.Blit(_glAvatars.Surface, _glAvatars.Location);
            ScreenManager.MainScreen.Blit(_txtName.Surface, _txtName.Location);
            ScreenManager.MainScreen.Blit(_btnValidate.Surface, _btnValidate.Location);
            ScreenManager.MainScreen.Blit(_btnCancel.Surface, _btnCancel.Location);
        }

        /// <summary>
        /// Relies on Init having created _txtName.
        /// </summary>
        public void CleanUp()
        {
            _txtName.CleanUp();
            _btnValidate.CleanUp();
            _btnCancel.CleanUp();
            _glAvatars.CleanUp();
            SdlDotNet.Core.Events.Remove();
        }

        public void HandleEvents()
        {
            // The widgets' handlers run once per queued event until the queue is empty, all within
            // one frame.
            while (SdlDotNet.Core.Events.Poll())
            {
                _txtName.HandleEvents();
                _btnValidate.HandleEvents();
                _btnCancel.HandleEvents();
                _glAvatars.HandleEvents();
            }
        }

        public void Update()
        {
            // The gallery only takes input while the name box is not focused.
            _glAvatars.Enabled = !_txtName.Focused;
        }

        public void Init()
        {
            // A new surface is used because GetSurface returns the shared cached instance, and
            // drawing the title onto that would change the background for every other screen using
            // it.
            _sfFrame = new Surface(SurfaceManager.GetSurface("gfx/background_infoWindow.png").Size);
            _sfFrame.Blit(SurfaceManager.GetSurface("gfx/background_infoWindow.png"));
            _rctFrame = new Rectangle(new Point(150, 50), _sfFrame.Size);

            // The title is centred in frame coordinates: a 500-pixel-wide frame and a 200-pixel
            // title give X = 150.
            _rctTitle.Size = _fTitle.SizeText(_sTitle);
            _rctTitle.X = (_rctFrame.Width - _rctTitle.Width) / 2;
            _rctTitle.Y = 15;
            _sfFrame.Blit(_fTitle.Render(_sTitle, Color.OrangeRed), _rctTitle.Location);

            _glAvatars.Init();
            // Gallery coordinates are screen coordinates, so the frame's offset is added: with the
            // frame at Y 50 and a title bottom of 55, the gallery sits at Y 125.
            _glAvatars.X = _rctFrame.X + 50;
            _glAvatars.Y = _rctFrame.Y + _rctTitle.Bottom + 20;

            _txtName = new TextBox();
            _txtName.Size = new Size(200, 30);
            // Centred horizontally in the frame, 20 pixels below the gallery.
            _txtName.Location = new Point(_rctFrame.X + (_rctFrame.Width - _txtName.Size.Width) / 2, _glAvatars.Y + _glAvatars.Height + 20);
            _txtName.FontFile = _sFont;
            _txtName.Text = _prProfile.Name;
            _txtName.Init();

            _btnValidate.Init();
            // Button positions use Width and Height read after Init. Validate goes bottom right
            // and Cancel bottom left, each 10 pixels in from the frame edges.
            _btnValidate.X = _rctFrame.Right - 10 - _btnValidate.Width;
            _btnValidate.Y = _rctFrame.Bottom - 10 - _btnValidate.Height;

            _btnCancel.Init();
            _btnCancel.X = _rctFrame.Left + 10;
            _btnCancel.Y = _rctFrame.Bottom - 10 - _btnCancel.Height;
        }

        private void InitAvatars()
        {
            _lsAvatars = new List<string>();
            // Each pattern's matches are appended in turn, so the list is grouped by extension,
            // and every path keeps its avatars folder prefix.
            _lsAvatars.AddRange(Directory.GetFiles("avatars", "*.jpg"));
            _lsAvatars.AddRange(Directory.GetFiles("avatars", "*.jpeg"));
            _lsAvatars.AddRange(Directory.GetFiles("avatars", "*.png"));
            _lsAvatars.AddRange(Directory.GetFiles("avatars", "*.bmp"));
            _lsAvatars.AddRange(Directory.GetFiles("avatars", "*.gif"));
        }

        public void Validate()
        {
            // An empty name is ignored and the screen stays open.
            if (_txtName.Text == "")
            {
                return;
            }
            _prProfile.Name = _txtName.Text;
            // Strips the 8 characters of the avatars folder name and separator, so
            // avatars\shark.png becomes shark.png, the form the edit constructor combines again.
            _prProfile.PictureFile = _lsAvatars[_glAvatars.SelectedIndex].Substring(8);
            if (_bCreateNewPlayer)
            {
                // The file name keeps only the letters and digits of the player name: Jean-Luc 2
                // gives JeanLuc2.xml.
                _sProfileFile = _txtName.Text;
                StringBuilder _sbFile = new StringBuilder();
                for (int i = 0; i < _sProfileFile.Length; i++)
                {
                    if (Char.IsLetterOrDigit(_sProfileFile[i]))
                    {
                        _sbFile.Append(_sProfileFile[i]);
                    }
                }
                _sProfileFile = _sbFile.ToString() + ".xml";
                // A name without letters or digits, or one whose file exists already, is refused
                // like an empty name: another player's profile is never overwritten.
                if (_sbFile.Length == 0 || File.Exists(Path.Combine("profiles", _sProfileFile)))
                {
                    return;
                }
            }
            // When editing, this writes back to the file the profile was loaded from.
            _prProfile.SaveToXml("profiles\\" + _sProfileFile);
            Cancel();
        }

        /// <summary>
        /// Reached both after a save and from the cancel button; nothing is saved here.
        /// </summary>
        public void Cancel()
        {
            if(_bCreateNewPlayer)
            { 
                GameStateManager.ChangeState(new GS_MenuPlayers());
            }
            else
            {
                GameStateManager.ChangeState(new GS_ProfileSelection());
            }
        }

        #endregion
    }
}
