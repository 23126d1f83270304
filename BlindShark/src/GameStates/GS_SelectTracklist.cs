/*
 * Shows a framed screen listing the tracklists read from XML files in the tracklists folder, draws
 * the selected list's description, and starts the game with Play. Init loads the list, builds the
 * frame, then places the list box and buttons relative to the frame. The list's SelectionChanged
 * event rebuilds the frame so the description follows the selection. In challenge mode each player
 * in turn picks a list, which is then removed from the list box, while that player's avatar and
 * name are drawn on the frame. After the last pick, the chosen lists are merged at random into one
 * tracklist, each track is tagged with the player who picked it, and the game switches to the
 * in-game state.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Drawing;
using BlindShark.Widgets;
using BlindShark.GameElements;
using SdlDotNet.Graphics;

namespace BlindShark.GameStates
{
    public class GS_SelectTracklist : GameState
    {
        //Global
        private SdlDotNet.Graphics.Font _fDescription;
        /// <summary>
        /// Background image with the title, the description box and, in challenge mode, the current
        /// player drawn onto it; InitFrame rebuilds it and Draw blits it whole at _rctFrame.
        /// </summary>
        private SdlDotNet.Graphics.Surface _sfFrame;
        /// <summary>
        /// Screen rectangle of the frame, fixed at (150,50) with the image's size; the list box and
        /// buttons are positioned from it in Init.
        /// </summary>
        private Rectangle _rctFrame;
        private string _sFont;
        
        //Widgets
        private ListBox _lsbTracklists;
        private Button _btnPlay;
        private Label _lblPlayer, _lblTitle;
        private Button _btnBack;
        
        /// <summary>
        /// Tracklists picked so far in challenge mode, in pick order, so entry i belongs to player
        /// i; it stays null outside challenge mode.
        /// </summary>
        private List<Tracklist> _lsChosenTracklists;
        private SdlDotNet.Graphics.Surface _sfAvatar;
        private Rectangle _rctAvatar;
        /// <summary>
        /// Index of the player whose turn it is to pick; reaching PlayerManager.Count ends picking.
        /// </summary>
        private int _iPlayer;
        
        public GS_SelectTracklist()
        {
            _sFont = "fonts/Fertigo_17b.otf";
            
            _btnPlay = new Button("gfx/buttons1.jpg", true);
            _btnPlay.Font = _sFont;
            _btnPlay.Text = LanguageManager.Get("SLT_Play");
            _btnPlay.TextColor = Color.ForestGreen;
            _btnPlay.TextSize = 20;
            _btnPlay.Click += new Button.ClickEvent(Play);
            
            _btnBack = new Button("gfx/buttons1.jpg", true);
            _btnBack.Font = _sFont;
            _btnBack.Text = LanguageManager.Get("SLT_Back");
            _btnBack.TextColor = Color.Gainsboro;
            _btnBack.TextSize = 20;
            _btnBack.Click += new Button.ClickEvent(Back);
            
            _fDescription = new SdlDotNet.Graphics.Font(_sFont, 14);
            
            _lsbTracklists = new ListBox(400, 47);
            // Every selection change rebuilds the frame so the description box shows the newly
            // selected tracklist.
            _lsbTracklists.SelectionChanged += new ListBox.SelectionChangedEvent(InitFrame);
            
            // The first player's avatar and label must exist before Init calls InitFrame, because
            // in challenge mode the frame blits them.
            if(GameManager.ChallengeMode)
            {
            	_lsChosenTracklists = new List<Tracklist>();
            	_iPlayer = 0;
            	InitPlayer();
            }
        }
        
        public void Draw()
        {
        	ScreenManager.MainScreen.Blit(_sfFrame, _rctFrame.Location);
            ScreenManager.MainScreen.Blit(_lsbTracklists.Surface, _lsbTracklists.Location);
            
            if(_lsbTracklists.SelectedItem!=null)
            	ScreenManager.MainScreen.Blit(_btnPlay.Surface, _btnPlay.Location);
            
            ScreenManager.MainScreen.Blit(_btnBack.Surface, _btnBack.Location);
        }
        
        public void CleanUp()
        {
        	SdlDotNet.Core.Events.Remove();
        	_sfFrame = null;
            _lsbTracklists.CleanUp();
            _btnPlay.CleanUp();
            _btnBack.CleanUp();
        }
        
        public void HandleEvents()
        {
        	SdlDotNet.Core.Events.Poll();
            // Like its drawing, Play works only once a list is selected.
            if(_lsbTracklists.SelectedItem!=null)
            	_btnPlay.HandleEvents();
            _btnBack.HandleEvents();
            _lsbTracklists.HandleEvents();
        }
        
        public void Update(){}
        
        public void Init()
        {
        	LoadTracklists();
        	
            // The background is painted onto the screen once here; after that, Draw only blits the
            // frame, list and buttons over it.
            ScreenManager.MainScreen.Blit(SurfaceManager.GetSurface("gfx/background.png"));
            
            // The frame must be built before the widgets below, since their positions come from
            // _rctFrame.
            InitFrame();
            
            _lsbTracklists.Location = new Point(_rctFrame.X+20, _rctFrame.Y+60);
            _lsbTracklists.Init();
            
            _btnPlay.Init();
            // Anchors Play 10 pixels inside the frame's bottom-right corner; the button's Init
            // must run first so Width and Height come from its image and not from the 1x1
            // placeholder.
            _btnPlay.Location = new Point(_rctFrame.Right-10-_btnPlay.Width, _rctFrame.Bottom-10-_btnPlay.Height);
            
            _btnBack.Init();
            // Back sits 10 pixels to the left of Play, on the same row.
            _btnBack.Location = new Point(_btnPlay.X-10-_btnBack.Width, _btnPlay.Y);
        }
        
        private void InitTitle(string title)
        {
        	_lblTitle = new Label(title, 36, Color.OrangeRed, TextAlignment.TopMiddle);
        	_lblTitle.Underline = true;
            _lblTitle.Location = new Point(0, 15);
            // The width equals the frame's width so TopMiddle alignment centres the title across
            // the frame; AutoHeight takes the height from the rendered text.
            _lblTitle.Size = new Size(_rctFrame.Width, 0);
            _lblTitle.AutoHeight = true;
            _lblTitle.Init();
        }
        
        private void InitFrame()
        {
        	// Each call starts from a fresh copy of the background image, so the previous
        	// description and player info do not remain on it.
        	_sfFrame = new Surface(SurfaceManager.GetSurface("gfx/background_infoWindow.png").Size);
            _sfFrame.Blit(SurfaceManager.GetSurface("gfx/background_infoWindow.png"));
            
            _rctFrame = new Rectangle(new Point(150, 50), _sfFrame.Size);  
            
            InitTitle(LanguageManager.Get("SLT_Title"));            
            _sfFrame.Blit(_lblTitle.Surface, _lblTitle.Location);
            
            // With no selection, or a selected item that is not a Tracklist, no description box is
            // drawn.
            Tracklist tl = _lsbTracklists.SelectedItem as Tracklist;
            if(tl!=null)
            {
	            SdlDotNet.Graphics.Surface sfDesc = new SdlDotNet.Graphics.Surface(
	            	SurfaceManager.GetSurface("gfx/cadre_description.png"));
	            sfDesc.Blit(SurfaceManager.GetSurface("gfx/cadre_description.png"));
	            
	            SdlDotNet.Graphics.Surface sfText = 
	            	new SdlDotNet.Graphics.Surface(new Size(sfDesc.Width-16, sfDesc.Height-16));
				sfText.Fill(Color.Black);
				sfText.Blit(_fDescription.Render(tl.Description, Color.Orange, true, sfText.Width, 10), new Point(0,0));
				// The black fill becomes the transparent colour, so only the text shows over the
				// description frame.
				sfText.Transparent = true;
				sfText.TransparentColor = Color.Black;
				
				sfDesc.Blit(sfText, new Point(8,8));
				_sfFrame.Blit(sfDesc, new Point(280, 250));
			}
			
			if(GameManager.ChallengeMode)
			{
				_sfFrame.Blit(_sfAvatar, _rctAvatar.Location);
				_sfFrame.Blit(_lblPlayer.Surface, _lblPlayer.Location);
			}
        }
        
        private void InitPlayer()
        {
        	_sfAvatar = SurfaceManager.GetSurface("avatars/" + PlayerManager.GetAvatar(_iPlayer)).
        		CreateStretchedSurface(new Size(100, 100));
        	
        	// With x at 334 and width 100, the avatar is centred over the 208-wide player label
        	// that starts at 280: 280+104 = 384 = 334+50.
        	_rctAvatar = new Rectangle(334, 100, 100, 100);
        	
        	_lblPlayer = new Label(PlayerManager.GetName(_iPlayer), 24, Color.Yellow, TextAlignment.TopMiddle);
            _lblPlayer.Location = new Point(280, 200);
            _lblPlayer.Size = new Size(208, 32);
            _lblPlayer.AutoHeight = true;
            _lblPlayer.Init();
        }
        
        private void LoadTracklists()
        {
        	// The folder path is relative to the working directory; if the folder is missing, the
        	// list stays empty.
        	DirectoryInfo di = new DirectoryInfo("tracklists");
        	
        	if(di.Exists)
        	{
        		foreach(FileInfo fi in di.GetFiles("*.xml"))
        		{
        			Tracklist tl = new Tracklist();
        			tl.ReadFromXml(fi.FullName);
        			
        			_lsbTracklists.AddItem(tl);
        		}
        	}
        }
        
        private void AddTracklist()
        {
        	// The picked list is removed from the list box so a later player cannot choose it
        	// again.
        	_lsChosenTracklists.Add(_lsbTracklists.SelectedItem as Tracklist);
        	_lsbTracklists.RemoveSelected();
        	
        	_iPlayer++;
        	// While players remain, the frame is rebuilt with the next player's avatar and name;
        	// the last pick builds the combined tracklist instead.
        	if(_iPlayer < PlayerManager.Count)
        	{
        		InitPlayer();
        		InitFrame();
        	}
        	else
        		GenerateChallengeTracklist();
        }
        
        private void GenerateChallengeTracklist()
        {
        	Tracklist tl = new Tracklist();
        	tl.Title = LanguageManager.Get("SLT_ChallengeTitle");
        	tl.Description = LanguageManager.Get("SLT_Description");
        	tl.Author = "";
        	
        	// Each chosen list is loaded and shuffled, and the total track count sizes the owner
        	// array.
        	int total = 0;
        	foreach(Tracklist t in _lsChosenTracklists)
        	{
        		t.LoadTracks();
        		t.Randomize();
        		total += t.CountTracks;
        	}
        	
        	// indexes[k] gives the player who chose the list now at position k in
        	// _lsChosenTracklists; it starts as 0, 1, 2 and so on.
        	int[] indexes = new int[PlayerManager.Count];
        	for(int i=0; i<PlayerManager.Count; i++)
        		indexes[i] = i;
        	
			int[] tracksOwner = new int[total];
			
			Random r = new Random(ClockManager.GetTime());
			
			int idx;
			int count = 0;
			
			Tracklist t2;
			// Each pass takes the front track of a randomly chosen remaining list, so the lists
			// interleave at random while each keeps its own shuffled order; tracksOwner records
			// the picker of each track in the combined order.
			while(_lsChosenTracklists.Count > 0)
			{
				idx = r.Next(_lsChosenTracklists.Count);
				t2 = _lsChosenTracklists[idx];
				
				tl.AddTrack(t2.Tracks[0]);
		    	tracksOwner[count] = indexes[idx];
		    	
		    	count++;
		    	
				t2.Tracks.RemoveAt(0);
				
				// An emptied list is removed and indexes is shifted left from idx to stay aligned.
				// For example, with players 0, 1 and 2, if list 1 empties then idx is 1, indexes
				// begins 0, 2, and position 1 now maps to player 2.
				if(t2.Tracks.Count == 0)
				{
					_lsChosenTracklists.Remove(t2);
					for(int i=idx; i<_lsChosenTracklists.Count; i++)
						indexes[i] = indexes[i+1];
				}
			}
			
			tl.ResetList();
	    	GameManager.SetTracksOwners(tracksOwner);
	    	GameManager.LoadTracklist(tl, true);
	    	
	    	GameStateManager.ChangeState(new GS_InGame());
        }
        
        public void Play()
        {
        	// In challenge mode Play records the current player's pick; otherwise it loads the
        	// selected list, shuffles it and starts the game.
        	if(GameManager.ChallengeMode)
        		AddTracklist();
        	else
        	{
	        	GameManager.LoadTracklist(_lsbTracklists.SelectedItem as Tracklist, false);
	        	GameManager.RandomizeTracklist();
	        	
	        	GameStateManager.ChangeState(new GS_InGame());
        	}
        }
        
        /// <summary>
        /// Players are removed from the highest index downwards, so each RemovePlayer(i) call still
        /// refers to an index that exists.
        /// </summary>
        public void Back()
        {
        	// On détruit tout les joueurs ajoutés
			for(int i=PlayerManager.Count-1; i>=0; i--)
				PlayerManager.RemovePlayer(i);
				
        	GameStateManager.ChangeState(new GS_SelectPlayers());
        }
    }
}
