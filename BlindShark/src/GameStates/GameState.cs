/*
 * Screen contract: set up, then per-frame event, update and draw steps, then tear down.
 */
namespace BlindShark.GameStates
{
    public interface GameState
    {
        void Init();
        void CleanUp();

        void HandleEvents();
        void Update();
        void Draw();
    }
}
