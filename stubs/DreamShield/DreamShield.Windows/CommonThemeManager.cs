// Stand-in for the DreamShield installer framework (stubs/DreamShield): written from its callers.
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace DreamShield.Windows.Themes
{
	public static class CommonThemeManager
	{
		/// <summary>
		/// Paints the sender's whole background with the theme's tool bar gradient.
		/// </summary>
		public static void DrawCompleteToolBar(object sender, PaintEventArgs e)
		{
			Control control = (Control)sender;
			Rectangle area = control.ClientRectangle;
			if (area.Width == 0 || area.Height == 0)
				return;
			using (LinearGradientBrush brush = new LinearGradientBrush(area, Color.SteelBlue, Color.MidnightBlue, LinearGradientMode.Vertical))
			{
				e.Graphics.FillRectangle(brush, area);
			}
		}
	}
}
