using System.Drawing;

using SdlDotNet.Core;
using SdlDotNet.Graphics;

using BlindShark.GameElements;

namespace BlindShark.Widgets
{
	/// <summary>
	/// Classe de carte de joueurs
	/// </summary>
	public class PlayerCard : IWidget
	{
		#region Variables
		
		private Surface _sfPlayerCard;
		private Surface _sfAvatar;
		
		private Rectangle _rctPlayerCard;
		
		private Label _lblName;
		private Label _lblScore;
		
		private Player _plPlayer;
		
		private bool _bShowScore;
		
		#endregion
		#region Constructor
		
		/// <summary>
		/// Initializes a new instance of the <see cref="BlindShark.Widgets.PlayerCard"/> class.
		/// </summary>
		/// <param name='player'>
		/// Player whose information will be displayed.
		/// </param>
		public PlayerCard (Player player)
		{
			_plPlayer = player;
			_bShowScore = true;
				
			_lblName = new Label (_plPlayer.Name, 16, Color.Yellow, TextAlignment.CenterMiddle);
			_lblScore = new Label ("", 24, Color.AntiqueWhite, TextAlignment.CenterMiddle);
		}
		
		#endregion
		#region Getter
		
		/// <summary>
		/// Gets the Surface of the PlayerCard containing all the actualized informations of the player.
		/// </summary>
		/// <value>
		/// The surface.
		/// </value>
		public Surface Surface
		{
			get
			{
				return _sfPlayerCard;
			}
		}
		
		#endregion
		#region Setter / Properties
		
		/// <summary>
		/// Gets or sets the Location of the PlayerCard
		/// </summary>
		/// <value>
		/// The point at the top-left corner.
		/// </value>
		public Point Location
		{
			get { return _rctPlayerCard.Location; }
			set { _rctPlayerCard.Location= value; }
		}
		
		#endregion
		#region Methods
		
		/// <summary>
		/// Init this instance and prepare the surface.
		/// </summary>
		public void Init()
		{
			// Each call builds a fresh card from the state image, so Refresh redraws from a clean
			// background. The card size always follows that image.
			InitCard();
				
			_rctPlayerCard.Size = _sfPlayerCard.Size;
				
			// The name spans the whole card width at a fixed 106 px from the top, matching the
			// card artwork.
			_lblName.Size = new Size(_rctPlayerCard.Width, 24);
			_lblName.Location = new Point(0, 106);
			_lblName.Init();
				
			if(_bShowScore)
			{
				// The score is read from the player on every Init, so Refresh shows the current
				// score.
				_lblScore.Text = _plPlayer.Score.ToString();
				_lblScore.Size = new Size(44, 34);
				_lblScore.Location = new Point(90, 148);
				_lblScore.Init();
			}
				
			// The avatar is loaded and stretched only once. CleanUp clears it so that the next
			// Init reloads it.
			if(_sfAvatar == null)
				_sfAvatar = SurfaceManager.GetSurface("avatars/" + _plPlayer.Avatar).CreateStretchedSurface(new Size(76, 76));
				
			// Fixed pixel offsets are laid out for the card images.
			_sfPlayerCard.Blit(_sfAvatar, new Point(37, 22));
			_sfPlayerCard.Blit(_lblName.Surface, _lblName.Location);
			if(_bShowScore)
				_sfPlayerCard.Blit(_lblScore.Surface, _lblScore.Location);
		}
		
		/// <summary>
		/// Handles the events.
		/// </summary>
		public void HandleEvents()
		{
		}
		
		/// <summary>
		/// Cleans up.
		/// </summary>
		public void CleanUp()
		{
			_sfPlayerCard = null;
			_sfAvatar = null;
			_lblName.CleanUp();
			_lblScore.CleanUp();
		}
		
		/// <summary>
		/// Refresh this instance.
		/// </summary>
		public void Refresh()
		{
			Init();
		}
		
		/// <summary>
		/// Inits the card image according to the state of the player.
		/// </summary>
		private void InitCard()
		{
			// Only these states assign the card surface.
			switch(_plPlayer.State)
			{
			case PlayerState.inGame:
			case PlayerState.answering:
				// A copy of the cached image is made, so blitting the avatar and labels does not
				// change the shared surface.
				_sfPlayerCard = new Surface(SurfaceManager.GetSurface("gfx/playerOK.png"));
				_sfPlayerCard.Blit (SurfaceManager.GetSurface("gfx/playerOK.png"));
				break;
				
			case PlayerState.outGame:
				_sfPlayerCard = new Surface(SurfaceManager.GetSurface("gfx/playerNOK.png"));
				_sfPlayerCard.Blit (SurfaceManager.GetSurface("gfx/playerNOK.png"));
				break;
			}
		}
		#endregion
		#region Getters / Setters
		
		/// <summary>
		/// Gets or sets a value indicating whether is score is drawn.
		/// </summary>
		/// <value>
		/// <c>true</c> if show score; otherwise, <c>false</c>.
		/// </value>
		public bool ShowScore
		{
			get
			{
				return _bShowScore;
			}
			set
			{
				_bShowScore = value;
			}
		}
		
		/// <summary>
		/// Gets or sets the size.
		/// </summary>
		/// <value>
		/// The size.
		/// </value>
		public Size Size
		{
			get
			{
				return _rctPlayerCard.Size;
			}
			set
			{
				// The size is overwritten by the card image size on the next Init.
				_rctPlayerCard.Size = value;
			}
		}
		
		/// <summary>
		/// Gets or sets the width.
		/// </summary>
		/// <value>
		/// The width.
		/// </value>
		public int Width
		{
			set
			{
				_rctPlayerCard.Width = value;
			}
			get
			{
				return _rctPlayerCard.Width;
			}
		}
		/// <summary>
		/// Gets or sets the height.
		/// </summary>
		/// <value>
		/// The height.
		/// </value>
		public int Height
		{
			set
			{
				_rctPlayerCard.Height = value;
			}
			get
			{
				return _rctPlayerCard.Height;
			}
		}
		
		/// <summary>
		/// Gets or sets the x coordinate of the top left corner.
		/// </summary>
		/// <value>
		/// The x coordinate
		/// </value>
		public int X
		{
			get
			{
				return _rctPlayerCard.X;
			}
			set
			{
				_rctPlayerCard.X = value;
			}
		}
		/// <summary>
		/// Gets or sets the y coordinate of the top left corner.
		/// </summary>
		/// <value>
		/// The y coordinate.
		/// </value>
		public int Y
		{
			get
			{
				return _rctPlayerCard.Y;
			}
			set
			{
				_rctPlayerCard.Y = value;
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
				return _rctPlayerCard.Bottom;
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
				return _rctPlayerCard.Right;
			}
		}
		/// <summary>
		/// Gets the player.
		/// </summary>
		/// <value>
		/// The player.
		/// </value>
		public Player Player
		{
			get
			{
				return _plPlayer;
			}
		}
		#endregion
	}
}
