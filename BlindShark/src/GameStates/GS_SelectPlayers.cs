/*
 * Screen for choosing the players. The constructor loads every profile in the profiles folder,
 * sorts them and shows their avatars in an image gallery, with the current profile's name beside
 * it. Add Player turns the current profile into a PlayerCard, up to four, laid out along the
 * bottom of the screen with a remove button above each card. Play is offered only with two or more
 * cards; it hands the cards' players to PlayerManager and opens tracklist selection. Back returns
 * to the play menu.
 */
using System;
using System.Collections.Generic;
using SdlDotNet.Core;
using SdlDotNet.Graphics;
using System.Drawing;
using System.IO;

using BlindShark.GameElements;
using BlindShark.Widgets;

namespace BlindShark.GameStates
{
    public class GS_SelectPlayers : GameState
    {

        private string _sFont;

        private Surface _sfFrame;
        private Rectangle _rctFrame;

        /// <summary>
        /// Kept in the same order as the gallery images, so _glProfiles.SelectedIndex indexes this
        /// list directly.
        /// </summary>
        private List<ProfileFile> _lsProfiles;


        private ImageGallery _glProfiles;
        private List<PlayerCard> _lsPlayerCards;

        private Label _lblTitle;
        private Label _lblPlayerName;
        private Button _btnAddPlayer;
        /// <summary>
        /// One remove button per card slot. Button i is enabled only while card i exists.
        /// </summary>
        private Button[] _btnRemovePlayer;
        private Button _btnPlay;
        private Button _btnBack;
        /// <summary>
        /// Index of the remove button whose HandleEvents is running, and -1 outside that loop.
        /// RemovePlayer reads it to know which card to drop.
        /// </summary>
        private int _iActiveRemove;


        public GS_SelectPlayers()
		{
			_sFont = "fonts/Fertigo_17b.otf";
            Label.DefaultFont = _sFont;


            _lblTitle = new Label(LanguageManager.Get("SLP_Title"), 36, Color.OrangeRed, TextAlignment.TopMiddle);
            _lblTitle.Underline = true;
            _lblTitle.AutoHeight = true;


            _lblPlayerName = new Label("", 22, Color.Orange, TextAlignment.CenterMiddle);
            _lblPlayerName.AutoHeight = true;


            _glProfiles = new ImageGallery();
            _glProfiles.BackColor = Color.Black;
            _glProfiles.BorderColor = Color.Gold;
            _glProfiles.BorderSize = 2;
            _glProfiles.Size = new Size(404, 204);
            _glProfiles.CenterImageSize = new Size(180, 180);
            _glProfiles.SideImageSize = new Size(90, 90);
            _glProfiles.SelectedIndexChanged += new ImageGallery.SelectedIndexChangedEvent(DisplayPlayer);
            

            _btnAddPlayer = new Button(@"gfx/buttons1.jpg", true);
            _btnAddPlayer.Font = _sFont;
            _btnAddPlayer.Text = LanguageManager.Get("SLP_AddPlayer");
            _btnAddPlayer.TextColor = Color.Orange;
            _btnAddPlayer.TextSize = 20;
            _btnAddPlayer.Click += new Button.ClickEvent(AddPlayer);

            // Four slots, matching the card limit that SetCardsLocation enforces.
            _btnRemovePlayer = new Button[4];
            for (int i = 0; i < 4; i++)
            {
                _btnRemovePlayer[i] = new Button(@"gfx/buttons1.jpg", true);
                _btnRemovePlayer[i].Font = _sFont;
                _btnRemovePlayer[i].Text = LanguageManager.Get("SLP_RemovePlayer");
                _btnRemovePlayer[i].TextColor = Color.Orange;
                _btnRemovePlayer[i].TextSize = 20;
                _btnRemovePlayer[i].Click += new Button.ClickEvent(RemovePlayer);
                _btnRemovePlayer[i].Enabled = false;
            }
            _iActiveRemove = -1;
            

            _btnPlay = new Button(@"gfx/buttons1.jpg", true);
            _btnPlay.Font = _sFont;
            _btnPlay.Text = LanguageManager.Get("SLP_Play");
            _btnPlay.TextColor = Color.ForestGreen;
            _btnPlay.TextSize = 20;
            _btnPlay.Click += new Button.ClickEvent(Play);
            _btnBack = new Button(@"gfx/buttons1.jpg", true);
            _btnBack.Font = _sFont;
            _btnBack.Text = LanguageManager.Get("SLP_Back");
            _btnBack.TextColor = Color.Gainsboro;
            _btnBack.TextSize = 20;
            _btnBack.Click += new Button.ClickEvent(Back);


            // Profiles are loaded before Init, and Init calls DisplayPlayer, which shows no name
            // when the profiles folder is empty.
            LoadProfiles();
            _lsPlayerCards = new List<PlayerCard>();

        }


        #region Implementing IGameState
        public void Init()
        {
            ScreenManager.MainScreen.Blit(SurfaceManager.GetSurface("gfx/background.png"));

            _sfFrame = new Surface(SurfaceManager.GetSurface("gfx/background_infoLongue.png").Size);
            _sfFrame.Blit(SurfaceManager.GetSurface("gfx/background_infoLongue.png"));
            // The frame sits at (48, 48) in screen coordinates. The title is drawn into the frame
            // surface itself, so the title's rectangle is relative to the frame.
            _rctFrame = new Rectangle(new Point(48, 48), _sfFrame.Size);

            _lblTitle.Location = new Point(0, 15);
            _lblTitle.Size = _rctFrame.Size;
            _lblTitle.Init();
            _sfFrame.Blit(_lblTitle.Surface, _lblTitle.Location);


            _glProfiles.Init();
            _glProfiles.X = _rctFrame.X + 20;
            // _lblTitle.Bottom is relative to the frame, hence the _rctFrame.Y offset that puts
            // the gallery 20 pixels under the title on screen.
            _glProfiles.Y = _rctFrame.Y + _lblTitle.Bottom + 20;

            _lblPlayerName.Location = new Point(_glProfiles.Right+10, _glProfiles.Y+10);
            _lblPlayerName.Size = new Size(_rctFrame.Right - _glProfiles.Right - 20, 32);
            DisplayPlayer();

            _btnAddPlayer.Init();
            // The add, play and back buttons form a column under the player name, 10 pixels apart.
            // The column is centred in the space between the gallery and the frame's right edge.
            _btnAddPlayer.X = _glProfiles.Right + (_rctFrame.Right-_glProfiles.Right-_btnAddPlayer.Width)/2;
            _btnAddPlayer.Y = _lblPlayerName.Bottom + 10;

            _btnPlay.Init();
            _btnPlay.Location = new Point(_btnAddPlayer.X, _btnAddPlayer.Bottom + 10);
            _btnBack.Init();
            _btnBack.Location = new Point(_btnPlay.X, _btnPlay.Bottom + 10);


            // Remove buttons get their position later, from SetCardsLocation, once cards exist.
            for (int i = 0; i < 4; i++)
            {
                _btnRemovePlayer[i].Init();
            }
        }



        public void Update()
        {
            
        }

        public void HandleEvents()
        {
            while (Events.Poll())
            {
                _glProfiles.HandleEvents();
                _btnAddPlayer.HandleEvents();
                // Like its drawing, Play works only with two or more cards.
                if (_lsPlayerCards.Count >= 2)
                    _btnPlay.HandleEvents();
                _btnBack.HandleEvents();

                // Each remove button is handled with _iActiveRemove set to its index; afterwards
                // the marker goes back to -1.
                for (int i = 0; i < 4; i++)
                {
                    _iActiveRemove = i;
                    _btnRemovePlayer[i].HandleEvents();
                }
                _iActiveRemove = -1;
            }
        }

        public void Draw()
        {
            //draw the frame
            ScreenManager.MainScreen.Blit(_sfFrame, _rctFrame.Location);

             ScreenManager.MainScreen.Blit(_glProfiles.Surface, _glProfiles.Location);

            ScreenManager.MainScreen.Blit(_lblPlayerName.Surface, _lblPlayerName.Location);
            

            ScreenManager.MainScreen.Blit(_btnAddPlayer.Surface, _btnAddPlayer.Location); 
            
            ScreenManager.MainScreen.Blit(_btnBack.Surface, _btnBack.Location);
            
            if(_lsPlayerCards.Count>=2)
                ScreenManager.MainScreen.Blit(_btnPlay.Surface, _btnPlay.Location);

            // Only slots that hold a card are drawn, so the card count bounds which remove buttons
            // are read.
            for (int i = 0; i < _lsPlayerCards.Count; i++)
            {
                ScreenManager.MainScreen.Blit(_lsPlayerCards[i].Surface, _lsPlayerCards[i].Location);
                ScreenManager.MainScreen.Blit(_btnRemovePlayer[i].Surface, _btnRemovePlayer[i].Location);
            }
        }


        public void CleanUp()
        {
            _sfFrame = null;
            _lblTitle.CleanUp();
            _btnAddPlayer.CleanUp();
            _btnPlay.CleanUp();
            _btnBack.CleanUp();

            for (int i = 0; i < 4; i++)
            {
                _btnRemovePlayer[i].CleanUp();
            }
        }
        #endregion


        private void DisplayPlayer()
        {
            // With no profiles, no index is read and the name stays blank.
            _lblPlayerName.Text = _lsProfiles.Count == 0 ? "" : _lsProfiles[_glProfiles.SelectedIndex].profile.Name;
            _lblPlayerName.Init();
        }


        private void LoadProfiles()
        {
            _lsProfiles = new List<ProfileFile>();


            DirectoryInfo directory = new DirectoryInfo("profiles");

            // A missing folder throws from the constructor. An empty folder just gives an empty
            // list.
            if (!directory.Exists)
            { throw new Exception("No Profiles Directory"); }

            ProfileFile pfFile = new ProfileFile();
            foreach (FileInfo file in directory.GetFiles("*.xml"))
            {
                pfFile.profile = new Profile();
                pfFile.profile.ReadFromXml(file.FullName);
                pfFile.file = file.Name;

                _lsProfiles.Add(pfFile);

            }

            // Sort after
            _lsProfiles.Sort();

            // Then add images to the gallery
            for (int i = 0; i < _lsProfiles.Count; i++)
            {
                // Avatars are added after sorting, so gallery image i is the picture of
                // _lsProfiles[i].
                _glProfiles.Add("avatars/" + _lsProfiles[i].profile.PictureFile);
            }
        }

        private void SetCardsLocation()
        {
            for (int i = 0; i < _lsPlayerCards.Count; i++)
            {
                // Cards are 190 pixels apart, and the row shifts left by 95 for each extra card to
                // stay centred. With one card, x is 325; with four, the cards sit at 40, 230, 420
                // and 610. Each card's bottom edge sits at the screen's bottom.
                _lsPlayerCards[i].Location = new Point(325 - 95 * (_lsPlayerCards.Count - 1) + i * 190, ScreenManager.Height - _lsPlayerCards[i].Height);
                _btnRemovePlayer[i].X = _lsPlayerCards[i].X + (_lsPlayerCards[i].Width - _btnRemovePlayer[i].Width) / 2;
                // Each remove button is centred over its card, 5 pixels above it.
                _btnRemovePlayer[i].Y = _lsPlayerCards[i].Y - 5 - _btnRemovePlayer[i].Height;
            }

            // Adding is disabled at four cards, the number of remove buttons.
            if (_lsPlayerCards.Count >= 4)
            {
                _btnAddPlayer.Enabled = false;
            }
            else
            {
                _btnAddPlayer.Enabled = true;
            }
        }


        public void AddPlayer()
        {
            // Init repaints the background on the main screen. Draw never clears the screen, so
            // this erases cards drawn at positions that are about to change.
            Init();
            // With no profile there is nobody to add.
            if (_lsProfiles.Count == 0)
                return;

            PlayerCard pCard =  new PlayerCard(new Player(_lsProfiles[_glProfiles.SelectedIndex].profile));
            pCard.ShowScore = false;
            pCard.Init();
            _lsPlayerCards.Add(pCard);
            // After the add, Count-1 is the new card's slot, so that slot's remove button is
            // enabled.
            _btnRemovePlayer[_lsPlayerCards.Count-1].Enabled = true;

            SetCardsLocation();
        }


        public void RemovePlayer()
        {
            Init();

            // _iActiveRemove is -1 outside the remove loop in HandleEvents, and an index with no
            // card is ignored as well.
            if (_iActiveRemove < 0 || _iActiveRemove >= _lsPlayerCards.Count)
                return;

            _lsPlayerCards.RemoveAt(_iActiveRemove);
            // Cards after the removed one move down one slot, so the slot left empty is the last
            // one, at index Count after removal; its button is disabled. SetCardsLocation then
            // repositions the rest.
            _btnRemovePlayer[_lsPlayerCards.Count].Enabled = false;

            SetCardsLocation();
        }


        public void Back()
        {
            GameStateManager.ChangeState(new GS_MenuPlay());
        }

        public void Play()
        {
            // Players are added to PlayerManager in card order.
            foreach (PlayerCard pc in _lsPlayerCards)
            {
                PlayerManager.AddPlayer(pc.Player);
            }

            GameStateManager.ChangeState(new GS_SelectTracklist());
        }
    }
}
