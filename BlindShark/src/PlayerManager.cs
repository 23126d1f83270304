/*
 * Holds the players of the current game in one static list and lets other code read and set each
 * player's fields by index. The index is the player's position in the list, so RemovePlayer shifts
 * every later player down by one. The counts, the answering player and the winners are computed
 * from the list on each read.
 */
using System.Collections;

using SdlDotNet.Input;

using BlindShark.GameElements;

namespace BlindShark
{
	public sealed class PlayerManager
	{
		private ArrayList players;
		
		// singleton implementation
		public static PlayerManager Instance {
			get { return instance; }
		}
		
		public static void AddPlayer(Player p)	{ Instance.players.Add(p); }
		public static void RemovePlayer(int index) { Instance.players.RemoveAt(index); }
		
		public static void SetScore(int index, int score) { ((Player)Instance.players[index]).Score = score; }
		public static int GetScore(int index) { return ((Player)Instance.players[index]).Score;}
		
		public static string GetName(int index) { return ((Player)Instance.players[index]).Name; }
		public static string GetDescription(int index) { return ((Player)Instance.players[index]).Description; }
		public static string GetAvatar(int index) { return ((Player)Instance.players[index]).Avatar; }
		
		public static void SetState(int index, PlayerState p) { ((Player)Instance.players[index]).State = p; }
		public static PlayerState GetState(int index) { return ((Player)Instance.players[index]).State; }
		
		public static void SetKey(int index, Key k) { ((Player)Instance.players[index]).BuzzerKey = k; }
		public static Key GetKey(int index) { return ((Player)Instance.players[index]).BuzzerKey; }
		
		public static Player GetPlayer(int index) { return (Player)Instance.players[index]; }
		
		public static int Count { 
			get { return Instance.players.Count;}
		}
		
		/// <summary>
		/// Counts only inGame players; players who are answering or out are left out.
		/// </summary>
		public static int CountPlaying {
			get {
				int n = 0;
				foreach (Player p in Instance.players)
					if (p.State == PlayerState.inGame)
						n++;
				return n;
			}
		}
		
		public static int Answering {
			get {
				// Stays -1 when nobody is answering; otherwise it becomes the index of the first
				// player in the answering state.
				int n = -1;
				for (int i = 0 ; i < Instance.players.Count ; i++) {
					if (((Player)Instance.players[i]).State == PlayerState.answering) {
						n = i;
						break;
					}
				}
				return n;
			}
		}
		
		public static ArrayList Winners {
			get {
				// Because the best score starts at 0, scores 3, 5, 5 give the last two players and
				// scores 0, 0 give both. A player with a negative score is never included, and if
				// every score is negative the list is empty.
				int iScore = 0;
				ArrayList aWinners = new ArrayList();
				
				foreach (Player p in instance.players) {
					if (p.Score > iScore) {
						iScore = p.Score;
						aWinners.Clear();
						aWinners.Add(p);
					} else if (p.Score == iScore) {
						aWinners.Add(p);
					}
				}
				
				return aWinners;
			}
		}
		
		private PlayerManager()
		{
			players = new ArrayList();
		}
		
		//Singleton
		private static PlayerManager	instance	= new PlayerManager();
	}
}
