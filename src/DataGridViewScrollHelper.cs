/*
 * Keeps a separate scroll bar control, either a WinForms HScrollBar or VScrollBar or a Guna2 bar,
 * in step with a DataGridView in both directions. Most grid events, such as resize, border,
 * location, wheel and row changes, lead into UpdateScrollBar. UpdateScrollBar places the bar over
 * the grid's edge and copies a range and position into it. The bar's Scroll event flows the other
 * way through ScrollBar_Scroll into the grid's first displayed row or horizontal offset. The
 * grid's own scroll bars, found through reflection or among its child controls, supply the range,
 * visibility and enabled state, and an update counter shared by both paths stops bar moves made
 * during an update from reaching the grid.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Drawing;
using Guna.UI2.WinForms;
using Guna.UI2.WinForms.Enums;
using System.ComponentModel;
using System.Drawing.Drawing2D;
using System.Drawing.Design;
using System.Windows.Forms.Design;
using System.Reflection;

internal class DataGridViewScrollHelper : IDisposable, IScrollHelper
{
    /// <summary>
    /// Snapshot of the bar's settings, refilled by ReadScrollBarValues at the start of each handled
    /// Scroll event; the handler acts on its Value.
    /// </summary>
    private ScrollValues _values;
    /// <summary>
    /// True only while a posted mouse wheel update runs, so a Scroll event raised by the bar during
    /// that update does not push a row back into the grid.
    /// </summary>
    private bool _isMouseWheelScrolling;
    /// <summary>
    /// Nesting depth of BeginUpdate and EndUpdate; while it is above zero, ScrollBar_Scroll ignores
    /// the bar, so values written by UpdateScrollBar cannot loop back into the grid.
    /// </summary>
    private int _updateCount;
    private DataGridView _dataGridView;
    /// <summary>
    /// Held as Control so one field serves all four bar types; each use casts it to the concrete
    /// type it needs.
    /// </summary>
    private Control _scrollBar;
    /// <summary>
    /// When false, both layout methods return at once and the bar keeps the size and place the
    /// caller gave it.
    /// </summary>
    private bool _autoLayout;
    private bool _disposed;

    /// <summary>
    /// Set once in Initialize from the bar's type, and it selects the path every handler takes.
    /// </summary>
    public ScrollOrientation Orientation { get; private set; }

    /// <summary>
    /// Placeholders that FindNativeScrollBars replaces with the grid's own bars, which then supply
    /// ranges and visibility.
    /// </summary>
    private HScrollBar _nativeHScrollBar = new HScrollBar();
    private VScrollBar _nativeVScrollBar = new VScrollBar();
    /// <summary>
    /// Starts true and is replaced in Initialize; while it is true, the layout methods leave the
    /// bar's Visible flag alone.
    /// </summary>
    private bool _isDesignMode = true;

    /// <summary>
    /// Each constructor accepts one concrete bar type and hands it to Initialize, so the bar's type
    /// alone decides the orientation.
    /// </summary>
    public DataGridViewScrollHelper(DataGridView dataGridView, HScrollBar scrollBar, bool autoLayout = true) =>
        Initialize(dataGridView, scrollBar, autoLayout);

    public DataGridViewScrollHelper(DataGridView dataGridView, VScrollBar scrollBar, bool autoLayout = true) =>
        Initialize(dataGridView, scrollBar, autoLayout);

    public DataGridViewScrollHelper(DataGridView dataGridView, Guna2HScrollBar scrollBar, bool autoLayout = true) =>
        Initialize(dataGridView, scrollBar, autoLayout);

    public DataGridViewScrollHelper(DataGridView dataGridView, Guna2VScrollBar scrollBar, bool autoLayout = true) =>
        Initialize(dataGridView, scrollBar, autoLayout);

    /// <summary>
    /// The finalizer calls Dispose(false), which marks the helper disposed without touching event
    /// subscriptions.
    /// </summary>
    ~DataGridViewScrollHelper()
    {
        Dispose(false);
    }

    private void Initialize(DataGridView dataGridView, Control scrollBar, bool autoLayout = true)
    {
        // With a missing grid or bar, nothing is stored or subscribed, and the helper stays
        // unconfigured.
        if (dataGridView is null | scrollBar is null)
            return;

        // Scroll Orientation  --- (default) VerticalScroll
        Orientation = scrollBar is HScrollBar || scrollBar is Guna2HScrollBar ? ScrollOrientation.HorizontalScroll : ScrollOrientation.VerticalScroll;

        _autoLayout = autoLayout;
        _dataGridView = dataGridView; // datagrid
        _scrollBar = scrollBar; // hori/vert scroll panel
        _isDesignMode = Guna.UI2.Licensing.DesignModeExtensions.IsInDesignMode(_dataGridView);
        // The native bars must be found before AttachEvents, which subscribes to their
        // VisibleChanged, and before UpdateScrollBar, which reads their range and visibility.
        FindNativeScrollBars(dataGridView);

        // Scrollbar Look and properties
        AttachEvents(true);
        // An initial update sizes, places and fills the bar without waiting for a grid event.
        UpdateScrollBar();
    }

    /// <summary>
    /// True subscribes and false unsubscribes the same handlers. A bar's Scroll is hooked through
    /// each cast that matches its type, and both native bars' VisibleChanged are hooked whatever
    /// the orientation.
    /// </summary>
    private void AttachEvents(bool attach)
    {
        if (attach)
        {
            _dataGridView.BorderStyleChanged += DataGridView_BorderStyleChanged;
            _dataGridView.Resize += DataGridView_Resize;
            _dataGridView.LocationChanged += DataGridView_LocationChanged;
            _dataGridView.MouseWheel += DataGridView_MouseWheel;
            _dataGridView.UserDeletedRow += DataGridView_UserDeletedRow;
            _dataGridView.RowsAdded += DataGridView_RowsAdded;

            var guna2VScrollBar = _scrollBar as Guna2VScrollBar;
            if (guna2VScrollBar != null)
                guna2VScrollBar.Scroll += ScrollBar_Scroll;
            var vScrollBar = _scrollBar as VScrollBar;
            if (vScrollBar != null)
                vScrollBar.Scroll += ScrollBar_Scroll;
            _nativeVScrollBar.VisibleChanged += NativeScrollBar_VisibleChanged;

            var guna2HScrollBar = _scrollBar as Guna2HScrollBar;
            if (guna2HScrollBar != null)
                guna2HScrollBar.Scroll += ScrollBar_Scroll;
            var hScrollBar = _scrollBar as HScrollBar;
            if (hScrollBar != null)
                hScrollBar.Scroll += ScrollBar_Scroll;
            _nativeHScrollBar.VisibleChanged += NativeScrollBar_VisibleChanged;
        }
        else
        {
            _dataGridView.BorderStyleChanged -= DataGridView_BorderStyleChanged;
            _dataGridView.Resize -= DataGridView_Resize;
            _dataGridView.LocationChanged -= DataGridView_LocationChanged;
            _dataGridView.MouseWheel -= DataGridView_MouseWheel;
            _dataGridView.RowsAdded -= DataGridView_RowsAdded;
            _dataGridView.UserDeletedRow -= DataGridView_UserDeletedRow;

            var guna2HScrollBar = _scrollBar as Guna2HScrollBar;
            if (guna2HScrollBar != null)
                guna2HScrollBar.Scroll -= ScrollBar_Scroll;
            var hScrollBar = _scrollBar as HScrollBar;
            if (hScrollBar != null)
                hScrollBar.Scroll -= ScrollBar_Scroll;
            _nativeHScrollBar.VisibleChanged -= NativeScrollBar_VisibleChanged;

            var guna2VScrollBar = _scrollBar as Guna2VScrollBar;
            if (guna2VScrollBar != null)
                guna2VScrollBar.Scroll -= ScrollBar_Scroll;
            var vScrollBar = _scrollBar as VScrollBar;
            if (vScrollBar != null)
                vScrollBar.Scroll -= ScrollBar_Scroll;
            _nativeVScrollBar.VisibleChanged -= NativeScrollBar_VisibleChanged;
        }
    }

    /// <summary>
    /// Tries the grid's non-public fields first. Any failure there, such as a missing field making
    /// GetFieldValue throw or a failed cast, clears both bars so the fallback runs.
    /// </summary>
    private void FindNativeScrollBars(DataGridView dataGridView)
    {
        try
        {
            _nativeHScrollBar = (HScrollBar)GetFieldValue(dataGridView, "horizScrollBar");
            _nativeVScrollBar = (VScrollBar)GetFieldValue(dataGridView, "vertScrollBar");
        }
        catch
        {
            _nativeHScrollBar = null;
            _nativeVScrollBar = null;
        }

        // The fallback scans the grid's child controls and keeps the last bar of each kind it finds.
        if (_nativeHScrollBar is null | _nativeVScrollBar is null)
        {
            try
            {
                // The enumerator is walked by hand and disposed in the finally when it implements
                // IDisposable; an exception while scanning is swallowed and keeps whatever was
                // found so far.
                IEnumerator enumerator = dataGridView.Controls.GetEnumerator();
                try
                {
                    while (enumerator.MoveNext())
                    {
                        object control = enumerator.Current;
                        var vScrollBar = control as VScrollBar;
                        if (vScrollBar != null)
                        {
                            _nativeVScrollBar = vScrollBar;
                        }

                        var hScrollBar = control as HScrollBar;
                        if (hScrollBar != null)
                            _nativeHScrollBar = hScrollBar;
                    }
                }
                finally
                {
                    var disposable = enumerator as IDisposable;
                    if (disposable != null)
                        disposable.Dispose();
                }
            }
            catch
            {
            }
        }
    }

    // Adjusting DataGridView Dynamically while resizing y watching Watch
    private void DataGridView_BorderStyleChanged(object sender, EventArgs e) => UpdateScrollBar();
    private void DataGridView_Resize(object sender, EventArgs e) => UpdateScrollBar();
    private void DataGridView_LocationChanged(object sender, EventArgs e) => UpdateScrollBar();
    private void DataSource_ListChanged(object sender, ListChangedEventArgs e) => UpdateScrollBar();

    // Allowing Mouse Scroll
    private void DataGridView_MouseWheel(object sender, EventArgs e)
    {
        // The grid raises MouseWheel before it scrolls, so the update is posted to run after it.
        _dataGridView.BeginInvoke(new MethodInvoker(() =>
        {
            // The flag is raised only for the length of this update.
            _isMouseWheelScrolling = true;
            if (Orientation == ScrollOrientation.VerticalScroll) // this will always only run for vertclScroll bar mouse wheel
                UpdateScrollBar();
            _isMouseWheelScrolling = false;
        }));
    }
    /// <summary>
    /// A native bar showing or hiding re-runs the layout, so the external bar's Visible follows it.
    /// </summary>
    private void NativeScrollBar_VisibleChanged(object sender, EventArgs e) => UpdateScrollBar();
    /// <summary>
    /// Deleted and added rows change RowCount, which is the vertical bar's maximum.
    /// </summary>
    private void DataGridView_UserDeletedRow(object sender, DataGridViewRowEventArgs e) => UpdateScrollBar();
    private void DataGridView_RowsAdded(object sender, DataGridViewRowsAddedEventArgs e) => UpdateScrollBar();

    // when scrolling Dynamically in Real Time, then setting Values to Scroll bars (Horizontal or vertical scroll) 
    private void ScrollBar_Scroll(object sender, ScrollEventArgs e)
    {
        // Target row, which is later walked back over hidden rows.
        int rowIndex;
        try
        {
            if (Orientation == ScrollOrientation.VerticalScroll)
            {
                // Will be blocked if routine is already going
                if (_isMouseWheelScrolling)
                    return;

                // While UpdateScrollBar is writing to the bar, the bar's own value changes are not
                // fed back into the grid.
                if (_updateCount <= 0)
                {
                    try
                    {
                        ReadScrollBarValues(_scrollBar);
                        // With no rows there is nothing to scroll to; returning here also skips
                        // ShowGridPosition.
                        if (_dataGridView.Rows.Count == 0)
                            return;

                        if (_values.Value >= 0 && _values.Value < _dataGridView.Rows.Count)
                        {
                            // The bar value is the target row, as the grid's first displayed row
                            // is copied back into it. With 10 rows, a value of 5 targets row 5.
                            int nextIndex = _values.Value;
                            rowIndex = nextIndex < _dataGridView.Rows.Count ? nextIndex : _dataGridView.Rows.Count - 1;
                        }
                        else
                        {
                            // A value outside the row range lands here. Maximum is RowCount, so
                            // with 10 rows a value of 10 becomes row 9; a negative value gives a
                            // negative index, which throws and is handled by the catch below.
                            rowIndex = _values.Value - 1;
                        }

                        // A hidden row cannot be the first displayed row, so the index steps back
                        // to the nearest visible one. With rows 4 and 5 hidden, a value of 5
                        // checks 5, then 4, and settles on 3. If the walk reaches row 0 and it is
                        // hidden too, the method returns without scrolling.
                        while (!_dataGridView.Rows[rowIndex].Visible)
                        {
                            if (rowIndex < 1)
                                return;

                            rowIndex -= 1;
                        }

                        if (rowIndex <= _dataGridView.Rows.Count)
                            _dataGridView.FirstDisplayedScrollingRowIndex = rowIndex;
                    }
                    // now if there are no rows exception then catch
                    // this prevents the error of setting up scrollbar Index value to "-1" which is invalid and thus throws another error
                    catch
                    {
                        if (_dataGridView.Rows.Count != 0)
                            _dataGridView.FirstDisplayedScrollingRowIndex = 0;
                    }

                    // Runs after both the normal path and the catch fallback, so the grid's own
                    // bar is told the position that was finally set.
                    ShowGridPosition(_dataGridView, Orientation);
                }
            }
            else if (_updateCount <= 0)
            {
                // The horizontal bar's range was copied from the native bar, so its value is
                // already a pixel offset and goes straight into HorizontalScrollingOffset.
                ReadScrollBarValues(_scrollBar);
                _dataGridView.HorizontalScrollingOffset = _values.Value;
                ShowGridPosition(_dataGridView, Orientation);
            }
        }
        catch
        {
        }
    }

    /// <summary>
    /// Raises Scroll (ThumbPosition) on the grid's own bar of that axis at the grid's pixel offset:
    /// the heights of the visible rows above the first displayed row, or HorizontalScrollingOffset.
    /// A grid that moves its view only when its own bar scrolls then shows the position just set;
    /// one already there changes nothing.
    /// </summary>
    internal static void ShowGridPosition(DataGridView dataGridView, ScrollOrientation orientation)
    {
        // The vertical offset starts at zero and is summed from row heights, while the horizontal
        // one is read directly.
        var vertical = orientation == ScrollOrientation.VerticalScroll;
        int offset = vertical ? 0 : dataGridView.HorizontalScrollingOffset;
        // Example: visible rows of height 22 at indexes 0, 1 and 3, a hidden row 2, and a first
        // displayed row of 4 give an offset of 66.
        for (int i = 0; vertical && i < dataGridView.FirstDisplayedScrollingRowIndex; i++)
            if (dataGridView.Rows[i].Visible)
                offset += dataGridView.Rows[i].Height;

        // The property name picks the grid's bar for the same axis, and the ThumbPosition event
        // carries the offset as the new value.
        var nativeBar = ReflectionHelper.GetProperty(dataGridView, vertical ? "VerticalScrollBar" : "HorizontalScrollBar");
        ReflectionHelper.InvokeMethod(nativeBar, "OnScroll", new object[] { new ScrollEventArgs(ScrollEventType.ThumbPosition, offset, orientation) });
    }

    // wants to access much owned Non Shared Field
    private object GetFieldValue(object target, string fieldName) => target.GetType().GetField(fieldName, BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.SetField).GetValue(target);

    /// <summary>
    /// BeginUpdate and EndUpdate bracket UpdateScrollBar; EndUpdate stops at zero, so an extra call
    /// cannot drive the count negative.
    /// </summary>
    private void BeginUpdate() => _updateCount += 1;
    private void EndUpdate() { if (_updateCount > 0) _updateCount -= 1; }
    /// <summary>
    /// Passing true counts a partly shown row too, so with eight and a half rows on screen the
    /// count is 9.
    /// </summary>
    private int GetDisplayedRowCount() => _dataGridView.DisplayedRowCount(true);
    private int GetDisplayedColumnCount() => _dataGridView.DisplayedColumnCount(true);

    // READS Scroll bar VALUES/SETTINGS -->
    private void ReadScrollBarValues(Control scrollBar)
    {
        var guna2VScrollBar = scrollBar as Guna2VScrollBar;
        if (guna2VScrollBar != null)
        {
            _values.LargeChange = guna2VScrollBar.LargeChange;
            _values.SmallChange = guna2VScrollBar.SmallChange;
            _values.Minimum = guna2VScrollBar.Minimum;
            _values.Maximum = guna2VScrollBar.Maximum;
            _values.Value = guna2VScrollBar.Value;
            return;
        }

        var vScrollBar = scrollBar as VScrollBar;
        if (vScrollBar != null)
        {
            _values.Minimum = vScrollBar.Minimum;
            _values.Maximum = vScrollBar.Maximum;
            _values.LargeChange = vScrollBar.LargeChange;
            _values.SmallChange = vScrollBar.SmallChange;
            _values.Value = vScrollBar.Value;
            return;
        }

        var guna2HScrollBar = scrollBar as Guna2HScrollBar;
        if (guna2HScrollBar != null)
        {
            _values.Minimum = guna2HScrollBar.Minimum;
            _values.LargeChange = guna2HScrollBar.LargeChange;
            _values.SmallChange = guna2HScrollBar.SmallChange;
            _values.Maximum = guna2HScrollBar.Maximum;
            _values.Value = guna2HScrollBar.Value;
            return;
        }

        var hScrollBar = scrollBar as HScrollBar;
        if (hScrollBar != null)
        {
            _values.Minimum = hScrollBar.Minimum;
            _values.LargeChange = hScrollBar.LargeChange;
            _values.SmallChange = hScrollBar.SmallChange;
            _values.Maximum = hScrollBar.Maximum;
            _values.Value = hScrollBar.Value;
        }
    }

    // SETS Scroll bars VALUES/SETTINGS -->
    private void ApplyScrollBarValues(Control scrollBar, int minimum, int maximum, int smallChange, int largeChange, int value, ScrollOrientation orientation)
    {
        if (orientation == ScrollOrientation.VerticalScroll)
        {
            var guna2VScrollBar = scrollBar as Guna2VScrollBar;
            if (guna2VScrollBar != null)
            {
                if (guna2VScrollBar.Minimum != minimum)
                    guna2VScrollBar.Minimum = minimum;
                if (guna2VScrollBar.Maximum != maximum)
                    guna2VScrollBar.Maximum = maximum;
                if (guna2VScrollBar.SmallChange != smallChange)
                    guna2VScrollBar.SmallChange = smallChange;
                if (guna2VScrollBar.LargeChange != largeChange)
                    guna2VScrollBar.LargeChange = largeChange;
                if (value <= maximum && value >= minimum)
                    guna2VScrollBar.Value = value;
                return;
            }

            var vScrollBar = scrollBar as VScrollBar;
            if (vScrollBar != null)
            {
                if (vScrollBar.Minimum != minimum)
                    vScrollBar.Minimum = minimum;
                if (vScrollBar.Maximum != maximum)
                    vScrollBar.Maximum = maximum;
                if (vScrollBar.SmallChange != smallChange)
                    vScrollBar.SmallChange = smallChange;
                if (vScrollBar.LargeChange != largeChange)
                    vScrollBar.LargeChange = largeChange;
                if (value <= maximum && value >= minimum)
                    vScrollBar.Value = value;
            }
            return;
        }

        var guna2HScrollBar = scrollBar as Guna2HScrollBar;
        if (guna2HScrollBar != null)
        {
            if (guna2HScrollBar.Minimum != minimum)
                guna2HScrollBar.Minimum = minimum;
            if (guna2HScrollBar.Maximum != maximum)
                guna2HScrollBar.Maximum = maximum;
            if (guna2HScrollBar.SmallChange != smallChange)
                guna2HScrollBar.SmallChange = smallChange;
            if (guna2HScrollBar.LargeChange != largeChange)
                guna2HScrollBar.LargeChange = largeChange;
            if (value >= minimum && value <= maximum)
                guna2HScrollBar.Value = value;
            return;
        }

        var hScrollBar = scrollBar as HScrollBar;
        if (hScrollBar != null)
        {
            if (hScrollBar.Minimum != minimum)
                hScrollBar.Minimum = minimum;
            if (hScrollBar.Maximum != maximum)
                hScrollBar.Maximum = maximum;
            if (hScrollBar.SmallChange != smallChange)
                hScrollBar.SmallChange = smallChange;
            if (hScrollBar.LargeChange != largeChange)
                hScrollBar.LargeChange = largeChange;
            if (value >= minimum && value <= maximum)
                hScrollBar.Value = value;
        }
    }

    /// <summary>
    /// Stretches the bar along the grid's bottom edge. It acts only when the bar is the grid's
    /// sibling or its child, since those two cases need different coordinates.
    /// </summary>
    private void LayoutHorizontalScrollBar()
    {
        int sizeOffset = 0;
        int borderOffset = 0;

        if (!_autoLayout)
            return;

        if (_dataGridView.Parent != _scrollBar.Parent && _dataGridView != _scrollBar.Parent)
            return;

        // A bordered grid loses one pixel on each side: the bar is inset by 1 and shortened by 2.
        if (_dataGridView.BorderStyle != BorderStyle.None)
        {
            sizeOffset = 2;
            borderOffset = 1;
        }

        // The bar stops short of the native vertical bar's column while that bar is enabled.
        // Example: a bordered grid 400 wide with a system bar width of 17 gives 400 - 18 - 2 =
        // 380.
        if (_nativeVScrollBar.Enabled)
            _scrollBar.Width = _dataGridView.Width - Math.Max(18, SystemInformation.VerticalScrollBarWidth) - sizeOffset;
        else
            _scrollBar.Width = _dataGridView.Width - sizeOffset;

        // A sibling is placed in the parent's coordinates, so the grid's location is added; a
        // child uses the grid's own coordinates.
        if (_dataGridView != _scrollBar.Parent)
        {
            _scrollBar.Height = Math.Max(18, SystemInformation.HorizontalScrollBarHeight);
            _scrollBar.Location = new Point(_dataGridView.Location.X + borderOffset, _dataGridView.Location.Y + _dataGridView.Height - _scrollBar.Height - borderOffset);
        }
        else
        {
            _scrollBar.Height = Math.Max(18, SystemInformation.HorizontalScrollBarHeight);
            _scrollBar.Location = new Point(borderOffset, _dataGridView.Height - _scrollBar.Height - borderOffset);
        }

        // Brought to the front so it covers the native bar; outside design mode it is shown only
        // while the grid's own horizontal bar is visible.
        _scrollBar.BringToFront();
        if (!_isDesignMode)
            _scrollBar.Visible = _nativeHScrollBar.Visible;
    }

    /// <summary>
    /// Same scheme as LayoutHorizontalScrollBar, but for the right edge, taking the grid's full
    /// height less the border. Example: a bordered grid 300 high and 400 wide at (10, 20) with a
    /// system width of 17 gets a bar 18 by 298 at (10 + 382 - 1, 21) = (391, 21).
    /// </summary>
    private void LayoutVerticalScrollBar()
    {
        int sizeOffset = 0;
        int borderOffset = 0;

        if (!_autoLayout)
            return;

        if (_dataGridView.Parent != _scrollBar.Parent && _dataGridView != _scrollBar.Parent)
            return;

        if (_dataGridView.BorderStyle != BorderStyle.None)
        {
            sizeOffset = 2;
            borderOffset = 1;
        }

        if (_dataGridView != _scrollBar.Parent)
        {
            _scrollBar.Height = _dataGridView.Height - sizeOffset;
            _scrollBar.Width = Math.Max(18, SystemInformation.VerticalScrollBarWidth);
            _scrollBar.Location = new Point(_dataGridView.Location.X + (_dataGridView.Width - _scrollBar.Width) - borderOffset, _dataGridView.Location.Y + borderOffset);
        }
        else
        {
            _scrollBar.Height = _dataGridView.Height - sizeOffset;
            _scrollBar.Width = Math.Max(18, SystemInformation.VerticalScrollBarWidth);
            _scrollBar.Location = new Point(_dataGridView.Width - _scrollBar.Width - borderOffset, borderOffset);
        }

        _scrollBar.BringToFront();
        if (!_isDesignMode)
            _scrollBar.Visible = _nativeVScrollBar.Visible;
    }

    /// <summary>
    /// Moves a bar that is neither the grid's child nor its sibling into the grid's parent, since
    /// the layout methods skip any other arrangement. Exceptions are swallowed.
    /// </summary>
    private void EnsureScrollBarParent()
    {
        try
        {
            if (_scrollBar.Parent != _dataGridView && _scrollBar.Parent != _dataGridView.Parent)
            {
                _scrollBar.Parent.Controls.Remove(_scrollBar);
                _dataGridView.Parent.Controls.Add(_scrollBar);
            }
        }
        catch
        {
        }
    }

    /// <summary>
    /// Central refresh behind the handlers. It reparents the bar, then lays it out and writes its
    /// range and position between BeginUpdate and EndUpdate. The finally keeps the counter balanced
    /// if layout or a write throws.
    /// </summary>
    private void UpdateScrollBar()
    {
        int largeChange;
        EnsureScrollBarParent();
        try
        {
            BeginUpdate();
            if (Orientation != ScrollOrientation.VerticalScroll)
            {
                // The horizontal bar copies the native bar's range, steps and value exactly, so
                // its units are the grid's pixel offsets.
                LayoutHorizontalScrollBar();
                GetDisplayedColumnCount();
                ApplyScrollBarValues(_scrollBar, _nativeHScrollBar.Minimum, _nativeHScrollBar.Maximum, _nativeHScrollBar.SmallChange, _nativeHScrollBar.LargeChange, _nativeHScrollBar.Value, ScrollOrientation.HorizontalScroll);
            }
            else
            {
                LayoutVerticalScrollBar();
                largeChange = Math.Max(1, GetDisplayedRowCount());
                // The minimum is the native bar's, so row 0 can be shown, and the maximum is the
                // row count. LargeChange is the number of rows on screen, never below 1. When the
                // grid has no rows, FirstDisplayedScrollingRowIndex is -1, which falls below the
                // minimum, so the value is left unchanged.
                ApplyScrollBarValues(_scrollBar, _nativeVScrollBar.Minimum, _dataGridView.RowCount, _nativeVScrollBar.SmallChange, largeChange, _dataGridView.FirstDisplayedScrollingRowIndex, ScrollOrientation.VerticalScroll);
            }
        }
        finally
        {
            EndUpdate();
        }
    }

    /// <summary>
    /// Lets callers force an update after changes that raise none of the subscribed events.
    /// </summary>
    public void Refresh()
    {
        UpdateScrollBar();
    }

    public void Dispose()
    {
        Dispose(true);
        GC.SuppressFinalize(this);
    }

    /// <summary>
    /// The _disposed flag makes repeated calls do nothing; only an explicit Dispose unsubscribes,
    /// as the finalizer path passes false.
    /// </summary>
    protected virtual void Dispose(bool disposing)
    {
        if (_disposed)
            return;

        if (disposing)
            AttachEvents(false);

        _disposed = true;
    }

    /// <summary>
    /// Plain copy of one bar's settings; as a struct stored in a field, ReadScrollBarValues updates
    /// it in place.
    /// </summary>
    private struct ScrollValues
    {
        public int Maximum;
        public int Minimum;
        public int LargeChange;
        public int SmallChange;
        public int Value;
    }
}
