/*
 * Shows the saved player profiles in an image gallery and lets the user open the selected one in
 * GS_PlayerProfile or go back to the players menu. The constructor loads every XML file in the
 * profiles folder, sorts the list and adds each avatar to the gallery in that same order. This
 * makes a gallery index also an index into _lsPlayers. Browsing to another image raises
 * SelectedIndexChanged, which rebuilds the name and description panel below the gallery. Init
 * draws the background, builds the titled frame and places the widgets.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Xml.Serialization;

using SdlDotNet.Core;
using SdlDotNet.Graphics;
using SdlDotNet.Graphics.Primitives;
using SdlDotNet.Input;

using BlindShark.GameElements;
using BlindShark.Widgets;

using Font = SdlDotNet.Graphics.Font;

namespace BlindShark.GameStates
{
    public class GS_ProfileSelection : GameState
    {
        #region Members

        private Surface _sfFrame;
        private Surface _sfPlayerInfos;

        private string _sFont;
        private string _sTitle;

        private Font _fTitle;
        private Font _fPlayerName;
        private Font _fPlayerDescription;

        private Rectangle _rctFrame;
        private Rectangle _rctTitle;
        /// <summary>
        /// Placement of the name and description panel, computed from the gallery's position in
        /// DisplayPlayers.
        /// </summary>
        private Rectangle _rctPlayerInfos;

        /// <summary>
        /// Sorted profiles; must stay in the same order as the gallery images, since both are
        /// indexed by the gallery's SelectedIndex.
        /// </summary>
        private List<ProfileFile> _lsPlayers;

        #region Widgets

        private ImageGallery _glPlayers;

        private Button _btnValidate;
        private Button _btnBack;

        #endregion

        #endregion

        #region Life & Death

        public GS_ProfileSelection()
        {
            _sFont = "fonts/Fertigo_17b.otf";
            _fTitle = new Font(_sFont, 36);
            _fTitle.Underline = true;
            _sTitle = LanguageManager.Get("PSM_Title");

            _fPlayerName = new Font(_sFont, 30);
            _fPlayerName.Underline = true;
            _fPlayerDescription = new Font(_sFont, 20);

            _btnValidate = new Button(@"gfx/buttons1.jpg", true);
            _btnValidate.Click += Validate;
            _btnValidate.Font = _sFont;
            _btnValidate.TextColor = Color.Orange;
            _btnValidate.TextSize = 20;
            _btnValidate.Text = LanguageManager.Get("PSM_Validate");

            _btnBack = new Button(@"gfx/buttons1.jpg", true);
            _btnBack.Click += GoBack;
            _btnBack.Font = _sFont;
            _btnBack.TextColor = Color.Orange;
            _btnBack.TextSize = 20;
            _btnBack.Text = LanguageManager.Get("PSM_Back");

            _glPlayers = new ImageGallery();
            _glPlayers.BackColor = Color.Black;
            _glPlayers.BorderColor = Color.Gold;
            _glPlayers.BorderSize = 2;
            _glPlayers.Size = new Size(404, 204);
            _glPlayers.CenterImageSize = new Size(180, 180);
            _glPlayers.SideImageSize = new Size(90, 90);
            // Raised when the user browses to another profile, so the info panel is redrawn.
            _glPlayers.SelectedIndexChanged += DisplayPlayers;

            // Loading runs in the constructor, so a missing profiles folder throws as soon as the
            // state is created, before Init.
            LoadPlayers();

            // Keyboard.KeyRepeat is a static setting, so it stays off for the states that follow.
            Keyboard.KeyRepeat = false;
        }

        #endregion

        #region Gamestate

        /// <summary>
        /// Draws this game state.
        /// </summary>
        public void Draw()
        {
            // Frame
            ScreenManager.MainScreen.Blit(_sfFrame, _rctFrame.Location);

            // Gallery
            ScreenManager.MainScreen.Blit(_glPlayers.Surface, _glPlayers.Location);

            // Infos
            ScreenManager.MainScreen.Blit(_sfPlayerInfos, _rctPlayerInfos.Location);

            // Button
            ScreenManager.MainScreen.Blit(_btnValidate.Surface, _btnValidate.Location);
            ScreenManager.MainScreen.Blit(_btnBack.Surface, _btnBack.Location);
        }

        /// <summary>
        /// Clean up this game state.
        /// </summary>
        public void CleanUp()
        {
            _sfFrame = null;
            _sfPlayerInfos = null;

            _btnValidate.CleanUp();
            _btnBack.CleanUp();

            _glPlayers.CleanUp();

            Events.Remove();
        }

        /// <summary>
        /// Handle Game Events.
        /// </summary>
        public void HandleEvents()
        {
            while (Events.Poll() == true)
            {
                _btnValidate.HandleEvents();
                _btnBack.HandleEvents();

                _glPlayers.HandleEvents();
            }
        }

        /// <summary>
        /// Update this game state.
        /// </summary>
        public void Update()
        {
            
        }

        /// <summary>
        /// Init this game state.
        /// </summary>
        public void Init()
        {
            ScreenManager.MainScreen.Blit(SurfaceManager.GetSurface("gfx/background.png"));

            _sfFrame = new Surface(SurfaceManager.GetSurface("gfx/background_infoWindow.png").Size);
            _sfFrame.Blit(SurfaceManager.GetSurface("gfx/background_infoWindow.png"));
            _rctFrame = new Rectangle(new Point(150, 50), _sfFrame.Size);

            // Title
            _rctTitle.Size = _fTitle.SizeText(_sTitle);
            // Centered within the frame's width, e.g. a 500-wide frame and a 200-wide title give X
            // = 150. The coordinates are frame-relative because the title is blitted onto the
            // frame.
            _rctTitle.X = (_rctFrame.Width - _rctTitle.Width) / 2;
            _rctTitle.Y = 15;
            _sfFrame.Blit(_fTitle.Render(_sTitle, Color.OrangeRed), _rctTitle.Location);

            // Gallery
            _glPlayers.Init();
            _glPlayers.X = _rctFrame.X + 50;
            // _rctTitle.Bottom is frame-relative, so the frame's Y is added to place the gallery
            // 20 px under the title on screen.
            _glPlayers.Y = _rctFrame.Y + _rctTitle.Bottom + 20;
            // Must follow the gallery's placement, since the info panel is laid out from the
            // gallery's location.
            DisplayPlayers();

            // Button Validate
            _btnValidate.Init();
            _btnValidate.X = _rctFrame.Right - 10 - _btnValidate.Width;
            _btnValidate.Y = _rctFrame.Bottom - 10 - _btnValidate.Height;

            // Button Back
            _btnBack.Init();
            _btnBack.X = _rctFrame.Left + 10;
            _btnBack.Y = _rctFrame.Bottom - 10 - _btnBack.Height;
        }

        #endregion

        #region Privates Methods

        private void DisplayPlayers()
        {
            _rctPlayerInfos.Size = new Size(404, 140);
            _rctPlayerInfos.Y = _glPlayers.Y + _glPlayers.Height + 10;
            _rctPlayerInfos.X = _glPlayers.X + (_glPlayers.Width - _rctPlayerInfos.Width) / 2;
            // A new transparent surface is made on every call, so text from the previous selection
            // does not remain.
            _sfPlayerInfos = new Surface(_rctPlayerInfos.Size);
            _sfPlayerInfos.Transparent = true;
            // With no saved profile the panel stays empty.
            if (_lsPlayers.Count == 0)
                return;

            // The name is centered at the top. The description starts below the name's rendered
            // height plus 5 px and is limited to the panel width minus 10.
            _sfPlayerInfos.Blit(_fPlayerName.Render(_lsPlayers[_glPlayers.SelectedIndex].profile.Name, Color.Orange),
                                new Point((_rctPlayerInfos.Width - _fPlayerName.SizeText(_lsPlayers[_glPlayers.SelectedIndex].profile.Name).Width) / 2, 0));
            _sfPlayerInfos.Blit(_fPlayerDescription.Render(_lsPlayers[_glPlayers.SelectedIndex].profile.Description, Color.Orange, true, _rctPlayerInfos.Width - 10, 4), 
                                new Point(5, _fPlayerName.SizeText(_lsPlayers[_glPlayers.SelectedIndex].profile.Name).Height + 5));
        }

        #endregion

        #region Events Methods

        /// <summary>
        /// Change to GS_PlayerProfile Screen.
        /// </summary>
        public virtual void Validate()
        {
            // With no profiles there is nothing to open, so the click is ignored.
            if (_lsPlayers.Count == 0)
                return;
            // Passes the bare file name stored by LoadPlayers, not the full path.
            GameStateManager.ChangeState(new GS_PlayerProfile(_lsPlayers[_glPlayers.SelectedIndex].file));
        }

        /// <summary>
        /// Change to GS_MenuPlayers Screen.
        /// </summary>
        public virtual void GoBack()
        {
            GameStateManager.ChangeState(new GS_MenuPlayers());
        }

        private void LoadPlayers()
        {
            ProfileFile infos;

            _lsPlayers = new List<ProfileFile>();

            DirectoryInfo dir = new DirectoryInfo(@"profiles");

            if (dir.Exists == false)
            {
                throw new Exception("No Profiles Directory");
            }

            foreach (FileInfo fileInfo in dir.GetFiles("*.xml"))
            {
                infos = new ProfileFile();
                infos.profile = new Profile();
                infos.profile.ReadFromXml(fileInfo.FullName);
                infos.file = fileInfo.Name;

                _lsPlayers.Add(infos);
            }

            // Sorting happens before the avatars are added, which keeps gallery positions aligned
            // with list indices.
            _lsPlayers.Sort();

            for (int i = 0; i < _lsPlayers.Count; i++)
            {
                // The avatar path is the profile's picture file name under the avatars folder.
                _glPlayers.Add("avatars/" + _lsPlayers[i].profile.PictureFile);
            }
        }

        #endregion
    }
}
