/*
 * Moves the game on to the next track and starts it. Init puts every player back in game, advances
 * the track unless the state was built with init set to true, flags a new song and calls
 * PauseMusic if music is playing and a track remains. Update ends the game when no track is left;
 * otherwise it plays the track, optionally from a random point, and hands over to the presence
 * check.
 */
namespace BlindShark.GameStates {
	using System;
	
	using SdlDotNet;
	
	using Obvaro.Audio;
	
	public class gsChangeTrack : GameState {
		private bool bInit;
		
		public gsChangeTrack(bool init) {
			bInit = init;
		}
		
		public void Draw() {}
		
		public void CleanUp() {
			Events.Remove();
		}
		
		public void HandleEvents() {
			Events.Poll();
		}
		
		public void Update() {
			if(GameManager.CurrentTrack == null) {
				GameStateManager.ChangeState(new gsEndGame());
				return;
			}
			AudioEngine.PlayMusic(GameManager.CurrentTrack.Filename,true);
			if(GameManager.RandomStart) {
				double totalMusicTime = AudioEngine.MusicTotalTime.TotalMilliseconds;
				// The random start falls in a window given as percentages of the track length.
				// With limits 20 and 60 on a 200 000 ms track, delta is 80 000, so playback starts
				// between 40 000 and 120 000 ms.
				double delta = (GameManager.RndStartLimitMax - GameManager.RndStartLimitMin) * totalMusicTime / 100.0;
				Random rnd = new Random(ClockManager.GetTime());
				AudioEngine.MusicElapsedTime = TimeSpan.FromMilliseconds(totalMusicTime * GameManager.RndStartLimitMin / 100.0 + rnd.NextDouble() * delta);
			}
			GameStateManager.ChangeState(new gsCheckPlayers());
		}
		
		public void Init() {
			for(int i=0; i < PlayerManager.Count; i++) {
				PlayerManager.SetState(i, GameElements.PlayerState.inGame);
			}
		
			if(!bInit) {GameManager.ChangeTrack();}
			GameManager.NewSong = true;
			if(AudioEngine.MusicPlaying && GameManager.CurrentTrack != null) {
				AudioEngine.PauseMusic();
			}
		}
	}
}
