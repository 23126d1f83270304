/*
 * Asks each player, in PlayerManager order, to press the key they will play with. A KeyboardDown
 * handler, registered in the constructor and removed in CleanUp, assigns the key to the active
 * player and moves on. Update rewrites each player's status line from the active index and
 * switches to gsChangeTrack once every player has a key. HandleEvents only polls, and that polling
 * is what makes the handler fire.
 */
using System;
using SdlDotNet;
using System.Drawing;
using System.Collections;

namespace BlindShark.GameStates
{
	public class gsSelectKey : GameState
	{
		Surface sCadre;
		Font fTitle, fPlayerName, fPlayerInstruction, fMessage;
		
		string sFont;
		string sTitle;
		string[] sPlayerNames, sPlayerInstructions;
		string sMessage;
		
		Rectangle cadreRegion, titleRegion, messageRegion;
		Rectangle[] nameRegion, instructionRegion;
		
		KeyboardEventHandler keyPressed;

		int activePlayer;
		
		ArrayList keyList;
		
		public gsSelectKey()
		{
			sCadre = new Surface("gfx/background_infoWindow.png");
			cadreRegion = new Rectangle(new Point(150,50), sCadre.Size);
			
			sFont = "fonts/Fertigo_17b.otf";
			//Titre de l'écran
			fTitle = new Font(sFont,36);
			fTitle.Underline = true;
			sTitle = "Sélection des touches";
			titleRegion = new Rectangle(new Point(0,20), fTitle.SizeText(sTitle));
			titleRegion.X = (sCadre.Width - titleRegion.Width)/2;
			//Message centré
			fMessage = new Font(sFont,24);
			sMessage = "Choisissez votre touche";
			messageRegion = new Rectangle(new Point(0,450), fMessage.SizeText(sMessage));
			messageRegion.X = (sCadre.Width - messageRegion.Width)/2;
	
			//Initialisation des fontes liées au joueur
			fPlayerName = new Font(sFont,30);
			fPlayerInstruction = new Font(sFont, 26);
			
			activePlayer = 0;

			//Initialisation des tableaux des joueurs
			sPlayerNames = new string[PlayerManager.Count];
			sPlayerInstructions = new string[PlayerManager.Count];
			nameRegion = new Rectangle[PlayerManager.Count];		
			instructionRegion = new Rectangle[PlayerManager.Count];
			
			for (int i=0; i<PlayerManager.Count; i++)
			{
				sPlayerNames[i] = PlayerManager.GetName(i);
				sPlayerInstructions[i] = "";
				nameRegion[i] = new Rectangle(new Point(20,70+i*100), fPlayerName.SizeText(sPlayerNames[i]));
				instructionRegion[i] = new Rectangle (new Point(50,110+i*100), new Size(0,0));
			}		
			
			// The handler is kept in a field so CleanUp can unsubscribe the same delegate.
			keyPressed = new KeyboardEventHandler(KeyPressed);
			Events.KeyboardDown += keyPressed;
			
			keyList = new ArrayList();
		}
		
		public void Draw()
		{
			//Création du cadre
			sCadre = new Surface("gfx/background_infoWindow.png");
			sCadre.Blit(fTitle.Render(sTitle, Color.OrangeRed), titleRegion.Location);
			sCadre.Blit(fMessage.Render(sMessage, Color.AntiqueWhite), messageRegion.Location);
			//Affichage des informations des joueurs
			for (int i=0; i<PlayerManager.Count; i++)
			{
				//Détermination de la couleur
				Color c = Color.Black;
				// Players who have already chosen are green, the one choosing is orange, and those
				// still waiting are light grey.
				if (i < activePlayer) c = Color.Green;
				else if (i == activePlayer) c = Color.Orange;
				else if (i > activePlayer) c = Color.LightGray;

				sCadre.Blit(fPlayerName.Render(sPlayerNames[i], c),nameRegion[i].Location);
				sCadre.Blit(fPlayerInstruction.Render(sPlayerInstructions[i], c),instructionRegion[i].Location);
			}

			ScreenManager.MainScreen.Blit(sCadre, cadreRegion.Location);
		}
		
		public void KeyPressed(object sender, KeyboardEventArgs e)
		{
			// Return is never accepted as a player key, and a key already taken is ignored, so
			// each player ends up with a distinct key.
			if ((e.Key != Key.Return) && (keyList.Contains(e.Key) == false))
			{
				PlayerManager.SetKey(activePlayer, e.Key);
				keyList.Add(e.Key);
				// After the last player, activePlayer equals PlayerManager.Count, which Update
				// treats as finished.
				activePlayer++;
			}
		}
		
		public void CleanUp()
		{
			Events.KeyboardDown -= keyPressed;
			Events.Remove();
		}
		
		public void HandleEvents()
		{
			Events.Poll();
		}
		
		public void Init()
		{
		}
		
		public void Update()
		{
			for (int i=0; i<PlayerManager.Count; i++)
			{
				if (i < activePlayer) sPlayerInstructions[i] = "Touche sélectionnée ...";
				else if (i == activePlayer) sPlayerInstructions[i] = "Choisissez votre touche ...";
				else if (i > activePlayer) sPlayerInstructions[i] = "Patientez ...";
			}
			// Checked after the status lines are set, so the switch happens once the last player
			// has picked.
			if (activePlayer == PlayerManager.Count) 
			{
				GameStateManager.ChangeState(new gsChangeTrack(true));
			}
		}
		
	}
}
