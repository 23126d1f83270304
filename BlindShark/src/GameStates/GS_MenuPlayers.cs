/*
 * Players menu with three localized entries: change an existing profile, create a new one, or go
 * back to the main menu.
 */
namespace BlindShark.GameStates
{
    public class GS_MenuPlayers : GS_Menu
    {
        public GS_MenuPlayers()
        {
            _sTitle = LanguageManager.Get("MPC_Title");
            _sMenuEntries = new string[] { LanguageManager.Get("MPC_ModifyPlayer"),
                LanguageManager.Get("MPC_NewPlayer"), LanguageManager.Get("MPC_BackMenu") };
        }

        protected override void ValidChoice()
        {
            // GameManager.ChallengeMode is set before each new state is built, so that state's
            // constructor already sees the value.
            switch (_iMenuSelected)
            {
                case 0:
                    GameManager.ChallengeMode = false;
                    GameStateManager.ChangeState(new GS_ProfileSelection());
                    break;

                case 1:
                    GameManager.ChallengeMode = true;
                    GameStateManager.ChangeState(new GS_PlayerProfile());
                    break;

                case 2:
                    GameStateManager.ChangeState(new GS_MenuMain());
                    break;
            }
        }
    }
}
