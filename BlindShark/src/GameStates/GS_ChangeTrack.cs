using System;
using System.Collections.Generic;
using BlindShark.GameElements;
using SdlDotNet.Graphics;
using Obvaro.Audio;
using System.IO;

namespace BlindShark.GameStates
{
    /// <summary>
    /// Game state checking an answer, and setting the new state, be it next track without point, or select_player
    /// </summary>
    public class GS_ChangeTrack : GameState
    {
        bool _bInit;
        public GS_ChangeTrack(bool init)
        {
            _bInit = init;
        }
        #region IGameState Membres

        public void Draw()
        {
        }

        public void CleanUp()
        {
            SdlDotNet.Core.Events.Remove();
        }

        public void HandleEvents()
        {
            while (SdlDotNet.Core.Events.Poll()) { }
        }

        public void Update()
        {
            // Tracks whose file is missing are skipped until an existing one or the end of the
            // list is reached.
            while (GameManager.CurrentTrack != null && !File.Exists(GameManager.CurrentTrack.Filename))
                GameManager.ChangeTrack();
            if (GameManager.CurrentTrack != null)
            {

                // start music
                AudioEngine.PlayMusic(GameManager.CurrentTrack.Filename, true);
                // add random start
                if (GameManager.RandomStart)
                {
                    double trackLength = AudioEngine.MusicTotalTime.TotalMilliseconds;

                    // Width of the allowed start window in milliseconds; for a 200000 ms track
                    // with limits 10 and 60 it is 100000 ms.
                    double howMuchRandom = (GameManager.RndStartLimitMax - GameManager.RndStartLimitMin) * trackLength / 100;
                    // Seeded from the clock; two tracks started within the same clock value get
                    // the same random offset fraction.
                    Random rnd = new Random(ClockManager.GetTime());
                    // start the song from that randomized position...
                    AudioEngine.MusicElapsedTime = 
                        TimeSpan.FromMilliseconds(trackLength * GameManager.RndStartLimitMin / 100 + rnd.NextDouble() * howMuchRandom);
                }
                
                // go to players checking
                GameStateManager.ChangeState(new GS_CheckPlayers());
            }
            else
            {
                // no more track, change to end game
                GameStateManager.ChangeState(new GS_EndGame());
            }

        }

        /// <summary>
        /// Marks every player inGame again so a player locked out on the previous track can buzz on
        /// the new one.
        /// </summary>
        public void Init()
        {

            // reinit players' states to InGame
            for (int i = 0; i < PlayerManager.Count; i++ )
                PlayerManager.SetState(i, PlayerState.inGame);

            // next track update
            if (!_bInit)
                GameManager.ChangeTrack();
            // new song is to be played
            GameManager.NewSong = true;
            // pause the music still playing
            if (AudioEngine.MusicPlaying && GameManager.CurrentTrack != null)
                AudioEngine.PauseMusic();
        }


        #endregion
    }
}
