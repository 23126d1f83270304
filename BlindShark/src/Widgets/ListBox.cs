using System;
using System.Drawing;
using System.Collections.Generic;

using SdlDotNet.Core;
using SdlDotNet.Graphics;
using SdlDotNet.Input;

namespace BlindShark.Widgets
{
    /// <summary>
    /// Classe contenant une liste d'objets.
    /// </summary>
	public class ListBox : IWidget
	{
        #region Variables

        /// <summary>
        /// Raised only when a click picks a different row. Hovering, Deselect and RemoveSelected
        /// never raise it.
        /// </summary>
        public delegate void SelectionChangedEvent();
        public SelectionChangedEvent SelectionChanged;

        private Surface _sfListBox;
        private Rectangle _rctListBox;
        private int _iMaxHeight;
        private Size _szElementsSize;
        private int _iItemsByPage;

        private int _iFirstItem;
        private int _iItemSelected;
        private int _iItemHovered;
        private int _iStep;

        private Button _btnTop;
        private Button _btnDown;

        private List<IListObject> _lsItems;

        #endregion
        #region Constructor

        /// <summary>
        /// Constructeur par défaut
        /// </summary>
        /// <param name="listboxHeight">Hauteur totale du widget</param>
        /// <param name="elementsHeight">Hauteur des éléments de la liste</param>
		public ListBox(int listboxHeight, int elementsHeight)
		{
            _lsItems = new List<IListObject>();
            _btnTop = new Button("gfx/buttonsTopList.jpg", true);
            _btnTop.Click += ClickTop;
            _btnTop.Enabled = false;
            _btnDown = new Button("gfx/buttonsDownList.jpg", true);
            _btnDown.Click += ClickDown;
            _btnDown.Enabled = false;

            _iMaxHeight = listboxHeight;
            _szElementsSize = new Size(0, elementsHeight);
            // -1 means no selection, and SelectedItem then returns null. _iItemHovered uses the
            // same convention.
            _iItemSelected = -1;
            _iFirstItem = 0;
            _iItemHovered = -1;
            _iStep = 5;
        }

        #endregion
        #region Properties

        /// <summary>
        /// Gets or sets the x-coordinate of the left edge of the Listbox.
        /// </summary>
        /// <value>
        /// The absolute x-coordinate relative to the upper-left
        /// corner of the screen.
        /// </value>
        public int X
        {
            get { return _rctListBox.X; }
            set { _rctListBox.X = value; }
        }
        /// <summary>
        /// Gets or sets the y-coordinate of the top edge of the object
        /// area.
        /// </summary>
        /// <value>
        /// The absolute y-coordinate relative to the upper-left
        /// corner of the screen.
        /// </value>
        public int Y
        {
            get { return _rctListBox.Y; }
            set { _rctListBox.Y = value; }
        }
        /// <summary>
        /// Gets the selected item.
        /// </summary>
        /// <value>The selected item, null if no item is selected.</value>
        public IListObject SelectedItem
        {
            get
            {
                if (_iItemSelected < 0)
                    return null;
                return _lsItems[_iItemSelected];
            }
        }

        #endregion
        #region Getters

        /// <summary>
        /// Gets the width of the Listbox.
        /// </summary>
        /// <value>The width in pixels.</value>
        public int Width
        {
            get
            {
                return _rctListBox.Width;
            }
        }
        /// <summary>
        /// Gets the height of the Listbox.
        /// </summary>
        /// <value>The height in pixels.</value>
        public int Height
        {
            get
            {
                return _rctListBox.Height;
            }
        }
        /// <summary>
        /// Gets the Surface of the Listbox
        /// </summary>
        /// <value>The surface</value>
        public Surface Surface
        {
            get { return _sfListBox; }
        }
        /// <summary>
        /// Gets the Location of the Listbox
        /// </summary>
        /// <value>The point at the top-left corner.</value>
        public Point Location
        {
            get { return _rctListBox.Location; }
            set { _rctListBox.Location = value; }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Init this instance.
        /// </summary>
        public void Init()
        {
            _btnTop.Init();
            _btnDown.Init();

            // Item width follows the width of the top button image, so every row is as wide as the
            // widget.
            _szElementsSize.Width = _btnTop.Width;

            _iItemsByPage = (_iMaxHeight - (_btnTop.Height + _btnDown.Height)) / _szElementsSize.Height;

            // The surface height is rebuilt from whole rows, so it can be smaller than the
            // requested height. In the example above it is 60 + 6 * 40 = 300.
            _sfListBox = new Surface(new Size(_btnTop.Width, _btnTop.Height + _btnDown.Height + _szElementsSize.Height * _iItemsByPage));
            _rctListBox.Size = new Size(_sfListBox.Width, _sfListBox.Height);

            // The buttons take screen coordinates from the current location, so X/Y or Location
            // must be set before Init.
            _btnDown.Location = new Point(_rctListBox.X, _rctListBox.Bottom - _btnDown.Height);
            _btnTop.Location = new Point(_rctListBox.X, _rctListBox.Y);

            RefreshingSurface();
        }

        /// <summary>
        /// Cleans up.
        /// </summary>
        public void CleanUp()
        {
            _btnTop.CleanUp();
            _btnDown.CleanUp();
        }

        /// <summary>
        /// Handles the events.
        /// </summary>
        public void HandleEvents()
        {
            bool refresh = false;
            bool oldHovered;
            bool oldClicked;

            oldHovered = _btnTop.Hovered;
            oldClicked = _btnTop.Clicked;
            _btnTop.HandleEvents();
            // Redraw when a button changes its hover or pressed state, or while an enabled button
            // is held down.
            refresh = refresh || 
                (oldHovered != _btnTop.Hovered ||
                oldClicked != _btnTop.Clicked ||
                _btnTop.Clicked && _btnTop.Enabled);

            oldHovered = _btnDown.Hovered;
            oldClicked = _btnDown.Clicked;
            _btnDown.HandleEvents();
            refresh = refresh ||
                (oldHovered != _btnDown.Hovered ||
                oldClicked != _btnDown.Clicked ||
                _btnDown.Clicked && _btnDown.Enabled);


            // The row area between the two buttons, in screen coordinates.
            Rectangle rctList = new Rectangle(
                _rctListBox.X,
                _rctListBox.Y + _btnTop.Height,
                _rctListBox.Width,
                _rctListBox.Height - (_btnTop.Height + _btnDown.Height));

            if(rctList.Contains(Mouse.MousePosition))
            {
                // Row index within the visible page. Example: 40 px rows with the mouse 95 px
                // below the area top give row 2.
                int iHovered = (Mouse.MousePosition.Y - rctList.Y)/_szElementsSize.Height;

                // Rows past the last item are ignored, so hovering an empty row keeps the previous
                // hover mark.
                if (iHovered + _iFirstItem < _lsItems.Count)
                {
                    // A press on the row that is already selected falls through to the hover
                    // branch and does not re-raise SelectionChanged.
                    if(_iItemSelected != iHovered + _iFirstItem &&
                        Mouse.IsButtonPressed(MouseButton.PrimaryButton))
                    {
                        _iItemSelected = iHovered + _iFirstItem;
                        refresh = true;
                        if (SelectionChanged != null)
                            SelectionChanged();
                    }
                    else if(_iItemHovered != iHovered + _iFirstItem)
                    {
                        _iItemHovered = iHovered + _iFirstItem;
                        refresh = true;
                    }

                }
            }
            else if(_iItemHovered >= 0)
            {
                _iItemHovered = -1;
                refresh = true;
            }

            if(refresh)
                RefreshingSurface();
        }

        /// <summary>
        /// Gère le clic sur le bouton Haut
        /// </summary>
        public void ClickTop()
        {
            // Scrolls by _iStep items per click, which is 5 as set in the constructor.
            _iFirstItem -= _iStep;

            if(_iFirstItem <= 0)
            {
                _iFirstItem = 0;
                _btnTop.Enabled = false;
            }
            // Moving up always reveals items past the page when the list is longer than one page,
            // so Down is enabled again.
            if(_lsItems.Count > _iFirstItem + _iItemsByPage)
            {
                _btnDown.Enabled = true;
            }

            RefreshingSurface();
        }

        /// <summary>
        /// Gère le clic sur le bouton bas
        /// </summary>
        public void ClickDown()
        {
            _iFirstItem += _iStep;

            // Down is disabled once the page reaches or passes the last item.
            if(_iFirstItem + _iItemsByPage >= _lsItems.Count)
            {
                _btnDown.Enabled = false;
            }
            if(_iFirstItem > 0)
            {
                _btnTop.Enabled = true;
            }

            RefreshingSurface();
        }

        /// <summary>
        /// Redessine la surface
        /// </summary>
        private void RefreshingSurface()
        {
            // The buttons are stored in screen coordinates and drawn relative to the widget's own
            // surface.
            _sfListBox.Blit(_btnTop.Surface, new Point(
                _btnTop.X - _rctListBox.X,
                _btnTop.Y - _rctListBox.Y));
            _sfListBox.Blit(_btnDown.Surface, new Point(
                _btnDown.X - _rctListBox.X,
                _btnDown.Y - _rctListBox.Y));

            // Every visible row is redrawn on each refresh. Rows with no item are filled black, so
            // stale drawings do not remain after a removal or a scroll.
            for(int i=0; i<_iItemsByPage; i++)
            {
                if(i+_iFirstItem < _lsItems.Count)
                {
                    // Selection takes precedence over hover when both marks are on the same row.
                    if(i + _iFirstItem == _iItemSelected)
                    {
                        _sfListBox.Blit(_lsItems[i+_iFirstItem].GetSurfaceSelected(_szElementsSize),
                                new Point(0, _btnTop.Height + i*_szElementsSize.Height));
                    }
                    else if(i + _iFirstItem == _iItemHovered)
                    {
                        _sfListBox.Blit(_lsItems[i+_iFirstItem].GetSurfaceHovered(_szElementsSize),
                                new Point(0, _btnTop.Height + i*_szElementsSize.Height));
                    }
                    else
                    {
                        _sfListBox.Blit(_lsItems[i+_iFirstItem].GetSurface(_szElementsSize),
                            new Point(0, _btnTop.Height + i*_szElementsSize.Height));
                    }
                }
                else
                {
                    _sfListBox.Blit(EmptySurface(), new Point(0, _btnTop.Height + i*_szElementsSize.Height));
                }
            }
        }

        private Surface EmptySurface()
        {
            // A new black surface is made for each empty row on every refresh.
            Surface sfTemp = new Surface(_szElementsSize);
            sfTemp.Fill(System.Drawing.Color.Black);
            return sfTemp;
        }
        /// <summary>
        /// Ajoute un objet à la liste.
        /// </summary>
        /// <param name="item">L'objet à ajouter.</param>
        public void AddItem(IListObject item)
        {
            _lsItems.Add(item);

            // Depends on Init having set _iItemsByPage. Before Init it is 0, and any added item
            // enables Down.
            if(_lsItems.Count > _iItemsByPage)
                _btnDown.Enabled = true;
        }

        /// <summary>
        /// Deselect this instance.
        /// </summary>
        public void Deselect()
        {
            _iItemSelected = -1;
            RefreshingSurface();
        }

        /// <summary>
        /// Removes the selected item.
        /// </summary>
        public void RemoveSelected()
        {
            if(_iItemSelected >= 0 && _iItemSelected < _lsItems.Count)
            {
                // Indices after the removed item shift down by one, so the selection is cleared.
                // The first visible item and the button states are left unchanged.
                _lsItems.RemoveAt(_iItemSelected);
                _iItemSelected = -1;
                RefreshingSurface();
            }
        }

        #endregion
	}
}
