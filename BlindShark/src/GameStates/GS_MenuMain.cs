/*
 * Main menu with four localized entries. ValidChoice maps their index to the play menu, the
 * tracklist configuration, the players menu or quitting.
 */
namespace BlindShark.GameStates
{
    public class GS_MenuMain : GS_Menu
    {
        public GS_MenuMain()
        {
            _sTitle = LanguageManager.Get("MM_Title");
            _sMenuEntries = new string[] {LanguageManager.Get("MM_PlayMenu"),
                LanguageManager.Get("MM_ConfigureMenu"), LanguageManager.Get("MM_PlayersMenu"),
                LanguageManager.Get("MM_QuitMenu") };
        }

        protected override void ValidChoice()
        {
            // Case numbers follow the order of _sMenuEntries in the constructor. The configuration
            // state receives this menu instance.
            switch (_iMenuSelected)
            {
                case 0:
                    GameStateManager.ChangeState(new GS_MenuPlay());
                    break;

                case 1:
                    GameStateManager.ChangeState(new GS_ConfigurationTracklist(this));
                    break;

                case 2:
                    GameStateManager.ChangeState(new GS_MenuPlayers());
                    break;

                case 3:
                    GameStateManager.Quit();
                    break;
            }
        }
    }
}
