/*
 * Holds one participant of a game. Name, description and avatar are read through from the Profile
 * it wraps. State, score and buzzer key belong to this object alone; they start as inGame, zero
 * and the key enum's default.
 */
using SdlDotNet.Graphics;
using SdlDotNet.Input;

namespace BlindShark.GameElements
{
	public class Player
	{		
		private Profile		_profile;
		private PlayerState _state;
		private int			_iScore;
		
		private Key			_kBuzzerKey;
		
		#region Public methodes
		public Player(Profile p)
		{
			_profile = p;
			
			_state	= PlayerState.inGame;
			_iScore	= 0;
		}
		#endregion
		#region Getters and Setters
		public string Name			{ get { return _profile.Name;			} }
		public string Description	{ get { return _profile.Description;	} }
		public string Avatar		{ get { return _profile.PictureFile;	} }
		
		public PlayerState State {
			get { return _state;	}
			set { _state = value;	}
		}
		
		public int Score {
			get { return _iScore;		}
			set { _iScore = value;		}
		}
		
		public Key BuzzerKey {
			get { return _kBuzzerKey;	}
			set { _kBuzzerKey = value;	}
		}
		#endregion
	}
}
