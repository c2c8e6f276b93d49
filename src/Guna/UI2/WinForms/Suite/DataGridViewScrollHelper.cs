/*
 * Drives a separate scroll bar control for a DataGridView in place of the grid's own scroll bars.
 * AssignHandle hides the grid's bars, stores the grid and the bar, and subscribes to row events
 * for vertical scrolling or to column events for horizontal scrolling; Dispose removes the same
 * set. UpdateScrollBar copies the range computed by GetScrollInfo onto the bar. When the bar's
 * Value changes, OnScrollingControlValueChanged moves the grid to match. Vertical values count
 * rows and horizontal values count pixels.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Guna.UI2.WinForms.Suite
{
   internal class DataGridViewScrollHelper : Guna.UI2.Native.WinApi.Win32_NativeWindowExtensions, System.IDisposable
   {
      /// <summary>
      /// Both fields are set only in AssignHandle, so every other member expects AssignHandle to
      /// have run first.
      /// </summary>
      private System.Windows.Forms.DataGridView dataGridView;
      private System.Windows.Forms.Control scrollBarControl;

      public override void AssignHandle(System.Windows.Forms.Control scrollBar, System.Windows.Forms.Control target, System.Windows.Forms.ScrollOrientation orientation)
      {
         dataGridView = (System.Windows.Forms.DataGridView)target;
         scrollBarControl = scrollBar;
         // Turns off the grid's built-in bars so only the external bar scrolls the grid.
         dataGridView.ScrollBars = System.Windows.Forms.ScrollBars.None;
         base.AssignHandle(scrollBar, target, orientation);
         // Each orientation watches only the changes that alter its own range: column sizes and
         // counts for horizontal, row heights and counts for vertical. All of them go to the same
         // handler.
         if (orientation == System.Windows.Forms.ScrollOrientation.HorizontalScroll)
         {
            dataGridView.ColumnWidthChanged += new System.Windows.Forms.DataGridViewColumnEventHandler(AssociatedControl_SizeChanged);
            dataGridView.ColumnDividerWidthChanged += new System.Windows.Forms.DataGridViewColumnEventHandler(AssociatedControl_SizeChanged);
            dataGridView.ColumnAdded += new System.Windows.Forms.DataGridViewColumnEventHandler(AssociatedControl_SizeChanged);
            dataGridView.ColumnRemoved += new System.Windows.Forms.DataGridViewColumnEventHandler(AssociatedControl_SizeChanged);
         }
         else
         {
            dataGridView.RowHeightChanged += new System.Windows.Forms.DataGridViewRowEventHandler(AssociatedControl_SizeChanged);
            dataGridView.RowsAdded += new System.Windows.Forms.DataGridViewRowsAddedEventHandler(AssociatedControl_SizeChanged);
            dataGridView.RowsRemoved += new System.Windows.Forms.DataGridViewRowsRemovedEventHandler(AssociatedControl_SizeChanged);
            dataGridView.UserAddedRow += new System.Windows.Forms.DataGridViewRowEventHandler(AssociatedControl_SizeChanged);
            dataGridView.UserDeletedRow += new System.Windows.Forms.DataGridViewRowEventHandler(AssociatedControl_SizeChanged);
         }
      }

      public override void Dispose()
      {
         // The removals mirror the subscriptions in AssignHandle and choose the set by the same
         // Orientation check.
         base.Dispose();
         if (Orientation == System.Windows.Forms.ScrollOrientation.HorizontalScroll)
         {
            dataGridView.ColumnWidthChanged -= new System.Windows.Forms.DataGridViewColumnEventHandler(AssociatedControl_SizeChanged);
            dataGridView.ColumnDividerWidthChanged -= new System.Windows.Forms.DataGridViewColumnEventHandler(AssociatedControl_SizeChanged);
            dataGridView.ColumnAdded -= new System.Windows.Forms.DataGridViewColumnEventHandler(AssociatedControl_SizeChanged);
            dataGridView.ColumnRemoved -= new System.Windows.Forms.DataGridViewColumnEventHandler(AssociatedControl_SizeChanged);
         }
         else
         {
            dataGridView.RowHeightChanged -= new System.Windows.Forms.DataGridViewRowEventHandler(AssociatedControl_SizeChanged);
            dataGridView.RowsAdded -= new System.Windows.Forms.DataGridViewRowsAddedEventHandler(AssociatedControl_SizeChanged);
            dataGridView.RowsRemoved -= new System.Windows.Forms.DataGridViewRowsRemovedEventHandler(AssociatedControl_SizeChanged);
            dataGridView.UserAddedRow -= new System.Windows.Forms.DataGridViewRowEventHandler(AssociatedControl_SizeChanged);
            dataGridView.UserDeletedRow -= new System.Windows.Forms.DataGridViewRowEventHandler(AssociatedControl_SizeChanged);
         }
      }

      /// <summary>
      /// Starts from fixed defaults and then overrides them per orientation. Vertical example: 50
      /// rows with 10 fully displayed gives LargeChange 10 and Maximum 50. If all 50 rows fit,
      /// LargeChange equals Maximum and the bar is disabled.
      /// </summary>
      private NativeScrolling.NativeScrollApi.ScrollBarState GetScrollInfo()
      {
         NativeScrolling.NativeScrollApi.ScrollBarState info = default;
         NativeScrolling.NativeScrollApi.ScrollBarState defaults = default(NativeScrolling.NativeScrollApi.ScrollBarState);
         defaults.Maximum = 100;
         defaults.Minimum = 0;
         defaults.LargeChange = 0;
         defaults.SmallChange = 1;
         defaults.Enabled = true;
         defaults.Visible = true;
         info = defaults;
         if (Orientation == System.Windows.Forms.ScrollOrientation.VerticalScroll)
         {
            info.SmallChange = 1;
            info.Minimum = 0;
            info.LargeChange = dataGridView.DisplayedRowCount(false);
            info.Maximum = dataGridView.RowCount;
            if (info.LargeChange == info.Maximum)
            {
               info.Enabled = false;
            }
         }
         else
         {
            // Horizontal example: row headers 40 wide give a starting Maximum of 41. Columns of
            // 100 and 150 raise it to 291. A grid 300 wide then disables the bar because 291 <
            // 300.
            info.LargeChange = dataGridView.Width;
            info.SmallChange = dataGridView.Font.Height;
            info.Minimum = 0;
            info.Maximum = dataGridView.RowHeadersVisible ? dataGridView.RowHeadersWidth + 1 : 1;
            foreach (System.Windows.Forms.DataGridViewColumn column in dataGridView.Columns)
            {
               info.Maximum += column.Width;
            }
            if (info.Maximum < dataGridView.Width)
            {
               info.Enabled = false;
            }
         }
         // Covers both orientations. For example, when no row is fully displayed,
         // DisplayedRowCount(false) returns 0 and the bar is disabled.
         if (info.LargeChange == 0)
         {
            info.Enabled = false;
         }
         return info;
      }

      protected override void OnScrollingControlValueChanged(System.EventArgs e)
      {
         base.OnScrollingControlValueChanged(e);
         // Any exception raised while applying the value to the grid is swallowed here. Setting a
         // row index the grid can't show is one example.
         try
         {
            // The bar's Value is read by property name. It becomes a pixel offset for horizontal
            // scrolling and a first-row index for vertical scrolling.
            var value = GetPropertyValue(scrollBarControl, "Value");
            if (Orientation == System.Windows.Forms.ScrollOrientation.HorizontalScroll)
            {
               dataGridView.HorizontalScrollingOffset = value;
            }
            else
            {
               dataGridView.FirstDisplayedScrollingRowIndex = value;
            }
            global::DataGridViewScrollHelper.ShowGridPosition(dataGridView, Orientation);
         }
         catch
         {

         }
      }

      public override void UpdateScrollBar()
      {
         base.UpdateScrollBar();

         // The range is recomputed from the grid's current rows, columns and size every time the
         // bar is refreshed.
         NativeScrolling.NativeScrollApi.ScrollBarState info = GetScrollInfo();

         SetScrollMaximum(info.Maximum);

         SetScrollMinimum(info.Minimum);

         SetScrollSmallChange(info.SmallChange);

         SetScrollLargeChange(info.LargeChange);

         // The bar is disabled when GetScrollInfo finds nothing to scroll.
         scrollBarControl.Enabled = info.Enabled;
      }

   }
}
