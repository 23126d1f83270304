/*
 * Play menu screen: it offers a standard game, a challenge game or going back, and on validation
 * it sets the game's challenge flag before moving on to player selection.
 */
namespace BlindShark.GameStates
{
    public class GS_MenuPlay : GS_Menu
    {
        #region CONTRUCTOR

        public GS_MenuPlay()
            : base()
        {
            _sTitle = LanguageManager.Get("MP_Title");
            _sMenuEntries = new string[] { LanguageManager.Get("MP_StandardMenu"), 
                                           LanguageManager.Get("MP_ChallengeMenu"), 
                                           LanguageManager.Get("MP_BackMenu") };
        }

        #endregion

        #region METHODS

        protected override void ValidChoice()
        {
            // The index follows the entry array built in the constructor. Entries 0 and 1 both
            // open GS_SelectPlayers and differ only in GameManager.ChallengeMode, which later
            // screens such as GS_TrackResult read. Entry 2 returns to the main menu.
            switch (_iMenuSelected)
            {
                case 0:
                    GameManager.ChallengeMode = false;
                    GameStateManager.ChangeState(new GS_SelectPlayers());
                    break;
                case 1:
                    GameManager.ChallengeMode = true;
                    GameStateManager.ChangeState(new GS_SelectPlayers());
                    break;
                case 2:
                    GameStateManager.ChangeState(new GS_MenuMain());
                    break;
            }
        }

        #endregion
    }
}
