/*
 * Entry point: loads the configuration, starts audio and the state manager, and opens the language
 * picker or the title screen depending on ChooseLanguage. It then runs the game loop until
 * GameStateManager stops.
 */
using System;

using BlindShark.GameStates;

using Obvaro.Audio;

namespace BlindShark
{
    public class MainProgram
    {
        [STAThread]
        private static void Main()
        {
            GameManager.LoadConfiguration();

			// Init the audio
			AudioEngine.Initialize();

			GameStateManager.Init();

			if (LanguageManager.ChooseLanguage)
				GameStateManager.ChangeState(new GS_SelectLanguage());
			else
				GameStateManager.ChangeState(new GS_TitleScreen());

			// The game loop:
			while (GameStateManager.Running)
			{
				GameStateManager.CheckStates();
				GameStateManager.HandleEvents();
				GameStateManager.Update();
				GameStateManager.Draw();
				ClockManager.Tick();
			}

			GameStateManager.CleanUp();
        }
    }
}
