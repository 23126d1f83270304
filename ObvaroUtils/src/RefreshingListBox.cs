/*
 * A ListBox that re-reads and repaints items on demand (the selected ones, one index, or all),
 * with a flag that turns overlapping refresh calls into no-ops.
 */
using System.Windows.Forms;

namespace Obvaro.Utils
{
	public class RefreshingListBox : ListBox
	{
		/// <summary>
		/// True only while a refresh runs, so any refresh call arriving meanwhile returns at once.
		/// </summary>
		private bool refreshing;

		public void RefreshDisplay() {
			if ( refreshing )
			{ return; }

			refreshing = true;
			foreach ( int i in this.SelectedIndices ) {
				base.RefreshItem( i );
				Invalidate( GetItemRectangle( i ) );
			}
			refreshing = false;
		}

		public void RefreshDisplay( int index ) {
			if ( refreshing )
			{ return; }

			refreshing = true;
			base.RefreshItem( index );
			// Mono's RefreshItem does not repaint the item, so its area is invalidated here.
			Invalidate( GetItemRectangle( index ) );
			refreshing = false;
		}

		public void RefreshAllDisplay() {
			if ( refreshing )
			{ return; }

			refreshing = true;
			base.RefreshItems();
			refreshing = false;
		}
	}
}
