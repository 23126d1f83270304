/*
 * Shows a centred frame counting 3, 2, 1 and then the Go text, one step a second, and removes
 * itself on the step after. The timer is registered in the constructor, so counting starts when
 * the state is created, not when Init runs.
 */
using SdlDotNet.Graphics;
using SdlDotNet.Core;

using System.Drawing;
using BlindShark.Widgets;

namespace BlindShark.GameStates
{
	public class GS_CountDown : GameState
	{
		Surface		_sfFrame;
		
		Label		_lblCountdown;
		
		Rectangle	_rctFrame;
		
		int			_iCount;
		
		public GS_CountDown()
		{			
			_iCount		= 3;
			
			_lblCountdown = new Label(_iCount.ToString(), 40, Color.Red, TextAlignment.CenterMiddle);
			
			// Four calls, 1000 ms apart: 3→2, 2→1, 1→0 showing Go, and 0→-1, which pops the state.
			// After the fourth call the TimeEvent is dead.
			ClockManager.AddTimeEvent(new TimeEvent(_iCount + 1, 1 * 1000, new TimeEvent.Call(DecreaseCount)));
		}
		
		public void Draw()
		{
			ScreenManager.MainScreen.Blit(_sfFrame, _rctFrame.Location);
			ScreenManager.MainScreen.Blit(_lblCountdown.Surface, _lblCountdown.Location);
		}
		
		public void CleanUp()
		{
			Events.Remove();
			
			_sfFrame = null;
			_lblCountdown.CleanUp();
		}

		public void HandleEvents()
		{
		}
		
		public void Update()
		{
		}
		
		public void Init()
		{
			//We blit the frame on a surface
			_sfFrame = new Surface(SurfaceManager.GetSurface("gfx/cadre_description.png").Size);
			_sfFrame.Blit(SurfaceManager.GetSurface("gfx/cadre_description.png"));
			_rctFrame = new Rectangle(Point.Empty, _sfFrame.Size);
			
			_rctFrame.X = (ScreenManager.Width - _rctFrame.Width) /2;
			_rctFrame.Y = (ScreenManager.Height - _rctFrame.Height) /2;

			_lblCountdown.Location = _rctFrame.Location;
			_lblCountdown.Size = _rctFrame.Size;
			_lblCountdown.Init();
		}
		
		public void DecreaseCount()
		{			
			_iCount--;
			if (_iCount != 0) {
				_lblCountdown.Text = _iCount.ToString();
			}
			else {
				_lblCountdown.Text = LanguageManager.Get("CNT_Go");
			}
			_lblCountdown.Init();
			
			// PopState acts at once, unlike ChangeState and PushState.
			if (_iCount == -1) {
				GameStateManager.PopState();
			}
		}
	}
}
