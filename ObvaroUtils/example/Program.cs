using System;
using System.Drawing;
using System.Windows.Forms;

using Obvaro.Utils;

namespace Obvaro.Utils.Example
{
	/// <summary>
	/// Shows a RefreshingListBox whose items change their text, redrawn by the three refresh calls.
	/// </summary>
	public class Program
	{
		/// <summary>
		/// An item whose text changes after it was added to the list.
		/// </summary>
		private class Item
		{
			public string Name;
			public int Count;

			public override string ToString() { return Name + " (" + Count + ")"; }
		}

		[STAThread]
		private static void Main()
		{
			Application.EnableVisualStyles();

			Form form = new Form();
			form.Text = "RefreshingListBox example";
			form.ClientSize = new Size(380, 220);

			RefreshingListBox list = new RefreshingListBox();
			list.Bounds = new Rectangle(10, 10, 200, 200);
			list.SelectionMode = SelectionMode.MultiExtended;
			foreach (string name in new string[] { "first", "second", "third", "fourth" })
				list.Items.Add(new Item { Name = name });
			form.Controls.Add(list);

			// Each button counts up every item, then redraws some of them with one refresh call.
			AddButton(form, list, "RefreshDisplay()", 10, delegate { list.RefreshDisplay(); });
			AddButton(form, list, "RefreshDisplay(0)", 50, delegate { list.RefreshDisplay(0); });
			AddButton(form, list, "RefreshAllDisplay()", 90, delegate { list.RefreshAllDisplay(); });

			Application.Run(form);
		}

		private static void AddButton(Form form, RefreshingListBox list, string text, int y, MethodInvoker refresh)
		{
			Button button = new Button();
			button.Text = text;
			button.Bounds = new Rectangle(220, y, 150, 30);
			button.Click += delegate
			{
				foreach (Item item in list.Items)
					item.Count++;
				refresh();
			};
			form.Controls.Add(button);
		}
	}
}
