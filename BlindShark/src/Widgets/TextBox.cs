using System;
using System.Drawing;

using SdlDotNet.Core;
using SdlDotNet.Graphics;
using SdlDotNet.Graphics.Primitives;
using SdlDotNet.Input;

using Font = SdlDotNet.Graphics.Font;

namespace BlindShark.Widgets
{
    /// <summary>
    /// Implementation d'une boite de text.
    /// </summary>
	public class TextBox : IWidget
	{
		#region Variables
		
		private Surface _sfTextBox;
		private Font _fInput;
		
		private Rectangle _rctTextBox;
		private Rectangle _rctTextArea;
		
		private int _iFontSize;
		private string _sFontFile;
		
		private string _sText;
		private int _iMaxLength;
		
		private Color _clrFont;
		private Color _clrBack;
		
		private int _iCursorPosition;
		private int _iCursorLocation;
		
		private bool _bFocused;
		private bool _bCausesValidation;
		private bool _bOnlyNumeric;
		private bool _bEnabled;
	
		private EventHandler<KeyboardEventArgs> _evtKeyPressed;
		
		public delegate void Validation();
		
		/// <summary>
		/// Occurs when a validation is done.
		/// </summary>
		private Validation _validation;
		
		#endregion
		#region Constructor
		
		/// <summary>
		/// Initializes with default parameter a new instance of the <see cref="BlindShark.Widgets.TextBox"/> class.
		/// </summary>
		public TextBox ()
		{
			_iFontSize = 24;
			_sFontFile = "fonts/Fertigo_17b.otf";
			
			_sText = "";
			_iMaxLength = 30;
			_iCursorPosition = 0;
			_bFocused = false;
			_bOnlyNumeric = false;
			
			_clrFont = Color.Black;
			_clrBack = Color.White;
			
			_bCausesValidation = true;
			
			_bEnabled = true;
			
			// Unicode translation is needed for e.UnicodeCharacter to carry the typed character.
			Keyboard.UnicodeEnabled = true;
			_fInput = new Font(_sFontFile, _iFontSize);
			
			// Kept in a field so that CleanUp removes the same delegate instance that Init added.
			_evtKeyPressed = new EventHandler<KeyboardEventArgs>(KeyPressed);
		}
		
		#endregion
		#region Event Handlers
		
		/// <summary>
		/// Manage the key pressed event that will modify the content of the TextBox.
		/// </summary>
		/// <param name='sender'>
		/// Sender.
		/// </param>
		/// <param name='e'>
		/// Event.
		/// </param>
		private void KeyPressed(object sender, KeyboardEventArgs e)
		{
			// Keys are ignored unless the box is both enabled and focused.
			if(!_bEnabled || !_bFocused)
				return;
			
			if(e.Key == Key.Return && _bCausesValidation && _validation != null)
			{
				_validation();
			}
			else if(e.Key == Key.Backspace && _iCursorPosition > 0)
			{
				_sText = _sText.Remove(_iCursorPosition -1, 1);
				_iCursorPosition--;
			}
			else if(e.Key == Key.Delete && _iCursorPosition < _sText.Length)
			{
				_sText = _sText.Remove(_iCursorPosition, 1);
			}
			else if(e.Key == Key.LeftArrow && _iCursorPosition > 0)
			{
				_iCursorPosition--;
			}
			else if(e.Key == Key.RightArrow && _iCursorPosition < _sText.Length)
			{
				_iCursorPosition++;
			}
			else if(e.Key == Key.Home)
			{
				_iCursorPosition = 0;
			}
			else if(e.Key == Key.End)
			{
				_iCursorPosition = _sText.Length;
			}
			
			// At maximum length only the editing keys above take effect, and nothing is inserted;
			// neither are the control characters of those keys, of Return or of Escape.
			if(_sText.Length == _iMaxLength || e.UnicodeCharacter == "" || char.IsControl(e.UnicodeCharacter, 0))
			{
				RefreshDisplay();
				return;
			}
				
			string sCharAdded = "";
			
			if(!_bOnlyNumeric)
			{	
				_sText = _sText.Insert(_iCursorPosition, e.UnicodeCharacter);
				sCharAdded = e.UnicodeCharacter;
			}
			else
			{
				// In numeric mode only the ten ASCII digits are inserted.
				if(	e.UnicodeCharacter == "0" || e.UnicodeCharacter == "1" || e.UnicodeCharacter == "2" ||
				    e.UnicodeCharacter == "3" || e.UnicodeCharacter == "4" || e.UnicodeCharacter == "5" ||
				    e.UnicodeCharacter == "6" || e.UnicodeCharacter == "7" || e.UnicodeCharacter == "8" ||
				    e.UnicodeCharacter == "9" )
				{
					_sText = _sText.Insert(_iCursorPosition, e.UnicodeCharacter);
					sCharAdded = e.UnicodeCharacter;
				}
			}
				
			// The cursor advances by the length of the inserted text, which is 0 when nothing was
			// inserted.
			_iCursorPosition += sCharAdded.Length;
			RefreshDisplay();
		}
		
		#endregion
		#region Private Methods
		
		/// <summary>
		/// Refreshs the display. Only redrawn the sufrace.
		/// </summary>
		private void RefreshDisplay()
		{
			// Before Init there is no surface. Setters only store their values until then.
			if(_sfTextBox == null)
				return;
			
			_rctTextArea.Size = _fInput.SizeText(_sText);
			// Vertical centring. Example: a 30 px box with 24 px high text gives y = 3.
			_rctTextArea.Location = new Point(1, (_rctTextBox.Height - _rctTextArea.Height)/2);
			_iCursorLocation = GetCursorLocation(_iCursorPosition);
	
			_sfTextBox.Fill(_clrBack);
			_sfTextBox.Blit(_fInput.Render(_sText, _clrFont), _rctTextArea.Location);
			
			if(_bFocused && _bEnabled)
			{
				_sfTextBox.Draw(new Line(
					new Point(_iCursorLocation + _rctTextArea.X, _rctTextArea.Y +1),
					new Point(_iCursorLocation + _rctTextArea.X, _rctTextArea.Y + _rctTextArea.Height -1)
					), _clrFont);
			}
		}
		/// <summary>
		/// Gets the location of the cursor on the pixel scale.
		/// </summary>
		/// <returns>
		/// The cursor location.
		/// </returns>
		/// <param name='position'>
		/// Position in the text.
		/// </param>
		private int GetCursorLocation(int position)
		{
			// Pixel offset of a character position, measured by sizing the text before it.
			return _fInput.SizeText(_sText.Substring(0, position)).Width;
		}
		
		#endregion
		#region Public Methods
		
		/// <summary>
		/// Init this instance and attach the TextBox to KeyboardEvents
		/// </summary>
		public void Init ()
		{
			// Each Init subscribes to the keyboard event again, so each Init should be paired with
			// a CleanUp.
			_sfTextBox = new Surface(_rctTextBox.Size);
			
			RefreshDisplay();
			Events.KeyboardDown += _evtKeyPressed;
		}
		/// <summary>
		/// Handles the events. Check if styluses is pressed on the TextBox.
		/// </summary>
		public void HandleEvents()
		{
			Point pntMouse = Mouse.MousePosition;
			
			if(Mouse.IsButtonPressed(MouseButton.PrimaryButton) && _rctTextBox.Contains(pntMouse))
			{
				Focused = true;
				int i = 0;
				// Stops at the first character boundary to the right of the click, or at the text
				// end.
				for(;i < _sText.Length && pntMouse.X >= (_rctTextBox.X + GetCursorLocation(i)); i++){}
				_iCursorPosition = i;
				_iCursorLocation = GetCursorLocation(_iCursorPosition);
				RefreshDisplay();
			}
			else if(_bFocused && Mouse.IsButtonPressed(MouseButton.PrimaryButton) && !_rctTextBox.Contains(pntMouse))
			{
				Focused = false;
			}
		}
		
		/// <summary>
		/// Cleans up the TextBox : set Surface to null and detach KeyboardEvent
		/// </summary>
		public void CleanUp ()
		{
			_sfTextBox = null;
			Events.KeyboardDown -= _evtKeyPressed;
			Focused = false;
		}

		#endregion
		#region Getters / Setters
		
		/// <summary>
		/// Gets the Surface of the TextBox
		/// </summary>
		/// <value>
		/// The surface.
		/// </value>
		public Surface Surface
		{
			get { return _sfTextBox; }
		}
		
		/// <summary>
		/// Gets or sets the Location of the TextBox
		/// </summary>
		/// <value>
		/// The point at the top-left corner.
		/// </value>
		public Point Location
		{
			get { return _rctTextBox.Location; }
			set { _rctTextBox.Location = value; }
		}
		
		/// <summary>
		/// Gets or sets a value indicating whether this <see cref="BlindShark.Widgets.TextBox"/> is focused (and therefore modifyable)
		/// </summary>
		/// <value>
		/// <c>true</c> if focused; otherwise, <c>false</c>.
		/// </value>
		public bool Focused
		{
			get
			{
				return _bFocused;
			}
			set
			{
				if(value != _bFocused)
				{
					_bFocused = value;
					RefreshDisplay();
				}
			}
		}
		/// <summary>
		/// Gets or sets the text associated with the TextBox
		/// </summary>
		/// <value>
		/// The text.
		/// </value>
		public string Text
		{
			get
			{
				return _sText;
			}
			set
			{
				// Longer text is cut to MaxLength characters.
				if(value.Length > _iMaxLength)
					_sText = value.Substring(0, _iMaxLength);
				else
					_sText = value;
				// The cursor stays within the new text.
				if(_iCursorPosition > _sText.Length)
					_iCursorPosition = _sText.Length;
				
				RefreshDisplay();
			}
		}
		
		/// <summary>
		/// Gets or sets the max length of the text contains in the TextBox.
		/// </summary>
		/// <value>
		/// The max length.
		/// </value>
		public int MaxLength
		{
			get
			{
				return _iMaxLength;
			}
			set
			{
				_iMaxLength = value;
				if (_iMaxLength < _sText.Length)
				{
					// Assigning the text again applies the truncation to the new maximum.
					Text = Text;
				}
			}
		}
		
		/// <summary>
		/// Gets or sets the size of the font.
		/// </summary>
		/// <value>
		/// The size of the font.
		/// </value>
		public int FontSize
		{
			get
			{
				return _iFontSize;
			}
			set
			{
				_iFontSize = value;
				// The font is reloaded, because SdlDotNet fonts are built for a fixed size.
				_fInput = new Font(_sFontFile, _iFontSize);
				RefreshDisplay();
			}
		}
		/// <summary>
		/// Gets or sets the file with the font.
		/// </summary>
		/// <value>
		/// The font file.
		/// </value>
		public string FontFile
		{
			get
			{
				return _sFontFile;
			}
			set
			{
				_sFontFile = value;
				_fInput = new Font(_sFontFile, _iFontSize);
				RefreshDisplay();
			}
		}
		
		/// <summary>
		/// Gets or sets the color of the back.
		/// </summary>
		/// <value>
		/// The color of the back.
		/// </value>
		public Color BackColor
		{
			get
			{
				return _clrBack;
			}
			set
			{
				_clrBack = value;
				RefreshDisplay();
			}
		}
		/// <summary>
		/// Gets or sets the color of the font.
		/// </summary>
		/// <value>
		/// The color of the font.
		/// </value>
		public Color FontColor
		{
			get
			{
				return _clrFont;
			}
			set
			{
				_clrFont = value;
				RefreshDisplay();
			}
		}
		
		/// <summary>
		/// Gets or sets a value indicating whether this <see cref="BlindShark.Widgets.TextBox"/> cause validation.
		/// </summary>
		/// <value>
		/// <c>true</c> if causes validation; otherwise, <c>false</c>.
		/// </value>
		public bool CausesValidation
		{
			get
			{
				return _bCausesValidation;
			}
			set
			{
				_bCausesValidation = value;
			}
		}
		/// <summary>
		/// Gets or sets the on validation event.
		/// </summary>
		/// <value>
		/// The on validation.
		/// </value>
		public Validation OnValidation
		{
			get
			{
				return _validation;
			}
			set
			{
				_validation = value;
			}
		}
		/// <summary>
		/// Gets or sets a value indicating whether this <see cref="BlindShark.Widgets.TextBox"/> is only numeric.
		/// </summary>
		/// <value>
		/// <c>true</c> if _b only numeric; otherwise, <c>false</c>.
		/// </value>
		public bool OnlyNumeric
		{
			get
			{
				return _bOnlyNumeric;
			}
			set
			{
				_bOnlyNumeric = value;
			}
		}
		/// <summary>
		/// Gets or sets a value indicating whether this <see cref="BlindShark.Widgets.TextBox"/> is enabled.
		/// </summary>
		/// <value>
		/// <c>true</c> if enabled; otherwise, <c>false</c>.
		/// </value>
		public bool Enabled
		{
			get
			{
				return _bEnabled;
			}
			set
			{
				_bEnabled = value;
				RefreshDisplay();
			}
		}
		
		/// <summary>
		/// Gets or sets the size of the TextBox.
		/// </summary>
		/// <value>
		/// The size.
		/// </value>
		public Size Size
		{
			get
			{
				return _rctTextBox.Size;
			}
			set
			{
				// The size takes effect when Init creates the surface.
				_rctTextBox.Size = value;
			}
		}
		/// <summary>
		/// Gets the X coordinate of the rightmost edge.
		/// </summary>
		/// <value>
		/// The right.
		/// </value>
		public int Right
		{
			get
			{
				return _rctTextBox.Right;
			}
		}
		/// <summary>
		/// Gets the Y coordinate of the bottom edge.
		/// </summary>
		/// <value>
		/// The bottom.
		/// </value>
		public int Bottom
		{
			get
			{
				return _rctTextBox.Bottom;
			}
		}
		#endregion
	}
}
