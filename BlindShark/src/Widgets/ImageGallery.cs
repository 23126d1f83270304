/*
 * Carousel widget that draws the selected image, stretched to CenterImageSize, in the middle of a
 * bordered box, with the previous and next images at SideImageSize on the left and right. The
 * arrow keys change the selection, fire SelectedIndexChanged and rebuild the whole surface through
 * Init. Size, colours, border and image sizes are only read when Init runs, so they must be set
 * before it. Add and AddRange run Init again only when the selected image was the last one before
 * the addition.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

namespace BlindShark.Widgets
{
    public class ImageGallery : IWidget
    {
    	//Delegates
    	public delegate void SelectedIndexChangedEvent();
    	/// <summary>
    	/// Public delegate field invoked with no arguments after the arrow keys change the
    	/// selection; when it is null, nothing is called.
    	/// </summary>
    	public SelectedIndexChangedEvent SelectedIndexChanged;
    	//Gallery
    	private SdlDotNet.Graphics.Surface _sfGallery;
    	private List<String> _lsImages;
    	
    	private int _iSelectedImage;
    	
    	private Color _clrBack;
    	private Color _clrBorder;
    	private int _iBorderSize;
    	
    	private Rectangle _rctGallery;
    	private Size _szCenterImage;
    	private Size _szSideImage;
    	//Config
    	private bool _bEnabled;
    	
    	public ImageGallery()
    	{
    		_lsImages = new List<String>();
    		
    		_iSelectedImage = 0;
    		
    		_clrBack = Color.Black;
    		_clrBorder = Color.Black;
    		_iBorderSize = 0;
    		
    		_bEnabled = true;
    	}
    	
    	public void Init()
    	{
    		BuildBackground();
    		DisplayImages();
    	}
    	
    	public void HandleEvents()
    	{
    		if(!_bEnabled)
    			return;
    		// The keyboard is sampled on each call, so a held key keeps moving the selection on
    		// every call until an end of the list is reached.
    		SdlDotNet.Input.KeyboardState ks = new SdlDotNet.Input.KeyboardState();
    		
    		// The right arrow steps to the preceding image and the left arrow to the following
    		// one; neither moves past the ends of the list.
    		if((_iSelectedImage > 0)
    			&& ks.IsKeyPressed(SdlDotNet.Input.Key.RightArrow))
    		{
    			_iSelectedImage--;
    			// The handler runs before the redraw, so it sees the new index while Surface still
    			// shows the old images.
    			if(SelectedIndexChanged != null)
    				SelectedIndexChanged();
    			
    			Init();
    		}
    		else if((_iSelectedImage < _lsImages.Count - 1 )
    			&& ks.IsKeyPressed(SdlDotNet.Input.Key.LeftArrow))
    		{
    			_iSelectedImage++;
    			
    			if(SelectedIndexChanged != null)
    				SelectedIndexChanged();

    			Init();
    		}
    	}
    	
    
		public void CleanUp()
		{
			_sfGallery = null;
		}
		
		public SdlDotNet.Graphics.Surface Surface
		{
			get { return _sfGallery; }
		}
		
		public Point Location { 
			get { return _rctGallery.Location; }
			set { _rctGallery.Location = value; }
		}
		
		private void BuildBackground()
		{
			// A new surface is made on each Init: first filled with the border colour, then the
			// inner rectangle is filled with the back colour. For example, 300x200 with border 5
			// gives an inner area at (5,5) of size 290x190.
			_sfGallery = new SdlDotNet.Graphics.Surface(_rctGallery.Size);
			_sfGallery.Fill(_clrBorder);
			
			_sfGallery.Fill(new Rectangle(_iBorderSize, 
			                              _iBorderSize, 
			                              _rctGallery.Width - 2*_iBorderSize, 
			                              _rctGallery.Height - 2*_iBorderSize), 
			                _clrBack);
		}
		
		private void DisplayImages()
		{
			SdlDotNet.Graphics.Surface sfPrevious;
			
			// Side images sit 10 pixels inside the border and are centred vertically; for example,
			// a height of 200 with a side height of 80 gives y = 60.
			if(_iSelectedImage > 0)
			{
				sfPrevious = SurfaceManager.GetSurface(_lsImages[_iSelectedImage-1]);
		    	sfPrevious = sfPrevious.CreateStretchedSurface(_szSideImage);
		    	_sfGallery.Blit(sfPrevious,
		    		new Point(10+_iBorderSize, (_rctGallery.Height-_szSideImage.Height)/2));
			}
			if(_iSelectedImage < _lsImages.Count-1)
			{
				SdlDotNet.Graphics.Surface sfNext = new SdlDotNet.Graphics.Surface(_lsImages[_iSelectedImage+1]);
		    	sfNext = sfNext.CreateStretchedSurface(_szSideImage);
		    	_sfGallery.Blit(sfNext,
		    		new Point(_rctGallery.Width-_szSideImage.Width-10-_iBorderSize, (_rctGallery.Height-_szSideImage.Height)/2));
			}
			// With an empty list the gallery stays blank.
			if(_lsImages.Count == 0)
				return;
			SdlDotNet.Graphics.Surface sfSelected = new SdlDotNet.Graphics.Surface(_lsImages[_iSelectedImage]);
		    sfSelected = sfSelected.CreateStretchedSurface(_szCenterImage);
		    _sfGallery.Blit(sfSelected,
		    	new Point((_rctGallery.Width-_szCenterImage.Width)/2, (_rctGallery.Height-_szCenterImage.Height)/2));
		}
    	
		public bool Enabled
		{
			get { return _bEnabled; }
			set { _bEnabled = value; }
		}
		
		/// <summary>
		/// Setting the index neither redraws nor fires SelectedIndexChanged, and the value is not
		/// checked against the list that DisplayImages indexes with it; call Init to show the
		/// change.
		/// </summary>
		public int SelectedIndex
		{
			get { return _iSelectedImage; }
			set { _iSelectedImage = value; }
		}
		
    	public Color BackColor
    	{
    		get { return _clrBack; }
    		set { _clrBack = value; }
    	}
    	
    	public Color BorderColor
    	{
    		get { return _clrBorder; }
    		set { _clrBorder = value; }
    	}
    	
    	public int BorderSize
    	{
    		get { return _iBorderSize; }
    		set { _iBorderSize = value; }
    	}
    	
    	public int X
        {
            get { return _rctGallery.X; }
            set { _rctGallery.X = value; }
        }
		
		public int Y { 
			get { return _rctGallery.Y; }
			set { _rctGallery.Y = value; }
		}

        public Size Size
        {
            get { return _rctGallery.Size; }
            set { _rctGallery.Size = value; }
        }
		
		public int Width { 
			get { return _rctGallery.Width; }
			set { _rctGallery.Width = value; }
		}
		
		public int Height { 
			get { return _rctGallery.Height; }
			set { _rctGallery.Height = value; }
		}
		
		public Size CenterImageSize
		{
			get { return _szCenterImage; }
			set { _szCenterImage = value; }
		}
		
		public Size SideImageSize
		{
			get { return _szSideImage; }
			set { _szSideImage = value; }
		}
		
		public int Bottom {
			get { return _rctGallery.Bottom; }
		}
		
		public int Right {
			get { return _rctGallery.Right; }
		}
		
		public void Add(String imageFile)
		{
			_lsImages.Add(imageFile);
			
			// Redraws when the new image lands right after the selected one, which is where the
			// next-image slot shows it.
			if(_sfGallery != null
				&& _iSelectedImage == _lsImages.Count-2)
				Init();
		}
		
		public void AddRange(IEnumerable<String> imageFiles)
		{
			// This is checked before adding because the count changes afterwards; it is true when
			// the selected image was the last one.
			bool init = _sfGallery != null
				&& _iSelectedImage == _lsImages.Count-1;
			
			_lsImages.AddRange(imageFiles);
			
			if(init)
				Init();
		}
    }
}
