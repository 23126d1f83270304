/*
 * Keeps a stack of game states in a list whose last entry is the active one, and drives that entry
 * each frame through HandleEvents and Update. ChangeState and PushState only store the new state
 * and the matching action, and CheckStates applies it later, so a state can ask for a switch from
 * inside its own handlers. PopState removes the top state at once. Init opens the video surface
 * that Draw updates.
 */
using SdlDotNet.Graphics;
using SdlDotNet.Core;

using System.Collections;

namespace BlindShark
{
	public class GameStateManager
	{
		private static CheckingStates	checkingStates;
		private bool				bRunning;
		private ArrayList			states;
		
		public static void Init()
		{
			ScreenManager.Initialized();
		}
		
		public static void CleanUp()
		{}
		
		public static void CheckStates()
		{
			// Only one request is held: a second ChangeState or PushState before this runs
			// replaces the first.
			if (newState != null) {
				checkingStates(newState);
				newState = null;
			}
		}
		
		private delegate void CheckingStates(BlindShark.GameStates.GameState state);
		
		public static void ChangeState(BlindShark.GameStates.GameState state)
		{
			newState = state;
			checkingStates = new GameStateManager.CheckingStates(ChangingState);
		}
		private static void ChangingState(BlindShark.GameStates.GameState state)
		{
			// On an empty stack a change acts like a push.
			if (instance.count != 0) {
				instance.currentState.CleanUp();
				instance.states.Remove(instance.currentState);
			}
			state.Init();
			instance.states.Add(state);
		}
		
		public static void PushState(BlindShark.GameStates.GameState state)
		{
			newState = state;
			checkingStates = new GameStateManager.CheckingStates(PushingState);
		}
		private static void PushingState(BlindShark.GameStates.GameState state)
		{
			state.Init();
			instance.states.Add(state);
		}

		public static void PopState()
		{
			if (instance.count == 0)
				return;
			
			instance.currentState.CleanUp();
			instance.states.Remove(instance.currentState);
		}
		
		public static void HandleEvents()
		{
			instance.currentState.HandleEvents();
		}
		
		public static void Update()
		{
			instance.currentState.Update();
			
			Video.WindowCaption = "BlindShark - " + ClockManager.FPS + " fps";
		}
		
		public static void Draw()
		{
			// States are drawn from bottom to top, so the states below an overlay still appear
			// behind it.
			for (int i = 0 ; i < instance.count ; i++)
				((BlindShark.GameStates.GameState)instance.states[i]).Draw();
			
			ScreenManager.MainScreen.Update();
		}
		
		public static bool Running {
			get { return instance.bRunning; }
		}
		
		public static void Quit() 
		{
			instance.bRunning = false;
		}
		
		private GameStateManager()
		{
			bRunning = true;
			states = new ArrayList();
		}
		
		private int count {
			get { return states.Count; }
		}
		
		private BlindShark.GameStates.GameState currentState {
			get { return (BlindShark.GameStates.GameState) states[states.Count-1]; }
		}
		
		private static GameStateManager instance = new GameStateManager();
		private static BlindShark.GameStates.GameState newState = null;
	}
}
