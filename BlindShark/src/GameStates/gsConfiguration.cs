/*
 * Shows and edits the game settings in a framed window: track-list shuffling, an answer time
 * limit, and the points won and lost per answer. The constructor reads the current values from
 * GameManager and lays out every element. Clickable items get two rectangles: one relative to the
 * frame for painting onto sCadre, and one in screen coordinates for mouse hit tests. Init bakes
 * the static labels and buttons into sCadre once; Draw then paints the text boxes into it and puts
 * it and the checkboxes on screen each frame. On OK, HandleEvents writes the values back to
 * GameManager and saves them.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using SdlDotNet;
using BlindShark.GameStates;
using Obvaro.Widgets;
using Font = SdlDotNet.Font;

namespace BlindShark.GameStates
{
	public class gsConfiguration : GameState
	{
		private Surface sCadre, sOkButton, sCancelButton, sCheckRandomizeList, sCheckAnswerTime;
		private string sFont, sUnchecked = "gfx/checkbox_Unchecked.png", sChecked = "gfx/checkbox_Checked.png";
		private Font fTitle, fElements;
		private string sTitle, sRandomizeList, sAnswerTime, sPointsGain, sPointsLoss;
		/// <summary>
		/// Each plain region is relative to the frame; its ActiveRegion partner is the same box
		/// shifted by cadreRegion's location, so it can be compared with the mouse position.
		/// </summary>
		private Rectangle cadreRegion, okButtonRegion, okButtonActiveRegion, cancelButtonRegion, cancelButtonActiveRegion, checkRandomizeListRegion, chkRandomizeListActiveRegion, checkAnswerTimeRegion, chkAnswerTimeActiveRegion;
		private Rectangle titleRegion, randomizeListRegion, answerTimeRegion, pointsGainRegion, pointsLossRegion;
		/// <summary>
		/// bMousePressed keeps the primary button's state from the previous polled event, so that a
		/// click is recognised only on its first event.
		/// </summary>
		private bool bRandomizeList, bAnswerTime, bMousePressed;
		private TextBox txtAnswerTime, txtPointsGain, txtPointsLoss;

		public gsConfiguration() : base()
		{
			//cadre
			sCadre = new Surface(SurfaceManager.GetSurface("gfx/background_infoWindow.png").Size);
			// The frame image is copied into a new surface of the same size. The labels Init draws
			// and the text boxes Draw paints land on this copy, not on the surface GetSurface
			// returned.
			sCadre.Blit(SurfaceManager.GetSurface("gfx/background_infoWindow.png"));
			cadreRegion = new Rectangle(new Point(150, 50), sCadre.Size);

			//okButton
			sOkButton = SurfaceManager.GetSurface("gfx/button_OK.png");
			okButtonRegion.Size = sOkButton.Size;
			// Example: with a 500 by 600 frame and a 100 by 40 button, the button sits at 385, 545
			// inside the frame, 15 pixels from its right and bottom edges. Its active region is
			// then at 535, 595 on screen.
			okButtonRegion.X = cadreRegion.Width - 15 - okButtonRegion.Width;
			okButtonRegion.Y = cadreRegion.Height - 15 - okButtonRegion.Height;
			okButtonActiveRegion = okButtonRegion;
			okButtonActiveRegion.X += cadreRegion.X;
			okButtonActiveRegion.Y += cadreRegion.Y;

			//cancelButton
			sCancelButton = SurfaceManager.GetSurface("gfx/button_NOK.png");
			cancelButtonRegion.Size = sOkButton.Size;
			cancelButtonRegion.X = 15;
			cancelButtonRegion.Y = cadreRegion.Height - 15 - cancelButtonRegion.Height;
			cancelButtonActiveRegion = cancelButtonRegion;
			cancelButtonActiveRegion.X += cadreRegion.X;
			cancelButtonActiveRegion.Y += cadreRegion.Y;

			//title
			sFont = "fonts/Fertigo_17b.otf";
			fTitle = new Font(sFont, 36);
			fTitle.Underline = true;
			sTitle = "Configuration de la Partie";
			titleRegion = new Rectangle(new Point(0, 20), fTitle.SizeText(sTitle));
			titleRegion.X = (sCadre.Width - titleRegion.Width) / 2;

			//elements générique
			fElements = new Font(sFont, 26);

			//randomizeList
			sRandomizeList = "Tri aléatoire des morceaux";
			randomizeListRegion.Size = fElements.SizeText(sRandomizeList);
			randomizeListRegion.Y = titleRegion.Bottom + 15;
			randomizeListRegion.X = 15;

			//randomizeListCheckbox
			bRandomizeList = (GameManager.RandomizedList == GameManager.RandomChoice.Always);
			if (bRandomizeList)
				sCheckRandomizeList = SurfaceManager.GetSurface(sChecked);
			else
				sCheckRandomizeList = SurfaceManager.GetSurface(sUnchecked);
			checkRandomizeListRegion.Size = sCheckRandomizeList.Size;
			checkRandomizeListRegion.X = cadreRegion.Width - 15 - sCheckRandomizeList.Width;
			// Centres the box vertically on its label: a 30 pixel label and a 20 pixel box give an
			// offset of 5.
			checkRandomizeListRegion.Y = randomizeListRegion.Y + (randomizeListRegion.Height - checkRandomizeListRegion.Height) / 2;
			chkRandomizeListActiveRegion.Size = checkRandomizeListRegion.Size;
			chkRandomizeListActiveRegion.X = checkRandomizeListRegion.X + cadreRegion.X;
			chkRandomizeListActiveRegion.Y = checkRandomizeListRegion.Y + cadreRegion.Y;

			//answerTime
			sAnswerTime = "Temps pour répondre";
			answerTimeRegion.Size = fElements.SizeText(sAnswerTime);
			answerTimeRegion.Y = randomizeListRegion.Bottom + 20;
			answerTimeRegion.X = 15;

			//answerTimeCheckbox
			bAnswerTime = (GameManager.AnsweringTimeLimit != 0);
			if (bAnswerTime)
				sCheckAnswerTime = SurfaceManager.GetSurface(sChecked);
			else
				sCheckAnswerTime = SurfaceManager.GetSurface(sUnchecked);
			checkAnswerTimeRegion.Size = sCheckAnswerTime.Size;
			// Sits 75 pixels in from the right edge, leaving a 10 pixel gap before the time text
			// box, which starts 65 in and is 50 wide.
			checkAnswerTimeRegion.X = cadreRegion.Width - 75 - sCheckAnswerTime.Width;
			checkAnswerTimeRegion.Y = answerTimeRegion.Y + (answerTimeRegion.Height - checkAnswerTimeRegion.Height) / 2;
			chkAnswerTimeActiveRegion.Size = checkAnswerTimeRegion.Size;
			chkAnswerTimeActiveRegion.X = checkAnswerTimeRegion.X + cadreRegion.X;
			chkAnswerTimeActiveRegion.Y = checkAnswerTimeRegion.Y + cadreRegion.Y;

			//answerTimeTextbox
			txtAnswerTime = new TextBox(cadreRegion.Location, new Point(cadreRegion.Width - 65, answerTimeRegion.Y), new Size(50, answerTimeRegion.Height));
			txtAnswerTime.FontFile = sFont;
			txtAnswerTime.OnlyNumeric = true;
			// Numeric-only with at most two characters, so the box holds 0 to 99 as text. The
			// stored limit is shown even while the checkbox is unchecked.
			txtAnswerTime.MaxLength = 2;
			txtAnswerTime.Text = GameManager.AnsweringTimeLimit.ToString();

			//pointsGain
			sPointsGain = "Gain par bonne réponse";
			pointsGainRegion.Size = fElements.SizeText(sPointsGain);
			pointsGainRegion.Y = answerTimeRegion.Bottom + 20;
			pointsGainRegion.X = 15;

			//pointsGainTextbox
			txtPointsGain = new TextBox(cadreRegion.Location, new Point(cadreRegion.Width - 65, pointsGainRegion.Y), new Size(50, pointsGainRegion.Height));
			txtPointsGain.FontFile = sFont;
			txtPointsGain.OnlyNumeric = true;
			txtPointsGain.MaxLength = 2;
			// An emptied gain box is saved as 1, and an emptied loss box below as 0.
			txtPointsGain.Text = GameManager.GainOnGoodAnswer.ToString();

			//pointsLoss
			sPointsLoss = "Points perdus pour chaque erreur";
			pointsLossRegion.Size = fElements.SizeText(sPointsLoss);
			pointsLossRegion.Y = pointsGainRegion.Bottom + 20;
			pointsLossRegion.X = 15;

			//pointsLossTextbox
			txtPointsLoss = new TextBox(cadreRegion.Location, new Point(cadreRegion.Width - 65, pointsLossRegion.Y), new Size(50, pointsLossRegion.Height));
			txtPointsLoss.FontFile = sFont;
			txtPointsLoss.OnlyNumeric = true;
			txtPointsLoss.MaxLength = 2;
			txtPointsLoss.Text = GameManager.LossOnBadAnswer.ToString();
		}

		#region Méthodes de GameState

		public void Draw()
		{
			// The text boxes are painted into sCadre before it is blitted, so their current text
			// shows inside the frame.
			txtAnswerTime.Draw(sCadre);
			txtPointsGain.Draw(sCadre);
			txtPointsLoss.Draw(sCadre);
			ScreenManager.MainScreen.Blit(sCadre, cadreRegion.Location);
			// The checkboxes are not baked into sCadre because their image changes. They are drawn
			// on screen at their active positions, on top of the frame.
			ScreenManager.MainScreen.Blit(sCheckRandomizeList, chkRandomizeListActiveRegion.Location);
			ScreenManager.MainScreen.Blit(sCheckAnswerTime, chkAnswerTimeActiveRegion.Location);
		}

		public void CleanUp()
		{
			txtAnswerTime.CleanUp();
			txtPointsGain.CleanUp();
			txtPointsLoss.CleanUp();
			Events.Remove();
		}

		public void HandleEvents()
		{
			if (Events.Poll())
			{
				// A box toggles once per click: only on the event where the button goes down.
				bool bClick = Mouse.IsButtonPressed(MouseButton.PrimaryButton) && !bMousePressed;
				bMousePressed = Mouse.IsButtonPressed(MouseButton.PrimaryButton);
				//focus textboxes
				txtAnswerTime.HandleEvents();
				txtPointsGain.HandleEvents();
				txtPointsLoss.HandleEvents();
				//si pas de focus sur les textboxes
				if (!(txtAnswerTime.Focused || txtPointsGain.Focused || txtPointsLoss.Focused))
				{
					//changing randomizeList
					if (bClick && chkRandomizeListActiveRegion.Contains(Mouse.MousePosition))
					{
						bRandomizeList = !bRandomizeList;
						if (bRandomizeList)
							sCheckRandomizeList = SurfaceManager.GetSurface(sChecked);
						else
							sCheckRandomizeList = SurfaceManager.GetSurface(sUnchecked);
					}
					//changing answerTime
					if (bClick && chkAnswerTimeActiveRegion.Contains(Mouse.MousePosition))
					{
						bAnswerTime = !bAnswerTime;
						if (bAnswerTime)
							sCheckAnswerTime = SurfaceManager.GetSurface(sChecked);
						else
							sCheckAnswerTime = SurfaceManager.GetSurface(sUnchecked);
					}
					//go back to menu
					if (Mouse.IsButtonPressed(MouseButton.PrimaryButton) && cancelButtonActiveRegion.Contains(Mouse.MousePosition))
						GameStateManager.ChangeState(new gsMenu());
					//save and go back to menu
					if (Mouse.IsButtonPressed(MouseButton.PrimaryButton) && okButtonActiveRegion.Contains(Mouse.MousePosition))
					{
						// The settings are written to GameManager first, then persisted by
						// SaveConfiguration, and only then is the menu started.
						GameManager.RandomizedList = bRandomizeList ? GameManager.RandomChoice.Always : GameManager.RandomChoice.Never;
						// An unchecked box, an empty text box, or a typed 0 all store 0, so the
						// checkbox reopens unchecked in each case.
						if (!bAnswerTime || txtAnswerTime.Text == "")
							GameManager.AnsweringTimeLimit = 0;
						else
							GameManager.AnsweringTimeLimit = Convert.ToInt32(txtAnswerTime.Text);
						if (txtPointsGain.Text == "")
							GameManager.GainOnGoodAnswer = 1;
						else
							GameManager.GainOnGoodAnswer = Convert.ToInt32(txtPointsGain.Text);
						if (txtPointsLoss.Text == "")
							GameManager.LossOnBadAnswer = 0;
						else
							GameManager.LossOnBadAnswer = Convert.ToInt32(txtPointsLoss.Text);
						//save-it
						GameManager.SaveConfiguration();
						//relancer le menu
						GameStateManager.ChangeState(new gsMenu());
					}
				}
			}
		}

		public void Init()
		{
			// The full background is painted only here; Draw repaints just the frame and
			// checkboxes over it.
			ScreenManager.MainScreen.Blit(SurfaceManager.GetSurface("gfx/background.png"));
			// Title, buttons and labels are baked into sCadre here, so Init must run before the
			// first Draw for them to appear.
			sCadre.Blit(fTitle.Render(sTitle, Color.OrangeRed), titleRegion.Location);
			sCadre.Blit(sOkButton, okButtonRegion.Location);
			sCadre.Blit(sCancelButton, cancelButtonRegion.Location);
			sCadre.Blit(fElements.Render(sRandomizeList, Color.Orange), randomizeListRegion.Location);
			sCadre.Blit(fElements.Render(sAnswerTime, Color.Orange), answerTimeRegion.Location);
			sCadre.Blit(fElements.Render(sPointsGain, Color.Orange), pointsGainRegion.Location);
			sCadre.Blit(fElements.Render(sPointsLoss, Color.Orange), pointsLossRegion.Location);
		}

		public void Update()
		{
		}

		#endregion
	}
}
