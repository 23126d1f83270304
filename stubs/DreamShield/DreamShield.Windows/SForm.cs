// Stand-in for the DreamShield installer framework (stubs/DreamShield): written from its callers.
using System;
using System.Drawing;
using System.Windows.Forms;

namespace DreamShield.Windows.Themes.Forms
{
	/// <summary>
	/// A borderless form drawing its own title bar (icon, caption, control box) above the client
	/// panel, which holds the derived form's controls.
	/// </summary>
	public class SForm : Form
	{
		protected Panel LayoutMainPanel = new Panel();
		protected Panel TitleBar = new Panel();
		protected PictureBox FormIconBox = new PictureBox();
		protected Label CaptionLabel = new Label();
		protected Panel ControlBoxPanel = new Panel();
		protected Panel ControlBoxDelimiter = new Panel();
		protected Button MinimizeBtn = new Button();
		protected Button MaximizeBtn = new Button();
		protected Button CloseBtn = new Button();
		protected Panel ClientPanel = new Panel();

		private bool canResize = true;

		public SForm()
		{
			FormBorderStyle = FormBorderStyle.None;

			LayoutMainPanel.Dock = DockStyle.Fill;
			TitleBar.Dock = DockStyle.Top;
			TitleBar.Height = 20;
			TitleBar.BackColor = Color.SteelBlue;
			FormIconBox.Dock = DockStyle.Left;
			FormIconBox.Width = 20;
			FormIconBox.SizeMode = PictureBoxSizeMode.Zoom;
			CaptionLabel.Dock = DockStyle.Fill;
			CaptionLabel.ForeColor = Color.White;
			CaptionLabel.TextAlign = ContentAlignment.MiddleLeft;
			ControlBoxPanel.Dock = DockStyle.Right;
			ControlBoxPanel.Width = 66;
			ControlBoxDelimiter.Dock = DockStyle.Fill;
			ClientPanel.Dock = DockStyle.Fill;

			Button[] buttons = { CloseBtn, MaximizeBtn, MinimizeBtn };
			string[] texts = { "x", "□", "_" };
			for (int i = 0; i < buttons.Length; i++)
			{
				buttons[i].FlatStyle = FlatStyle.Flat;
				buttons[i].Text = texts[i];
				buttons[i].Dock = DockStyle.Right;
				buttons[i].Width = 22;
				ControlBoxDelimiter.Controls.Add(buttons[i]);
			}
			CloseBtn.Click += delegate { Close(); };
			MinimizeBtn.Click += delegate { WindowState = FormWindowState.Minimized; };
			MaximizeBtn.Click += delegate
			{
				WindowState = WindowState == FormWindowState.Maximized ? FormWindowState.Normal : FormWindowState.Maximized;
			};

			ControlBoxPanel.Controls.Add(ControlBoxDelimiter);
			TitleBar.Controls.Add(CaptionLabel);
			TitleBar.Controls.Add(FormIconBox);
			TitleBar.Controls.Add(ControlBoxPanel);
			LayoutMainPanel.Controls.Add(ClientPanel);
			LayoutMainPanel.Controls.Add(TitleBar);
			Controls.Add(LayoutMainPanel);
		}

		/// <summary>
		/// Whether the form may be maximized from its title bar.
		/// </summary>
		public bool CanResize
		{
			get { return canResize; }
			set { canResize = value; MaximizeBtn.Enabled = value; }
		}

		protected override void OnTextChanged(EventArgs e)
		{
			CaptionLabel.Text = Text;
			base.OnTextChanged(e);
		}
	}
}
