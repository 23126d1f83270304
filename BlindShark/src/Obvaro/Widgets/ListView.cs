/*
 * Paged list widget drawn as a top bar, a column of 47-pixel item rows and a bottom bar; clicking
 * the top bar goes back a page and clicking the bottom bar goes forward. It keeps two positions:
 * one on the host's surface for Draw, and one on screen for mouse hit tests. Items are plain
 * objects shown through ToString, and the selection is an index into the whole list. InitPage
 * recomputes the visible row count, the on-page selection and the hit regions whenever the page or
 * contents change.
 */
using System;
using System.Collections;
using System.Drawing;
using SdlDotNet;

namespace Obvaro.Widgets
{
	public class ListView
	{
		Point locationOnScreen;
		Point locationOnSurface;
		
		Rectangle activeRegion;
		Rectangle topRegion;
		Rectangle bottomRegion;

		Font fText;
		Surface sText;
		
		Size sizeTop;
		Size sizeItem;
		Size sizeBottom;
		Size sizeMax;
		
		Surface sTop, sTopSelected;
		Surface sBottom, sBottomSelected;
		Surface sItem, sItemSelected;
		
		ArrayList items;
		int iPage;
		/// <summary>
		/// iItemSelected indexes the whole list and iDisplayedItemSelected the row on the current
		/// page; -1 means none.
		/// </summary>
		int iItemSelected = -1,
			iDisplayedItemSelected = -1,
			iItemHighlighted = -1,
			iItemsByPage = -1,
			iDisplayedItemsByPage = -1;
		bool bBottomHighlighted;
		bool bTopHighlighted;
		/// <summary>
		/// Holds the button state from the previous call, used to detect the moment of a press.
		/// </summary>
		bool bPressed;
		
		string sFont;

	
		public ListView(Point surfaceLocation, Point listviewLocation, Size sMax)
		{
			locationOnScreen = new Point(surfaceLocation.X + listviewLocation.X, surfaceLocation.Y + listviewLocation.Y);
			locationOnSurface = listviewLocation;
			
			sizeMax = sMax;
			
			items = new ArrayList();
			
			//Chargément des surfaces
			sTop = new Surface("gfx/list_top.png");
			sTopSelected = new Surface("gfx/list_topSelected.png");
			sItem = new Surface("gfx/list_item.png");
			sItemSelected = new Surface("gfx/list_itemSelected.png");
			sBottom = new Surface("gfx/list_bottom.png");
			sBottomSelected = new Surface("gfx/list_bottomSelected.png");
			
			//Chargement de fontes pour les items
			sFont = "fonts/Fertigo_17b.otf";
			fText = new Font(sFont,14);
			
			sizeTop = new Size(230, 22);
			sizeItem = new Size(230, 47);
			sizeBottom = sizeTop;

			// Rows per page are fixed once from the maximum height; see ItemsByPage.
			iItemsByPage = ItemsByPage();
			iDisplayedItemsByPage = iItemsByPage;
			
			InitPage();
		}	

		public void Update ()
		{
		}
		
		public void HandleEvents()
		{
			//Gestion du highlighting et de la sélection des items
			iItemHighlighted = -1;

			Point mouseLocation = Mouse.MousePosition;
			// A page turns once per click: only on the call where the button goes down.
			bool bClick = Mouse.IsButtonPressed(MouseButton.PrimaryButton) && !bPressed;
			bPressed = Mouse.IsButtonPressed(MouseButton.PrimaryButton);
			if (activeRegion.Contains(mouseLocation))
			{
				// Finds the row under the mouse, e.g. 100 pixels below the top of the rows gives
				// 100 / 47 = row 2. Selection follows the held button rather than the press edge,
				// so dragging across rows moves it.
				iItemHighlighted = (mouseLocation.Y - activeRegion.Y)/sizeItem.Height;
				if (Mouse.IsButtonPressed(MouseButton.PrimaryButton))
				{
					// Converts the row to a whole-list index, e.g. row 2 on page 1 with 8 rows per
					// page is item 10.
					iItemSelected = iItemHighlighted + iPage*iItemsByPage;
					iDisplayedItemSelected = iItemHighlighted;
				}
			}

			//Gestion de la zone spéciale (haute)
			bTopHighlighted = false;
			if ((iPage > 0) && (topRegion.Contains(mouseLocation)))
			{
				bTopHighlighted = true;
				if (bClick)
				{
					iPage--;
					InitPage();	
				}
			}

			//Gestion de la zone spéciale (basse)
			bBottomHighlighted = false;
			// The forward bar is active while items remain past this page. E.g. with 11 items and
			// 8 per page, page 0 ends at 8, so it is active; page 1 ends at 8 + 3 = 11, so it is
			// not.
			if (((((iPage)*iItemsByPage)+iDisplayedItemsByPage) != items.Count) && (bottomRegion.Contains(mouseLocation)))
			{
				bBottomHighlighted = true;
				if (bClick)
				{
					iPage++;
					InitPage();	
				}
			}
		}
		
		public void Draw(Surface sTarget)
		{
			//On affiche les trois partie de la liste
			//Première partie
			if (bTopHighlighted)	sTarget.Blit(sTopSelected, locationOnSurface);
			else	sTarget.Blit(sTop, locationOnSurface);

			//Partie centrale
			int iSelected;
			// A hovered row is drawn as selected in preference to the actual selection.
			if (iItemHighlighted != -1) iSelected = iItemHighlighted;
			else iSelected = iDisplayedItemSelected;

			Point posItem;
			string sItem;
			for (int i=0; i<iDisplayedItemsByPage; i++)
			{
				posItem = new Point(locationOnSurface.X, locationOnSurface.Y + sizeTop.Height + i*sizeItem.Height);
				if (i == iSelected)	sTarget.Blit(sItemSelected, posItem);
				else	sTarget.Blit(this.sItem, posItem);

				sItem = items[iPage*iItemsByPage+i].ToString();
				// Labels are cut to 27 characters to fit the row.
				if (sItem.Length > 27) sItem = sItem.Substring(0,27);
				sText = fText.Render(sItem, Color.DarkOrange);
				sTarget.Blit(sText, new Point(posItem.X+5, posItem.Y+5));
				
			}

			//Troisieme partie
			Point posBottom = new Point(locationOnSurface.X, locationOnSurface.Y + sizeTop.Height +  iDisplayedItemsByPage *  sizeItem.Height);
			// The bottom bar follows the last drawn row, so a short last page gives a shorter
			// list.
			if (bBottomHighlighted)	sTarget.Blit(sBottomSelected, posBottom);
			else	sTarget.Blit(sBottom, posBottom);
		}
		
		public void CleanUp()
		{
		}
		
		private int ItemsByPage()
		{
			int pageHeight = sizeMax.Height;
			pageHeight -= sizeTop.Height;
			pageHeight -= sizeBottom.Height;
			
			// Divides the height left after the two 22-pixel bars by the 47-pixel rows, rounding
			// down: a 450 maximum gives 406 / 47 = 8 rows, and 250 gives 4.
			return pageHeight/sizeItem.Height;
		}

		public void Add(object o)
		{
			items.Add(o);
			InitPage();
		}

		public object SelectedItem
		{
			get
			{
				if (iItemSelected >= 0)
				{
					return items[iItemSelected];
				}
				return null;
			}
		}
			
		public int Count
		{
			get
			{
				return items.Count;
			}
		}
		
		public ArrayList Items
		{
			get
			{
				return items;
			}
		}

		public void RemoveSelected()
		{
			// Removing an item shifts the later items down, so the selection is cleared rather
			// than left pointing at a different item.
			if (iItemSelected != -1) 
				items.RemoveAt(iItemSelected);
			iItemSelected = -1;
			InitPage();
		}
		
		public void Deselect()
		{
			iItemSelected = -1;
			InitPage();
		}
		
		private void InitPage()
		{
			//Nombre d'items par page a afficher
			if ((items.Count - (iPage*iItemsByPage)) < iItemsByPage)
				iDisplayedItemsByPage = items.Count - (iPage*iItemsByPage);
			else
				iDisplayedItemsByPage = iItemsByPage;
				
				//Item selectionné
			iDisplayedItemSelected = -1;
			// The whole-list selection is mapped to a row only when it falls on the current page.
			if ((iItemSelected >= iPage*iItemsByPage) && (iItemSelected < (iPage+1)*iItemsByPage))
				iDisplayedItemSelected = iItemSelected - (iPage*iItemsByPage);
				
				//Positions et régions
			topRegion = new Rectangle(locationOnScreen.X, locationOnScreen.Y, sizeTop.Width, sizeTop.Height);
			// The row hit region covers only the rows actually shown, and the bottom bar's region
			// sits directly under them, matching Draw.
			activeRegion = new Rectangle(locationOnScreen.X, locationOnScreen.Y + sizeTop.Height, sizeItem.Width, iDisplayedItemsByPage*sizeItem.Height);
			bottomRegion = new Rectangle(locationOnScreen.X, activeRegion.Y + activeRegion.Height, sizeBottom.Width, sizeBottom.Height);
		}
	}
}
