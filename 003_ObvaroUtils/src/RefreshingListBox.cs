using System.Windows.Forms;

namespace Obvaro.Utils
{
	public class RefreshingListBox : ListBox
	{
		/// <summary>
		/// Set while any refresh runs, so a refresh requested meanwhile returns at once without
		/// redrawing anything.
		/// </summary>
		private bool mutex;

		public void RefreshDisplay() {
			if ( mutex == true )
			{ return; }

			mutex = true;
			// With no selection, nothing is redrawn.
			foreach ( int i in this.SelectedIndices ) {
				base.RefreshItem( i );
				Invalidate( GetItemRectangle( i ) );
			}
			mutex = false;
		}

		public void RefreshDisplay( int index ) {
			if ( mutex == true )
			{ return; }

			mutex = true;
			base.RefreshItem( index );
			// Mono's RefreshItem does not repaint the item, so its area is invalidated here.
			Invalidate( GetItemRectangle( index ) );
			mutex = false;
		}

		public void RefreshAllDisplay() {
			if ( mutex == true )
			{ return; }

			mutex = true;
			base.RefreshItems();
			mutex = false;
		}
	}
}
