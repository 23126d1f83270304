/*
 * Shows a RefreshingListBox on a real form and counts owner-draw calls per item index to check
 * which items each refresh method repaints after the items' text changes. Settle pumps the message
 * queue so pending paints have run before the counts are read.
 */
using System.Collections.Generic;
using System.Windows.Forms;

using Obvaro.Utils;
using Xunit;

namespace Tests
{
	public class RefreshingListBoxTests
	{
		/// <summary>
		/// ToString returns the mutable Text, so Rename changes what is drawn without touching the
		/// Items collection.
		/// </summary>
		private class Item
		{
			public string Text;
			public override string ToString() { return Text; }
		}

		/// <summary>
		/// Owner-drawn list on a shown form, counting the DrawItem calls of each index.
		/// </summary>
		private static RefreshingListBox ShowList(Form form, Dictionary<int, int> draws)
		{
			RefreshingListBox list = new RefreshingListBox();
			list.DrawMode = DrawMode.OwnerDrawFixed;
			// MultiExtended lets items 1 and 3 be selected together.
			list.SelectionMode = SelectionMode.MultiExtended;
			list.Height = 200;
			for (int i = 0; i < 4; i++)
				list.Items.Add(new Item { Text = "item " + i });
			list.DrawItem += delegate (object sender, DrawItemEventArgs e)
			{
				int n;
				// TryGetValue leaves n at 0 on an index's first draw, so the count starts at 1.
				draws.TryGetValue(e.Index, out n);
				draws[e.Index] = n + 1;
			};
			form.Controls.Add(list);
			form.Show();
			Settle(list);
			return list;
		}

		private static void Settle(Control control)
		{
			// Five rounds of Update and DoEvents, so paints queued by one round are drawn in the
			// next.
			for (int i = 0; i < 5; i++)
			{
				control.Update();
				Application.DoEvents();
			}
		}

		private static void Rename(RefreshingListBox list)
		{
			foreach (Item item in list.Items)
				item.Text += "*";
		}

		[Fact]
		public void EachRefreshRedrawsTheChangedItems()
		{
			Dictionary<int, int> draws = new Dictionary<int, int>();
			using (Form form = new Form())
			{
				RefreshingListBox list = ShowList(form, draws);

				draws.Clear();
				Rename(list);
				list.RefreshDisplay();
				Settle(list);
				// With nothing selected, RefreshDisplay() repaints no item.
				Assert.Empty(draws);

				list.SetSelected(1, true);
				list.SetSelected(3, true);
				Settle(list);
				draws.Clear();
				Rename(list);
				list.RefreshDisplay();
				Settle(list);
				Assert.True(draws.ContainsKey(1) && draws.ContainsKey(3), "selected items redrawn");

				draws.Clear();
				Rename(list);
				list.RefreshDisplay(2);
				Settle(list);
				Assert.True(draws.ContainsKey(2), "item 2 redrawn");

				draws.Clear();
				Rename(list);
				list.RefreshAllDisplay();
				Settle(list);
				// RefreshAllDisplay repaints all four items, selected or not.
				for (int i = 0; i < 4; i++)
					Assert.True(draws.ContainsKey(i), "item " + i + " redrawn");
			}
		}
	}
}
