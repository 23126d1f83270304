/*
 * Lets the player choose a tracklist from the XML files in the tracklists folder, with the
 * selected entry's description shown beside the list. In normal mode the pick is loaded and
 * shuffled, and the game starts. In challenge mode, set through the bool constructor, each player
 * picks in PlayerManager order, shown by avatar and name, and each pick leaves the list. Once
 * everyone has chosen, LoadTracklist merges the picks into one randomly interleaved tracklist,
 * records which player owns each track, and starts the game.
 */
using System;
using System.Collections;
using System.Drawing;
using System.IO;
using Obvaro.Widgets;
using SdlDotNet;
using BlindShark.GameElements;

namespace BlindShark.GameStates
{
	public class gsChooseTracklist : GameState
	{
		Font fDescription, fTitle;
		
		string sTitle;
		string sFont;

		Surface sCadre;
		Surface sBackground;
		Surface sDescription;
		Surface sOkButton;
		ListView listView;
		
		Rectangle okButtonRegion, okButtonScreenRegion;	
		Rectangle cadreRegion, titleRegion;
		
		bool challengeMode;
		
		ArrayList tracklists;
		Surface sAvatar;
		Font fPlayer;
		string sPlayer;
		Rectangle avatarRegion, playerRegion;
		
		int player;
		
		public gsChooseTracklist()
		{
			sBackground = new Surface("gfx/background.png");
			
			sCadre = new Surface("gfx/background_infoWindow.png");
			cadreRegion = new Rectangle(new Point(150, 50), sCadre.Size);

			sOkButton = new Surface("gfx/button_OK.png");
			// Places the OK button at the bottom-right of the frame with a 15-pixel margin; the
			// screen copy below adds the frame offset for hit testing.
			okButtonRegion = new Rectangle(sCadre.Width - sOkButton.Width - 15, sCadre.Height - sOkButton.Height - 15, sOkButton.Width, sOkButton.Height);
			okButtonScreenRegion = okButtonRegion;
			okButtonScreenRegion.X += cadreRegion.X;
			okButtonScreenRegion.Y += cadreRegion.Y;
					
			sFont = "fonts/Fertigo_17b.otf";
			
			InitTitre("Choix de la Tracklist");
			//Description
			fDescription = new Font(sFont,14);

			listView = new ListView(cadreRegion.Location, new Point(20, 60), new Size(230,430));
			
			challengeMode = false;
		}

		/// <summary>
		/// Chains to the parameterless constructor for the shared layout, then sets up per-player
		/// state only in challenge mode; in normal mode the picks, avatar and player text stay
		/// unset and Draw skips them.
		/// </summary>
		public gsChooseTracklist(bool challenge) : this()
		{
			challengeMode = challenge;
			
			if (challengeMode == false)
				return;

			tracklists = new ArrayList();
			
			player = 0;
			
			InitPlayer();
		}

		public void Draw()
		{
			ScreenManager.MainScreen.Blit(sBackground);
			
			//Titre
			sCadre = new Surface("gfx/background_infoWindow.png");
			sCadre.Blit(fTitle.Render(sTitle, Color.OrangeRed), titleRegion.Location);
			//Dessin de la liste
			listView.Draw(sCadre);
			//Affichage de la description
			Tracklist t = (listView.SelectedItem as Tracklist);
			// The description and OK are drawn only while a tracklist is selected, matching
			// HandleEvents, which ignores OK when nothing is selected.
			if (t != null)
			{
				sDescription = new Surface("gfx/cadre_description.png");
				// The inner surface is 16 pixels smaller than the description frame and is blitted
				// at (8, 8), leaving an 8-pixel border. Its black fill is then made transparent,
				// so only the text covers the frame.
				Surface s = new Surface(new Size(sDescription.Width-16, sDescription.Height-16));

				s.Fill(Color.Black);
				s.Blit(fDescription.Render(t.Description, Color.Orange, true, s.Width, 10), new Point(0,0));
				
				s.Transparent = true;
				s.TransparentColor = Color.Black;
				
				sDescription.Blit(s, new Point(8,8));
				sCadre.Blit(sDescription, new Point(280, 250));

				//OK
				sCadre.Blit(sOkButton, okButtonRegion.Location);
			}
			
			//Affichage du challengeMode
			if (challengeMode == true)
			{
				sCadre.Blit(sAvatar, avatarRegion.Location);
				sCadre.Blit(fPlayer.Render(sPlayer, Color.Yellow), playerRegion.Location);
			}

			ScreenManager.MainScreen.Blit(sCadre, cadreRegion.Location);
		}
		
		public void CleanUp()
		{
			Events.Remove();
			sBackground.Dispose();
			listView.CleanUp();
		}
		
		public void HandleEvents()
		{
			Events.Poll();
			
			if (Mouse.IsButtonPressed(MouseButton.PrimaryButton)) 
			{
				if (okButtonScreenRegion.Contains(Mouse.MousePosition) && (listView.SelectedItem != null))
				{
					if (GameManager.ChallengeMode)
					{
						LoadTracklist();
					}else 
					{
						GameManager.LoadTracklist((listView.SelectedItem as Tracklist), false);
						GameManager.RandomizeTracklist();
						GameStateManager.ChangeState(new gsInGame());
					}
				}
			}
			
			listView.HandleEvents();
		}
		
		public void Update()
		{
			listView.Update();
		}
		
		public void Init()
		{
			DirectoryInfo di = new DirectoryInfo("tracklists");
			// Creates one list entry for each XML file in the tracklists folder.
			foreach(FileInfo fi in di.GetFiles("*.xml"))
			{
				Tracklist t = new Tracklist();
				t.ReadFromXml(fi.FullName);
				listView.Add(t);
			}
		}
		
		private void InitTitre(string titre)
		{
			//Titre
			sTitle = titre;
			fTitle = new Font(sFont,36);
			fTitle.Underline = true;
			titleRegion = new Rectangle(new Point(0,15), fTitle.SizeText(sTitle));
			// Centres the title horizontally inside the frame.
			titleRegion.X = (cadreRegion.Width - titleRegion.Width)/2;
		}
		
		private void InitPlayer()
		{
			//avatar
			sAvatar = SurfaceManager.GetSurface("avatars/" + PlayerManager.GetAvatar(player)).Stretch(new Size(100,100));
			// Shows the current player's avatar scaled to 100x100 at (334, 100) in the frame.
			avatarRegion = new Rectangle(334,100,100,100);
			
			//player
			sPlayer = PlayerManager.GetName(player);
			fPlayer = new Font(sFont, 24);
			playerRegion = new Rectangle(new Point(0,200), fPlayer.SizeText(sPlayer));
			// Centres the name in a 208-pixel column starting at x = 280, the same x as the
			// description box; e.g. a 108-pixel name starts at 280 + 50 = 330.
			playerRegion.X = 280 + (208-playerRegion.Width)/2;
		}
		
		private void LoadTracklist()
		{
			tracklists.Add(listView.SelectedItem);
			// The pick leaves the list, so no other player can choose the same tracklist.
			listView.RemoveSelected();
			// Picks are stored in player order, so tracklists[i] belongs to player i.
			player++;

			if (player >= PlayerManager.Count)
			{
				//Si tous les joueurs ont séléctionné leur tracklist
				Tracklist t = new Tracklist();
				t.Title = "Tracklist Challenge";
				t.Description = "Tracklist Challenge regroupant les morceaux de tous les joueurs !";
				t.Author = "";
				
				int tracks = 0;
				foreach (Tracklist tl in tracklists)
				{
					// Each pick is loaded and shuffled on its own, so taking tracks from the front
					// below gives each player's tracks in random order.
					tl.LoadTracks();
					tl.Randomize();
					tracks += tl.CountTracks;
				}

				//Tableau contenant les indices des joueurs
				int[] playersArray = new int[PlayerManager.Count];
				// playersArray[k] holds the player who owns tracklists[k]; it starts as the
				// identity because the picks were made in player order.
				for (int i=0; i< PlayerManager.Count; i++) playersArray[i] = i;
				
				//Tableau contenant les propriétaires des morceaux
				int[] iOwners = new int[tracks];
				Random r = new Random(ClockManager.GetTime());
				int iTrack, j=0;
				
				Tracklist tempTracklist;
				while (tracklists.Count > 0)
				{
					// Each round takes the first track of a random remaining tracklist, so
					// players' tracks are interleaved at random while each keeps its own shuffled
					// order.
					iTrack = r.Next(tracklists.Count);
					tempTracklist = (tracklists[iTrack] as Tracklist);
					
					t.AddTrack(tempTracklist.Tracks[0] as AudioFile);
					
					// iOwners[j] is the owner of the j-th merged track; the array is sized to the
					// total of all track counts, so j fills it exactly.
					iOwners[j] = playersArray[iTrack];
					j++;
					
					Console.WriteLine ("{0} - {1} : {2}", tempTracklist, tempTracklist.Tracks[0] as AudioFile, PlayerManager.GetName(playersArray[iTrack]));
					
					tempTracklist.Tracks.RemoveAt(0);
					
					if (tempTracklist.Tracks.Count == 0)
					{
						tracklists.Remove(tempTracklist);
						// When an emptied tracklist leaves the ArrayList, the later entries move
						// down one slot, so the owners shift the same way to stay aligned. E.g.
						// with three picks, if tracklist 1 empties, the remaining entries are
						// players 0 and 2 and playersArray starts 0, 2.
						for (int i=iTrack; i<tracklists.Count; i++)
						{
							playersArray[i] = playersArray[i+1];
						}
					}
				}
				
				t.ResetList();
				
				// The owners are handed over before the merged tracklist is loaded in challenge
				// mode.
				GameManager.SetTracksOwners(iOwners);
				GameManager.LoadTracklist(t,true);
				GameStateManager.ChangeState(new gsInGame());
			}else
			{
				// Not everyone has chosen yet, so the next player's avatar and name are prepared.
				InitPlayer();
			}
		}
	}
}
