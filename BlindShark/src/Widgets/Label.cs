/*
 * Text label that renders its text once in Init, using the DefaultFont captured at construction,
 * and works out where the rendered text sits inside the label's rectangle from its alignment.
 * Location returns the label's corner plus that text offset, so callers blit Surface, which holds
 * only the text, at Location. AutoHeight and AutoWidth resize the rectangle to the text before the
 * offset is computed. Changes to text, style or size show only after the next Init.
 */
using System.Drawing;
using SdlDotNet.Graphics;

namespace BlindShark.Widgets
{
	public class Label : IWidget
	{
		/// <summary>
		/// Font path copied into each label when it is constructed; changing it later does not
		/// affect labels that already exist.
		/// </summary>
		private static string _sDefaultFont = "";
		public static string DefaultFont{
			get { return _sDefaultFont; }
			set { _sDefaultFont = value; }
		}
		
		private string _sText;
		private string _sFont;
		private int _iFontSize;
		private Color _clrColor;
		private bool _bUnderline;
		private bool _bItalic;
		private bool _bBold;
		private TextAlignment _taAlignment;
		
		private Rectangle _rctLabel;
		/// <summary>
		/// Size of the rendered text and its offset inside _rctLabel, both set by Init.
		/// </summary>
		private Rectangle _rctTextArea;
		
		private bool _bAutoHeight;
		private bool _bAutoWidth;
		
		private SdlDotNet.Graphics.Surface _sfLabel;
		
		public string Text {
			get { return _sText; }
			set { _sText = value; }
		}
		
		public Color TextColor {
			get { return _clrColor; }
			set { _clrColor = value; }
		}
		
		public bool Underline {
			get { return _bUnderline; }
			set { _bUnderline = value; }
		}
		
		public bool Italic {
			get { return _bItalic; }
			set { _bItalic = value; }
		}
		
		public bool Bold {
			get { return _bBold; }
			set { _bBold = value; }
		}
		
		public int X {
			get { return _rctLabel.X; }
			set { _rctLabel.X = value; }
		}
		
		public int Y { 
			get { return _rctLabel.Y; }
			set { _rctLabel.Y = value; }
		}

		/// <summary>
		/// Returns the point where the text is drawn, not the label's corner, so the getter and
		/// setter do not match. For example, setting (0,15) on a 300-wide TopMiddle label with
		/// 100-wide text reads back (100,15).
		/// </summary>
		public Point Location {
			get {
				Point p = _rctLabel.Location;
				
				p.X += _rctTextArea.X;
				p.Y += _rctTextArea.Y;
				
				return p;
			}
			
			set {
				_rctLabel.Location = value;
			}
		}

		public Size Size {
			get { return _rctLabel.Size; }
			set { _rctLabel.Size = value; }
		}
		
		public int Width { 
			get { return _rctLabel.Width; }
			set { _rctLabel.Width = value; }
		}
		
		public int Height { 
			get { return _rctLabel.Height; }
			set { _rctLabel.Height = value; }
		}

		public int Bottom {
			get { return _rctLabel.Bottom; }
		}
		
		public int Right {
			get { return _rctLabel.Right; }
		}
		
		public SdlDotNet.Graphics.Surface Surface {
			get { return _sfLabel; }
		}
		
		public bool AutoHeight {
			get { return _bAutoHeight; }
			set { _bAutoHeight = value; }
		}
		
		public bool AutoWidth {
			get { return _bAutoWidth; }
			set { _bAutoWidth = value; }
		}
		
		public TextAlignment TextAlignment {
			get { return _taAlignment; }
			set { _taAlignment = value; }
		}
		
		public Label(string text, int fontSize, Color color, TextAlignment alignment)
		{
			_sText = text;
			_sFont = _sDefaultFont;
			_iFontSize = fontSize;
			_clrColor = color;
			
			_bUnderline = false;
			_bItalic = false;
			_bBold = false;
			
			_taAlignment = alignment;
			
			_rctLabel = new Rectangle(0,0,1,1);
			_rctTextArea = new Rectangle(0,0,1,1);
		}
		
		public void HandleEvents(){}
		
		public void Init()
		{
			SdlDotNet.Graphics.Font f = new SdlDotNet.Graphics.Font(_sFont, _iFontSize);
			
			f.Underline = _bUnderline;
			f.Bold = _bBold;
			f.Italic = _bItalic;
			
			_rctTextArea.Size = f.SizeText(_sText);
			
			// Auto sizing happens before alignment so the offset is computed against the final
			// size; with AutoHeight, the vertical offset for every alignment comes out as 0.
			if(_bAutoHeight)
				_rctLabel.Height = _rctTextArea.Height;
			if(_bAutoWidth)
				_rctLabel.Width = _rctTextArea.Width;
			
			// Any alignment that is not a Top or Center value is treated as bottom; text taller
			// than the label gives a negative offset.
			if(_taAlignment == TextAlignment.TopLeft ||
				_taAlignment == TextAlignment.TopMiddle ||
				_taAlignment == TextAlignment.TopRight)
				_rctTextArea.Y = 0;
			else if(_taAlignment == TextAlignment.CenterLeft ||
				_taAlignment == TextAlignment.CenterMiddle ||
				_taAlignment == TextAlignment.CenterRight)
				_rctTextArea.Y = (_rctLabel.Height-_rctTextArea.Height)/2;
			else
				_rctTextArea.Y = _rctLabel.Height-_rctTextArea.Height;
			
			// For the middle case, a 208-wide label with 120-wide text gives x = 44; any alignment
			// that is not Left or Middle is treated as right.
			if(_taAlignment == TextAlignment.TopLeft ||
				_taAlignment == TextAlignment.CenterLeft ||
				_taAlignment == TextAlignment.BottomLeft)
				_rctTextArea.X = 0;
			else if(_taAlignment == TextAlignment.TopMiddle ||
				_taAlignment == TextAlignment.CenterMiddle ||
				_taAlignment == TextAlignment.BottomMiddle)
				_rctTextArea.X = (_rctLabel.Width-_rctTextArea.Width)/2;
			else
				_rctTextArea.X = _rctLabel.Width-_rctTextArea.Width;
			
			// The rendered surface has the text's own size, not the label's; only the offset
			// computed above places it inside the label.
			_sfLabel = f.Render(_sText, _clrColor);
		}
		
		public void CleanUp()
		{
			_sfLabel = null;
		}
	}
}
