/*
 * Holds the single video surface and its size, 800 by 600 unless changed before Initialized opens
 * the window at 32 bits per pixel. After that the size setters are ignored and further Initialized
 * calls do nothing.
 */
using SdlDotNet.Graphics;

namespace BlindShark
{
	public sealed class ScreenManager
	{
		private Surface	screen;
		
		private int width;
		private int height;
		
		private bool bInitialized;
		
		private ScreenManager()
		{
			width		= 800;
			height		= 600;
			
			bInitialized = false;
		}
		
		public static void Initialized()
		{
			instance.Init();
		}
		
		public static int Width {
			get { return instance.width; }
			set { if (!instance.bInitialized) instance.width = value; }
		}
		
		public static int Height {
			get { return instance.height; }
			set { if (!instance.bInitialized) instance.height = value; }
		}
		
		public static Surface MainScreen {
			get { return instance.screen; }
		}
		
		private void Init()
		{
			if (!bInitialized) {
				screen = Video.SetVideoMode(width, height, 32, false, false, true);
				bInitialized = true;
			}
		}
		
		private static ScreenManager instance = new ScreenManager();
	}
}
