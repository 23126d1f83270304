/*
 * Clickable image button: the picture is cut into one or three equal horizontal strips (normal,
 * hovered, pressed), and optional text is drawn centred on each strip. HandleEvents samples the
 * mouse on each call and fires Click on release, that is, when the previous call saw a press and
 * the current one does not while the cursor is still inside. Text, Font, TextSize, TextColor and
 * the transparency settings must be set before Init, which sizes the button from the picture and
 * draws the text into the strips.
 */
using System;
using System.Drawing;

namespace BlindShark.Widgets
{
	public class Button : IWidget
	{
		public delegate void ClickEvent();
		
		/// <summary>
		/// Public delegate field invoked with no arguments when a click completes; when it is null,
		/// no handler runs.
		/// </summary>
		public ClickEvent Click;
		
		private string _sPicture;
		private Rectangle _rctButton;
		
		private SdlDotNet.Graphics.Surface[] _sfButton;
		
		private Color _clrTransparency;
		private bool _bTransparent;
		
		private bool _bHovered;
		private bool _bClicked;
		/// <summary>
		/// Pressed state from the previous HandleEvents call, used to detect the release.
		/// </summary>
		private bool _bHasBeenClicked;
		private bool _bEnabled;
		
		private string _sFont;
		private SdlDotNet.Graphics.Font _fTextLabel;
		private string _sTextLabel;
		private Rectangle _rctTextLabel;
		private int _iSizeLabel;
		private Color _clrTextLabel;
		
		public int X
		{
			get { return _rctButton.X; }
			set { _rctButton.X = value; }
		}
		
		public int Y
		{
			get { return _rctButton.Y; }
			set { _rctButton.Y = value; }
		}
		
		public int Width
		{
			get { return _rctButton.Width; }
		}
		
		public int Height
		{
			get { return _rctButton.Height; }
		}
		
		public int Bottom {
			get { return _rctButton.Bottom; }
		}
		
		/// <summary>
		/// Disabling also clears hover and press, so Surface falls back to the normal strip and a
		/// stale press cannot later complete a click.
		/// </summary>
		public bool Enabled
		{
			get { return _bEnabled; }
			set
			{
				_bEnabled = value;
				
				if(!_bEnabled)
				{
					_bHovered = false;
					_bClicked = false;
				}
			}
		}
		
		public string Text
		{
			get { return _sTextLabel; }
			set { _sTextLabel = value; }
		}
		
		public string Font
		{
			get { return _sFont; }
			set { _sFont = value; }
		}
		
		public int TextSize
		{
			get { return _iSizeLabel; }
			set { _iSizeLabel = value; }
		}
		
		public Color TextColor
		{
			get { return _clrTextLabel; }
			set { _clrTextLabel = value; }
		}
		
		public bool Transparent
		{
			get { return _bTransparent; }
			set { _bTransparent = value; }
		}
		
		public Color TransparencyColor
		{
			get { return _clrTransparency; }
			set { _clrTransparency = value; }
		}
		
		public bool Hovered
		{
			get { return _bHovered; }
		}
		
		public bool Clicked
		{
			get { return _bClicked; }
		}
		
		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="pictureFile">Path to the picture. Only PNG and JPEG are supported.</param>
		/// <param name="threeSteps">If true, the button is splitted in 3 : 
		/// a normal state, a hovered state and an clicked state</param>
		public Button(string pictureFile, bool threeSteps)
		{
			_sPicture = pictureFile;
			_rctButton = new Rectangle(0,0,1,1);
			
			if(threeSteps)
				_sfButton = new SdlDotNet.Graphics.Surface[3];
			else
				_sfButton = new SdlDotNet.Graphics.Surface[1];
			
			_bHovered = false;
			_bClicked = false;
			_bEnabled = true;
			
			_sFont = "";
			_sTextLabel = "";
		}
		
		/// <summary>
		/// With three strips, the pressed strip wins over the hovered one; a one-strip button
		/// always shows strip 0.
		/// </summary>
		public SdlDotNet.Graphics.Surface Surface
		{
			get {
				if(_sfButton.Length==3)
				{
					if(_bClicked)
						return _sfButton[2];
					else
					{
						if(_bHovered)
							return _sfButton[1];
					}
				}
					
				return _sfButton[0];
			}
		}
		
		public Point Location { 
			get { return _rctButton.Location; }
			set { _rctButton.Location = value; }
		}
		
		public void Init()
		{
			SdlDotNet.Graphics.Surface sfTmp = SurfaceManager.GetSurface(_sPicture);
			Rectangle rctTmp = new Rectangle(0,0,1,1);
			
			for(int i=0; i < _sfButton.Length; i++)
			{
				rctTmp.X = 0;
				// Strip i starts at i times the strip height; for example, a 90-pixel picture with
				// three strips gives rows 0, 30 and 60, each 30 pixels high, and integer division
				// drops any leftover rows.
				rctTmp.Y = i*(sfTmp.Height/_sfButton.Length);
				rctTmp.Width = sfTmp.Width;
				rctTmp.Height = sfTmp.Height/_sfButton.Length;
				
				_sfButton[i] = sfTmp.CreateSurfaceFromClipRectangle(rctTmp);
				
				if(_bTransparent)
				{
					_sfButton[i].Transparent = true;
					_sfButton[i].TransparentColor = _clrTransparency;
				}
			}
			
			// The button takes the size of one strip, replacing the 1x1 placeholder set in the
			// constructor.
			_rctButton.Size = _sfButton[0].Size;
			
			InitText();
		}
		
		public void CleanUp()
		{
            for (int i = 0; i < _sfButton.Length; i++)
                _sfButton[i] = null;
		}
		
		public void HandleEvents()
		{
			if(!_bEnabled)
                return;


            Point Position = SdlDotNet.Input.Mouse.MousePosition;

            _bHovered = _rctButton.Contains(Position);

            _bHasBeenClicked = _bClicked;
            // A press counts only while the cursor is over the button.
            _bClicked = _bHovered && SdlDotNet.Input.Mouse.IsButtonPressed(SdlDotNet.Input.MouseButton.PrimaryButton);

            // Click fires on the call where the primary button is released over the button after
            // being held on it in the previous call.
            if (_bHovered && _bHasBeenClicked && !_bClicked && Click != null)
			{
				Click();
			}
		}
		
		private void InitText()
        {
            // Without both a font path and text, no text is drawn.
            if (_sFont.Equals("") || _sTextLabel.Equals(""))
                return;

            _fTextLabel = new SdlDotNet.Graphics.Font(_sFont, _iSizeLabel);
            _rctTextLabel.Size = _fTextLabel.SizeText(_sTextLabel);
            // The text is centred in the strip; for example, a 200-wide button with 80-wide text
            // puts the text at x = 60.
            _rctTextLabel.X = (_rctButton.Width - _rctTextLabel.Width) / 2;
            _rctTextLabel.Y = (_rctButton.Height - _rctTextLabel.Height) / 2;

            for (int i = 0; i < _sfButton.Length; i++)
				_sfButton[i].Blit(_fTextLabel.Render(_sTextLabel, _clrTextLabel), _rctTextLabel.Location);
		}
	}
}
