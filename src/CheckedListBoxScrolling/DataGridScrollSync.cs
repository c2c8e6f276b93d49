/*
 * Keeps a separate scroll bar control, either a WinForms bar or a Guna2 bar and either horizontal
 * or vertical, in step with a DataGridView in both directions. Initialize stores the grid and the
 * bar, picks the orientation from the bar's type, finds the grid's own built-in scroll bars,
 * subscribes to events and runs a first SetupScroll. Grid events such as resize, border or
 * location changes, added or deleted rows, the mouse wheel and changes in the built-in bars'
 * visibility all lead to SetupScroll. SetupScroll places the bar over the grid's edge and copies
 * the range and position into it. The bar's Scroll event takes the other path through OnScroll,
 * which moves the grid. A shared counter makes OnScroll ignore scrolls while SetupScroll is
 * writing to the bar.
 */
using System;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using ControlResizing;
using Guna.UI2.Extensions;
using Guna.UI2.WinForms;

namespace CheckedListBoxScrolling;

/// <summary>
/// Implements IScrollBarSync for a single grid and bar pair, and Dispose detaches every handler
/// that Initialize attached.
/// </summary>
internal class DataGridScrollSync : IDisposable, IScrollBarSync
{
    /// <summary>
    /// Holds a snapshot of the bar's range and position, filled in by SetScrollInfo just before
    /// OnScroll reads it.
    /// </summary>
    private struct ScrollState
    {
        public int MaximumValue;

        public int MinimumValue;

        public int LargeChange;

        public int SmallChange;

        public int Value;
    }

    private ScrollState info;

    /// <summary>
    /// Set only while the deferred mouse-wheel resync runs, so that OnScroll skips vertical scrolls
    /// raised during that update.
    /// </summary>
    private bool isMouseWheelScroll;

    /// <summary>
    /// Nesting counter for suppressed scroll events; OnScroll acts only while it is zero or below.
    /// </summary>
    private int ignoreScrollbarChange;

    private DataGridView target;

    private Control scrollbar;

    /// <summary>
    /// When false, FixedHorizontalScrollBar and FixedVerticalScrollBar return at once, leaving the
    /// bar's size, location and visibility as they are.
    /// </summary>
    private bool fixedPosition;

    private ScrollOrientation scrollOrientation;

    /// <summary>
    /// These start as new, detached bars. GetDgvScrollBars replaces them with the grid's internal
    /// bars, and their Visible state decides whether the external bar is shown.
    /// </summary>
    private HScrollBar horizScrollBar = new HScrollBar();

    private VScrollBar vertScrollBar = new VScrollBar();

    /// <summary>
    /// Starts as true and is replaced in Initialize. While it is true, the Fixed* methods never
    /// change the bar's visibility.
    /// </summary>
    private bool designMode = true;

    /// <summary>
    /// Makes Dispose idempotent, so handlers are removed at most once.
    /// </summary>
    private bool disposed;

    /// <summary>
    /// Set only in Initialize. A Guna2VScrollBar or VScrollBar gives vertical, and any other
    /// control gives horizontal.
    /// </summary>
    public ScrollOrientation Orientation
    {
        get
        {
            return scrollOrientation;
        }
        private set
        {
            scrollOrientation = value;
        }
    }

    /// <summary>
    /// Each of the four overloads accepts one concrete bar type and passes it on to the shared
    /// Initialize.
    /// </summary>
    public DataGridScrollSync(DataGridView dataGridView, HScrollBar hScrollBar, bool fixedPosition = true)
    {
        Initialize(dataGridView, hScrollBar, fixedPosition);
    }

    public DataGridScrollSync(DataGridView dataGridView, VScrollBar vScrollBar, bool fixedPosition = true)
    {
        Initialize(dataGridView, vScrollBar, fixedPosition);
    }

    public DataGridScrollSync(DataGridView dataGridView, Guna2HScrollBar hScrollBar, bool fixedPosition = true)
    {
        Initialize(dataGridView, hScrollBar, fixedPosition);
    }

    public DataGridScrollSync(DataGridView dataGridView, Guna2VScrollBar vScrollBar, bool fixedPosition = true)
    {
        Initialize(dataGridView, vScrollBar, fixedPosition);
    }

    /// <summary>
    /// If either argument is null, it returns before storing anything. The order of the steps
    /// matters: the built-in bars must be found before SetCallBackEvents hooks their VisibleChanged
    /// events, and designMode must be set before SetupScroll reads it.
    /// </summary>
    private void Initialize(DataGridView dataGridView, Control scrollBar, bool fixedPosition = true)
    {
        if (dataGridView == null || scrollBar == null)
        {
            return;
        }
        target = dataGridView;
        scrollbar = scrollBar;
        this.fixedPosition = fixedPosition;
        Orientation = ((scrollBar is Guna2VScrollBar || scrollBar is VScrollBar) ? ScrollOrientation.VerticalScroll : ScrollOrientation.HorizontalScroll);
        GetDgvScrollBars(dataGridView);
        designMode = ControlExtensions.IsInDesignMode(target);
        SetCallBackEvents(true);
        SetupScroll();
    }

    /// <summary>
    /// Adds or removes the same set of handlers, depending on set. Only one of the four Scroll
    /// casts matches, and a bar of any other type gets no Scroll handler.
    /// </summary>
    private void SetCallBackEvents(bool set)
    {
        if (set)
        {
            target.BorderStyleChanged += OnBorderStyleChanged;
            target.Resize += OnResize;
            target.LocationChanged += OnLocationChanged;
            target.RowsAdded += OnRowsAdded;
            target.UserDeletedRow += OnUserDeletedRow;
            target.MouseWheel += OnMouseWheel;
            horizScrollBar.VisibleChanged += OnVisibleChanged;
            vertScrollBar.VisibleChanged += OnVisibleChanged;
            if (scrollbar is Guna2HScrollBar)
            {
                (scrollbar as Guna2HScrollBar).Scroll += OnScroll;
            }
            else if (scrollbar is HScrollBar)
            {
                (scrollbar as HScrollBar).Scroll += OnScroll;
            }
            else if (scrollbar is Guna2VScrollBar)
            {
                (scrollbar as Guna2VScrollBar).Scroll += OnScroll;
            }
            else if (scrollbar is VScrollBar)
            {
                (scrollbar as VScrollBar).Scroll += OnScroll;
            }
        }
        else
        {
            target.BorderStyleChanged -= OnBorderStyleChanged;
            target.Resize -= OnResize;
            target.LocationChanged -= OnLocationChanged;
            target.RowsAdded -= OnRowsAdded;
            target.UserDeletedRow -= OnUserDeletedRow;
            target.MouseWheel -= OnMouseWheel;
            horizScrollBar.VisibleChanged -= OnVisibleChanged;
            vertScrollBar.VisibleChanged -= OnVisibleChanged;
            if (scrollbar is Guna2HScrollBar)
            {
                (scrollbar as Guna2HScrollBar).Scroll -= OnScroll;
            }
            else if (scrollbar is HScrollBar)
            {
                (scrollbar as HScrollBar).Scroll -= OnScroll;
            }
            else if (scrollbar is Guna2VScrollBar)
            {
                (scrollbar as Guna2VScrollBar).Scroll -= OnScroll;
            }
            else if (scrollbar is VScrollBar)
            {
                (scrollbar as VScrollBar).Scroll -= OnScroll;
            }
        }
    }

    /// <summary>
    /// Reads the grid's internal horizontal and vertical bar fields through reflection. If the
    /// lookup throws, the exception is swallowed and the fields keep their earlier values.
    /// </summary>
    private void GetDgvScrollBars(DataGridView dataGridView)
    {
        try
        {
            horizScrollBar = (HScrollBar)GetField(dataGridView, Module.DecryptString("2F5F375F4F6125412F5C5C705441", "2E8CFBB60252D12F1BA54A0FAD5A"));
            vertScrollBar = (VScrollBar)GetField(dataGridView, Module.DecryptString("465746406450405G5G59745246", "302447321256342E592A035434"));
        }
        catch
        {
        }
        // The fallback scans the grid's child controls for a VScrollBar only, and the last one
        // found wins. The horizontal bar is left as it is.
        if (horizScrollBar == null || vertScrollBar == null)
        {
            try
            {
                foreach (Control control in dataGridView.Controls)
                {
                    if (control is VScrollBar vScrollBar)
                    {
                        vertScrollBar = vScrollBar;
                    }
                }
            }
            catch
            {
            }
        }
    }

    private void OnBorderStyleChanged(object sender, EventArgs e)
    {
        SetupScroll();
    }

    private void OnResize(object sender, EventArgs e)
    {
        SetupScroll();
    }

    private void OnLocationChanged(object sender, EventArgs e)
    {
        SetupScroll();
    }

    private void OnMouseWheel(object sender, EventArgs e)
    {
        // The grid raises MouseWheel before it scrolls, so the copy is posted to run after it.
        target.BeginInvoke(new MethodInvoker(() =>
        {
            // SetupScroll runs only for vertical sync. For a horizontal bar, the wheel only sets
            // and clears the flag.
            isMouseWheelScroll = true;
            if (Orientation == ScrollOrientation.VerticalScroll)
            {
                SetupScroll();
            }
            isMouseWheelScroll = false;
        }));
    }

    private void OnVisibleChanged(object sender, EventArgs e)
    {
        SetupScroll();
    }

    private void OnUserDeletedRow(object sender, DataGridViewRowEventArgs e)
    {
        SetupScroll();
    }

    private void OnRowsAdded(object sender, DataGridViewRowsAddedEventArgs e)
    {
        SetupScroll();
    }

    /// <summary>
    /// Moves the grid to match the bar. Every exception is swallowed, so a bad value never escapes
    /// the event.
    /// </summary>
    private void OnScroll(object sender, ScrollEventArgs e)
    {
        try
        {
            if (Orientation == ScrollOrientation.VerticalScroll)
            {
                // Skipped during the mouse-wheel resync and while SetupScroll holds the ignore
                // counter. Either way the bar is being written from the grid, and acting here
                // would push the value back again.
                if (isMouseWheelScroll)
                {
                    return;
                }
                if (ignoreScrollbarChange <= 0)
                {
                    try
                    {
                        // Refreshes info from the bar, so the value used below is its current
                        // position.
                        SetScrollInfo(scrollbar);
                        if (target.Rows.Count == 0)
                        {
                            return;
                        }
                        int index;
                        // This maps the bar value to a row index. A value outside 0..Count-1
                        // becomes value-1; an in-range value is the row itself, as the grid's
                        // first displayed row is copied back into the bar. With 10 rows, 5 maps
                        // to 5.
                        if (info.Value < 0 || info.Value >= target.Rows.Count)
                        {
                            // The worked case: with 10 rows, a value of 10 gives row 9. A negative
                            // value gives an index of -2 or less, which throws, and the catch
                            // below then resets the grid to row 0.
                            index = info.Value - 1;
                        }
                        else
                        {
                            int next = info.Value;
                            index = ((next < target.Rows.Count) ? next : (target.Rows.Count - 1));
                        }
                        // Walks back to the nearest visible row above, stopping at row 0, so the
                        // grid is never asked to show a hidden row first unless row 0 is itself
                        // hidden.
                        while (!target.Rows[index].Visible && index >= 1)
                        {
                            index--;
                        }
                        if (index <= target.Rows.Count)
                        {
                            target.FirstDisplayedScrollingRowIndex = index;
                        }
                    }
                    catch
                    {
                        // If the index could not be applied, falls back to the top of the grid,
                        // but only when there are rows to show.
                        if (target.Rows.Count != 0)
                        {
                            target.FirstDisplayedScrollingRowIndex = 0;
                        }
                    }
                }
            }
            else if (ignoreScrollbarChange <= 0)
            {
                SetScrollInfo(scrollbar);
                // The bar's value is used directly as a pixel offset. This works because
                // SetupScroll copies the horizontal range from the grid's own bar, which is in the
                // same units.
                target.HorizontalScrollingOffset = info.Value;
            }
        }
        catch
        {
        }
    }

    /// <summary>
    /// Searches public and non-public, instance and static fields. A missing name makes GetField
    /// return null, so GetValue then throws, and the caller's catch handles it.
    /// </summary>
    private object GetField(object target, string fieldName)
    {
        return target.GetType().GetField(fieldName, BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.SetField).GetValue(target);
    }

    private void BeginIgnoreScrollbarChangeEvents()
    {
        ignoreScrollbarChange++;
    }

    /// <summary>
    /// Never lets the counter drop below zero, so an extra End call does no harm.
    /// </summary>
    private void EndIgnoreScrollbarChangeEvents()
    {
        if (ignoreScrollbarChange > 0)
        {
            ignoreScrollbarChange--;
        }
    }

    /// <summary>
    /// Counts a partly shown row as well; for example, 4 full rows and half of a fifth row give 5.
    /// </summary>
    private int VisibleFlexGridRows()
    {
        return target.DisplayedRowCount(includePartialRow: true);
    }

    private int VisibleFlexGridCols()
    {
        return target.DisplayedColumnCount(includePartialColumns: true);
    }

    /// <summary>
    /// Copies the bar's Minimum, Maximum, SmallChange, LargeChange and Value into info. It tries
    /// each bar type in turn, and for any other control info keeps its old contents.
    /// </summary>
    private void SetScrollInfo(Control scrollbar)
    {
        Guna2VScrollBar guna2VScrollBar = scrollbar as Guna2VScrollBar;
        Guna2HScrollBar guna2HScrollBar = scrollbar as Guna2HScrollBar;
        HScrollBar hScrollBar = scrollbar as HScrollBar;
        if (guna2HScrollBar != null)
        {
            info.MinimumValue = guna2HScrollBar.Minimum;
            info.MaximumValue = guna2HScrollBar.Maximum;
            info.SmallChange = guna2HScrollBar.SmallChange;
            info.LargeChange = guna2HScrollBar.LargeChange;
            info.Value = guna2HScrollBar.Value;
            return;
        }
        if (hScrollBar != null)
        {
            info.MinimumValue = hScrollBar.Minimum;
            info.MaximumValue = hScrollBar.Maximum;
            info.SmallChange = hScrollBar.SmallChange;
            info.LargeChange = hScrollBar.LargeChange;
            info.Value = hScrollBar.Value;
            return;
        }
        VScrollBar vScrollBar = scrollbar as VScrollBar;
        if (vScrollBar != null)
        {
            info.MinimumValue = vScrollBar.Minimum;
            info.MaximumValue = vScrollBar.Maximum;
            info.SmallChange = vScrollBar.SmallChange;
            info.LargeChange = vScrollBar.LargeChange;
            info.Value = vScrollBar.Value;
            return;
        }
        if (guna2VScrollBar != null)
        {
            info.MaximumValue = guna2VScrollBar.Maximum;
            info.MinimumValue = guna2VScrollBar.Minimum;
            info.SmallChange = guna2VScrollBar.SmallChange;
            info.LargeChange = guna2VScrollBar.LargeChange;
            info.Value = guna2VScrollBar.Value;
        }
    }

    /// <summary>
    /// Sets each range property only when it differs from the bar's current one. The orientation
    /// argument decides which bar types are tried, so a bar that does not match the orientation is
    /// left untouched.
    /// </summary>
    private void SetScrollValues(Control scrollbar, int minimum, int maximum, int smallChange, int largeChange, int value, ScrollOrientation orientation)
    {
        Guna2VScrollBar guna2VScrollBar = scrollbar as Guna2VScrollBar;
        Guna2HScrollBar guna2HScrollBar = scrollbar as Guna2HScrollBar;
        HScrollBar hScrollBar = scrollbar as HScrollBar;
        if (orientation == ScrollOrientation.VerticalScroll)
        {
            VScrollBar vScrollBar = scrollbar as VScrollBar;
            if (vScrollBar != null)
            {
                if (vScrollBar.Minimum != minimum)
                {
                    vScrollBar.Minimum = minimum;
                }
                if (vScrollBar.Maximum != maximum)
                {
                    vScrollBar.Maximum = maximum;
                }
                if (vScrollBar.SmallChange != smallChange)
                {
                    vScrollBar.SmallChange = smallChange;
                }
                if (vScrollBar.LargeChange != largeChange)
                {
                    vScrollBar.LargeChange = largeChange;
                }
            }
            if (guna2VScrollBar != null)
            {
                if (guna2VScrollBar.Minimum != minimum)
                {
                    guna2VScrollBar.Minimum = minimum;
                }
                if (guna2VScrollBar.Maximum != maximum)
                {
                    guna2VScrollBar.Maximum = maximum;
                }
                if (guna2VScrollBar.SmallChange != smallChange)
                {
                    guna2VScrollBar.SmallChange = smallChange;
                }
                if (guna2VScrollBar.LargeChange != largeChange)
                {
                    guna2VScrollBar.LargeChange = largeChange;
                }
            }
            // The value is written only if it lies within minimum to maximum. For example, with a
            // range of 0 to 10, a value of 12 or of -1 is skipped and the bar keeps its old
            // position.
            if (value >= minimum && value <= maximum)
            {
                if (vScrollBar != null)
                {
                    vScrollBar.Value = value;
                }
                if (guna2VScrollBar != null)
                {
                    guna2VScrollBar.Value = value;
                }
            }
            return;
        }
        if (guna2HScrollBar != null)
        {
            if (guna2HScrollBar.Minimum != minimum)
            {
                guna2HScrollBar.Minimum = minimum;
            }
            if (guna2HScrollBar.Maximum != maximum)
            {
                guna2HScrollBar.Maximum = maximum;
            }
            if (guna2HScrollBar.SmallChange != smallChange)
            {
                guna2HScrollBar.SmallChange = smallChange;
            }
            if (guna2HScrollBar.LargeChange != largeChange)
            {
                guna2HScrollBar.LargeChange = largeChange;
            }
        }
        if (hScrollBar != null)
        {
            if (hScrollBar.Minimum != minimum)
            {
                hScrollBar.Minimum = minimum;
            }
            if (hScrollBar.Maximum != maximum)
            {
                hScrollBar.Maximum = maximum;
            }
            if (hScrollBar.SmallChange != smallChange)
            {
                hScrollBar.SmallChange = smallChange;
            }
            if (hScrollBar.LargeChange != largeChange)
            {
                hScrollBar.LargeChange = largeChange;
            }
        }
        if (value >= minimum && value <= maximum)
        {
            if (guna2HScrollBar != null)
            {
                guna2HScrollBar.Value = value;
            }
            if (hScrollBar != null)
            {
                hScrollBar.Value = value;
            }
        }
    }

    /// <summary>
    /// Docks the bar along the grid's bottom edge, but only when the bar is a sibling or a child of
    /// the grid.
    /// </summary>
    private void FixedHorizontalScrollBar()
    {
        int sizeOffset = 0;
        int borderOffset = 0;
        if (!fixedPosition)
        {
            return;
        }
        if (target.Parent != scrollbar.Parent && target != scrollbar.Parent)
        {
            return;
        }
        if (target.BorderStyle != BorderStyle.None)
        {
            sizeOffset = 2;
            borderOffset = 1;
        }
        if (vertScrollBar.Enabled)
        {
            // Leaves room for the grid's vertical bar when it is enabled. For example, a bordered
            // grid 300 wide with a scroll bar width of 17 gives 300 - 18 - 2 = 280.
            scrollbar.Width = target.Width - Math.Max(18, SystemInformation.VerticalScrollBarWidth) - sizeOffset;
        }
        else
        {
            scrollbar.Width = target.Width - sizeOffset;
        }
        scrollbar.Height = Math.Max(18, SystemInformation.HorizontalScrollBarHeight);
        // A sibling is placed in the parent's coordinates, offset by the grid's location. A child
        // is placed relative to the grid's own client origin, and in both cases it is inset by one
        // pixel when there is a border.
        scrollbar.Location = ((target != scrollbar.Parent) ? new Point(target.Location.X + borderOffset, target.Location.Y + target.Height - scrollbar.Height - borderOffset) : new Point(borderOffset, target.Height - scrollbar.Height - borderOffset));
        scrollbar.BringToFront();
        if (designMode)
        {
            return;
        }
        // At run time the external bar is shown exactly when the grid's built-in horizontal bar is
        // visible, and it hides with it.
        scrollbar.Visible = horizScrollBar.Visible;
    }

    /// <summary>
    /// Docks the bar along the grid's right edge, at full height less the border, and shows it only
    /// while the grid's built-in vertical bar is visible.
    /// </summary>
    private void FixedVerticalScrollBar()
    {
        int sizeOffset = 0;
        int borderOffset = 0;
        if (!fixedPosition)
        {
            return;
        }
        if (target.Parent != scrollbar.Parent && target != scrollbar.Parent)
        {
            return;
        }
        if (target.BorderStyle != BorderStyle.None)
        {
            sizeOffset = 2;
            borderOffset = 1;
        }
        scrollbar.Height = target.Height - sizeOffset;
        scrollbar.Width = Math.Max(18, SystemInformation.VerticalScrollBarWidth);
        // For example, a bordered grid at (10, 20) that is 300 wide, with an 18-pixel bar, puts a
        // sibling bar at (291, 21). The checked block throws if the X sum overflows.
        scrollbar.Location = ((target != scrollbar.Parent) ? new Point(checked(target.Location.X + (target.Width - scrollbar.Width)) - borderOffset, target.Location.Y + borderOffset) : new Point(target.Width - scrollbar.Width - borderOffset, borderOffset));
        scrollbar.BringToFront();
        if (designMode)
        {
            return;
        }
        scrollbar.Visible = vertScrollBar.Visible;
    }

    /// <summary>
    /// Moves the bar into the grid's parent when it is neither a child nor a sibling of the grid.
    /// This makes the parent checks in the Fixed* methods pass afterwards. Any exception, such as
    /// one caused by a missing parent, is swallowed.
    /// </summary>
    private void ExchangeParent()
    {
        try
        {
            if (scrollbar.Parent != target && scrollbar.Parent != target.Parent)
            {
                scrollbar.Parent.Controls.Remove(scrollbar);
                target.Parent.Controls.Add(scrollbar);
            }
        }
        catch
        {
        }
    }

    /// <summary>
    /// Pushes the grid's current state into the bar. The ignore counter is held for the whole write
    /// and is released in finally even if something throws, so OnScroll cannot stay blocked.
    /// </summary>
    private void SetupScroll()
    {
        ExchangeParent();
        try
        {
            BeginIgnoreScrollbarChangeEvents();
            if (Orientation != ScrollOrientation.VerticalScroll)
            {
                FixedHorizontalScrollBar();
                VisibleFlexGridCols();
                // For horizontal sync, the range, step sizes and value are copied unchanged from
                // the grid's built-in horizontal bar.
                SetScrollValues(scrollbar, horizScrollBar.Minimum, horizScrollBar.Maximum, horizScrollBar.SmallChange, horizScrollBar.LargeChange, horizScrollBar.Value, ScrollOrientation.HorizontalScroll);
            }
            else
            {
                FixedVerticalScrollBar();
                // LargeChange is the number of rows on screen, including a partial one, and is at
                // least 1. The range runs from the native minimum up to RowCount, and the value is
                // the first displayed row.
                int value = Math.Max(1, VisibleFlexGridRows());
                // The first displayed row becomes the value. When the grid reports an index
                // outside the bar's range, SetScrollValues does not write it and the bar keeps its
                // last position.
                SetScrollValues(scrollbar, vertScrollBar.Minimum, target.RowCount, vertScrollBar.SmallChange, value, target.FirstDisplayedScrollingRowIndex, ScrollOrientation.VerticalScroll);
            }
        }
        finally
        {
            EndIgnoreScrollbarChangeEvents();
        }
    }

    /// <summary>
    /// Public way to resync by hand, for grid changes that none of the subscribed events report.
    /// </summary>
    public void UpdateScrollBar()
    {
        SetupScroll();
    }

    /// <summary>
    /// The finalizer only marks the object as disposed. Handlers are removed only through an
    /// explicit Dispose.
    /// </summary>
    ~DataGridScrollSync()
    {
        Dispose(disposing: false);
    }

    public void Dispose()
    {
        Dispose(disposing: true);
        GC.SuppressFinalize(this);
    }

    /// <summary>
    /// With disposing true, it detaches all handlers; any later call does nothing because disposed
    /// is already set.
    /// </summary>
    protected virtual void Dispose(bool disposing)
    {
        if (!disposed)
        {
            if (disposing)
            {
                SetCallBackEvents(set: false);
            }
            disposed = true;
        }
    }
}
