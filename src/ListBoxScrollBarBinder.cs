/*
 * Keeps a separate scroll bar control (standard WinForms or Guna2, horizontal or vertical) in step
 * with a ListBox's own scroll state. Bind stores the pair, starts a 300 ms polling timer, hooks
 * the list's resize, move and wheel events and the bar's Scroll event, then runs SyncScrollBar
 * once. Every trigger goes through SyncScrollBar: it moves the bar into the list's parent, copies
 * the list's range and position onto the bar and, when auto layout applies, places the bar over
 * the list's edge and sets its visibility from the list's own bars. Dragging the bar goes the
 * other way, writing its new value into the list. Dispose detaches the events and disposes the
 * timer.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using static System.Math;
using static System.Windows.Forms.ScrollBars;
using static System.Windows.Forms.ScrollOrientation;
using Guna.UI2.WinForms;

internal class ListBoxScrollBarBinder : IDisposable, IScrollHelper
{
#region >>>>>> DECLARATION <<<<<<

    /// <summary>
    /// Which axis of the list is mirrored; it picks the layout routine and the visibility test, and
    /// it is the axis passed to ScrollBarHelper.
    /// </summary>
    private ScrollOrientation _orientation;

    /// <summary>
    /// When false, the bar's size, position and visibility are left to the caller and only the
    /// range and value are synced.
    /// </summary>
    private bool _autoLayout;

    /// <summary>
    /// Held as Control so all four bar types fit; the code casts it back to the concrete type
    /// before touching Minimum, Maximum, Value or Scroll.
    /// </summary>
    private Control _scrollBar;

    private ListBox _listBox;

    private Timer _timer;

    /// <summary>
    /// Maximum, Minimum, SmallChange and LargeChange hold the last range read from the list, which
    /// SyncScrollBar then copies onto the bar.
    /// </summary>
    private int _maximum;

    private int _minimum;

    private int _smallChange;

    private int _largeChange;

    /// <summary>
    /// Last item count and top index seen by Timer_Tick; both start at 0, so the first tick on a
    /// non-empty or scrolled list forces a sync.
    /// </summary>
    private int _itemCount;
    private int _topIndex;

    /// <summary>
    /// Set by the first Dispose so later calls do nothing.
    /// </summary>
    private bool _disposed;

    public ScrollOrientation Orientation
    {
        get { return this._orientation; }
        private set { this._orientation = value; }
    }

    private int Maximum
    {
        get { return this._maximum; }
        set { this._maximum = value; }
    }

    private int Minimum
    {
        get { return this._minimum; }
        set { this._minimum = value; }
    }

    private int SmallChange
    {
        get { return this._smallChange; }
        set { this._smallChange = value; }
    }

    private int LargeChange
    {
        get { return this._largeChange; }
        set { this._largeChange = value; }
    }

    /// <summary>
    /// Not cached: reading asks the list for its current position and writing scrolls the list, so
    /// every access goes to the list.
    /// </summary>
    private int Value
    {
        get { return ScrollBarHelper.GetScrollPosition(_listBox, Orientation); }
        set { ScrollBarHelper.ScrollTo(_listBox, value, Orientation); }
    }

#endregion

    /// <summary>
    /// Starts true so Visible is not touched before Bind has checked the real mode; in design mode
    /// the layout routines still size and place the bar.
    /// </summary>
    private bool _isDesignMode = true;

#region >>>>>> CTOR's <<<<<<
    /// <summary>
    /// Leaves the binder unbound; nothing is hooked and no timer runs until Bind is called.
    /// </summary>
    internal
        ListBoxScrollBarBinder()
    {
    }

    /// <summary>
    /// The public constructors differ only in bar type, and each type fixes the orientation passed
    /// to Bind.
    /// </summary>
    public
        ListBoxScrollBarBinder(ListBox listBox, HScrollBar scrollBar, bool autoLayout = true)
    {
        Bind(listBox, scrollBar, HorizontalScroll, autoLayout);
    }

    public
        ListBoxScrollBarBinder(ListBox listBox, VScrollBar scrollBar, bool autoLayout = true)
    {
        Bind(listBox, scrollBar, VerticalScroll, autoLayout);
    }

    public
        ListBoxScrollBarBinder(ListBox listBox, Guna2HScrollBar scrollBar, bool autoLayout = true)
    {
        Bind(listBox, scrollBar, HorizontalScroll, autoLayout);
    }

    public
        ListBoxScrollBarBinder(ListBox listBox, Guna2VScrollBar scrollBar, bool autoLayout = true)
    {
        Bind(listBox, scrollBar, VerticalScroll, autoLayout);
    }
#endregion

    /// <summary>
    /// Does nothing if either argument is null. The fields must be set before Subscribe and
    /// SyncScrollBar, which read them. Calling it again on the same instance creates another timer
    /// and attaches the handlers a second time.
    /// </summary>
    internal void Bind(
            ListBox listBox, Control scrollBar, ScrollOrientation orientation, bool autoLayout = true)
    {
        if (listBox != null)
        {
            if (scrollBar != null)
            {
                this._orientation = orientation;
                this._listBox = listBox;
                this._isDesignMode = Guna.UI2.Licensing.DesignModeExtensions.IsInDesignMode(this._listBox);
                this._autoLayout = autoLayout;

                if (orientation == HorizontalScroll)
                {
                    // Turns on the list's own horizontal bar so the list has a horizontal range to
                    // mirror.
                    listBox.HorizontalScrollbar = true;
                }

                this._scrollBar = scrollBar;
                this._timer = new Timer { Interval = 300 };
                this._timer.Tick += Timer_Tick;
                this._timer.Start();
                this.Subscribe(true);
                this.SyncScrollBar();
            }
        }
    }
    /// <summary>
    /// Example: a vertical binder returns true for Both and false for Horizontal.
    /// </summary>
    private bool IsScrollBarShown(ScrollBars visibleBars)
    {
        if (this.Orientation == VerticalScroll)
        {
            if (visibleBars == ScrollBars.Vertical || visibleBars == ScrollBars.Both)
            {
                return true;
            }

            return false;
        }

        if (visibleBars == ScrollBars.Horizontal || visibleBars == ScrollBars.Both)
        {
            return true;
        }

        return false;
    }
    /// <summary>
    /// true attaches and false detaches the same handlers; the bar is tested against the four types
    /// in order and only the first match is hooked or unhooked. On detach the timer is disposed
    /// first, even when the list or bar is missing.
    /// </summary>
    private void Subscribe(bool attach)
    {
        if (!attach)
        {
            if (_timer != null)
            {
                _timer.Dispose();
            }
        }

        if (_listBox == null || _scrollBar == null)
        {
            return;
        }

        if (!attach)
        {
            _listBox.Resize -= ListBox_Resize;
            _listBox.LocationChanged -= ListBox_LocationChanged;
            _listBox.MouseWheel -= ListBox_MouseWheel;

            Guna2VScrollBar vx = _scrollBar as Guna2VScrollBar;
            VScrollBar vb = _scrollBar as VScrollBar;
            Guna2HScrollBar hx = _scrollBar as Guna2HScrollBar;
            HScrollBar Hb = _scrollBar as HScrollBar;

            if (vx != null)
            {
                vx.Scroll -= ScrollBar_Scroll;
            }
            else if (vb != null)
            {
                vb.Scroll -= ScrollBar_Scroll;
            }
            else if (hx != null)
            {
                hx.Scroll -= ScrollBar_Scroll;
            }
            else if (Hb != null)
            {
                Hb.Scroll -= ScrollBar_Scroll;
            }
        }
        else
        {
            _listBox.Resize += ListBox_Resize;
            _listBox.LocationChanged += ListBox_LocationChanged;
            _listBox.MouseWheel += ListBox_MouseWheel;

            Guna2VScrollBar vx = _scrollBar as Guna2VScrollBar;
            VScrollBar vb = _scrollBar as VScrollBar;
            Guna2HScrollBar hx = _scrollBar as Guna2HScrollBar;
            HScrollBar Hb = _scrollBar as HScrollBar;

            if (vx != null)
            {
                vx.Scroll += ScrollBar_Scroll;
            }
            else if (vb != null)
            {
                vb.Scroll += ScrollBar_Scroll;
            }
            else if (hx != null)
            {
                hx.Scroll += ScrollBar_Scroll;
            }
            else if (Hb != null)
            {
                Hb.Scroll += ScrollBar_Scroll;
            }
        }
    }

    /// <summary>
    /// Lays the bar along the bottom edge of the list, inside any border.
    /// </summary>
    private void LayoutHorizontal(bool visible)
    {
        int offset = 0;
        int borderTrim = 0;

        if (!_autoLayout)
        {
            return;
        }

        // Coordinates only line up when both controls share a parent; if the list itself is the
        // bar's parent, nothing is moved.
        if (_listBox.Parent != _scrollBar.Parent || _listBox == _scrollBar.Parent)
        {
            return;
        }

        if (_listBox.BorderStyle != BorderStyle.None)
        {
            // A border takes one pixel on each side: offset 1 moves the bar inside the border and
            // borderTrim = 2 trims both edges. A 200-pixel-wide bordered list with only this bar
            // showing gives a 198-pixel bar at X + 1.
            borderTrim = 2;
            offset = 1;
        }

        if (ScrollBarHelper.GetVisibleScrollBars(_listBox) == Both)
        {
            // With both of the list's bars showing, the width also loses the vertical bar's width
            // (at least 18 px) so the bar stops at the corner. Example: a bordered 200 px list
            // with a 17 px system width gives 200 - 18 - 2 = 180.
            _scrollBar.Width = _listBox.Width - Max(18, SystemInformation.VerticalScrollBarWidth) - borderTrim;
        }
        else
        {
            _scrollBar.Width = _listBox.Width - borderTrim;
        }

        _scrollBar.Height = Max(18, SystemInformation.HorizontalScrollBarHeight);
        // Example: list at Y 10, height 100, bar height 18, bordered: 10 + 100 - 18 - 1 = 91.
        _scrollBar.Location = new Point(_listBox.Location.X + offset
            , _listBox.Location.Y + _listBox.Height - _scrollBar.Height - offset);
        // The bar shares the list's parent, so it has to be brought to the front to be drawn over
        // the list.
        _scrollBar.BringToFront();

        if (!_isDesignMode)
        {
            _scrollBar.Visible = visible;
        }
    }
    /// <summary>
    /// Same placement along the right edge; the full height is used because the corner is taken out
    /// of the horizontal bar instead.
    /// </summary>
    private void LayoutVertical(bool visible)
    {
        int borderTrim = 0;
        int offset = 0;

        if (!_autoLayout)
        {
            return;
        }

        if (_listBox.Parent != _scrollBar.Parent || _listBox == _scrollBar.Parent)
        {
            return;
        }

        if (_listBox.BorderStyle != BorderStyle.None)
        {
            borderTrim = 2;
            offset = 1;
        }

        _scrollBar.Height = _listBox.Height - borderTrim;
        _scrollBar.Width = Max(18, SystemInformation.VerticalScrollBarWidth);
        // Example: list at X 10, width 200, bar width 18, bordered: 10 + 200 - 18 - 1 = 191.
        _scrollBar.Location = new Point(_listBox.Location.X + _listBox.Width - _scrollBar.Width - offset
            , _listBox.Location.Y + offset);
        _scrollBar.BringToFront();

        if (!_isDesignMode)
        {
            _scrollBar.Visible = visible;
        }
    }
    private void Layout(
        ScrollBars visibleBars, bool visible)
    {
        if (_scrollBar == null |
            _listBox == null)
        {
            return; 
        }

        if (this.Orientation == VerticalScroll)
        {
            LayoutVertical(visible);
        }
        else
        {
            LayoutHorizontal(visible);
        }
    }
    private void EnsureSameParent()
    {
        try
        {
            // Sharing the same Parent is required.
            if (_scrollBar.Parent != _listBox.Parent)
            {
                // Removed from its old parent, if it has one, before being added to the list's; if
                // the list has no parent yet the exception is swallowed and a later sync retries.
                _scrollBar.Parent?.Controls.Remove(_scrollBar);
                _listBox.Parent.Controls.Add(_scrollBar);
            }
        }
        catch
        {
            
        }
    }
    /// <summary>
    /// The range is read from the list, not from the bar. SmallChange is fixed at 1 rather than
    /// read. Each bar property is written only when it differs, so an unchanged bar is left alone
    /// on every timer tick.
    /// </summary>
    private void SyncScrollBar()
    {
        EnsureSameParent();

        ScrollBarHelper.ScrollBarState info = ScrollBarHelper.GetScrollInfo(_listBox, Orientation);
        ScrollBars hs = ScrollBarHelper.GetVisibleScrollBars(_listBox);

        Minimum = info.Minimum;
        Maximum = info.Maximum;
        LargeChange = info.LargeChange;
        SmallChange = 1;

        // Visibility follows the list's own bar for this axis, and layout runs before the range
        // and value are copied.
        bool visible = IsScrollBarShown(hs);
        Layout(hs, visible);

        Guna2VScrollBar vx = _scrollBar as Guna2VScrollBar;
        if (vx != null)
        {
            if (vx.Minimum != Minimum)
            {
                vx.Minimum = Minimum;
            }

            if (vx.Maximum != Maximum)
            {
                vx.Maximum = Maximum;
            }

            if (vx.SmallChange != SmallChange)
            {
                vx.SmallChange = SmallChange;
            }

            if (vx.LargeChange != LargeChange)
            {
                vx.LargeChange = LargeChange;
            }

            // Value queries the list each time it is read, so the comparison and the assignment
            // each ask the list.
            if (Value != vx.Value)
            {
                vx.Value = Value;
            }
            return;
        }

        VScrollBar vb = _scrollBar as VScrollBar;
        if (vb != null)
        {
            if (vb.Minimum != Minimum)
            {
                vb.Minimum = Minimum;
            }

            if (vb.Maximum != Maximum)
            {
                vb.Maximum = Maximum;
            }

            if (vb.SmallChange != SmallChange)
            {
                vb.SmallChange = SmallChange;
            }

            if (vb.LargeChange != LargeChange)
            {
                vb.LargeChange = LargeChange;
            }

            if (Value != vb.Value)
            {
                vb.Value = Value;
            }
            return;
        }

        Guna2HScrollBar hx = _scrollBar as Guna2HScrollBar;
        if (hx != null)
        {
            if (hx.Minimum != Minimum)
            {
                hx.Minimum = Minimum;
            }

            if (hx.Maximum != Maximum)
            {
                hx.Maximum = Maximum;
            }

            if (hx.SmallChange != SmallChange)
            {
                hx.SmallChange = SmallChange;
            }

            if (hx.LargeChange != LargeChange)
            {
                hx.LargeChange = LargeChange;
            }

            if (Value != hx.Value)
            {
                hx.Value = Value;
            }
            return;
        }

        HScrollBar Hb = _scrollBar as HScrollBar;
        if (Hb != null)
        {
            if (Hb.Minimum != Minimum)
            {
                Hb.Minimum = Minimum;
            }

            if (Hb.Maximum != Maximum)
            {
                Hb.Maximum = Maximum;
            }

            if (Hb.SmallChange != SmallChange)
            {
                Hb.SmallChange = SmallChange;
            }

            if (Hb.LargeChange != LargeChange)
            {
                Hb.LargeChange = LargeChange;
            }

            if (Value != Hb.Value)
            {
                Hb.Value = Value;
            }
        }
    }
    /// <summary>
    /// A resize changes the list's page size and the bar's position, so both range and layout are
    /// refreshed.
    /// </summary>
    private void ListBox_Resize(object sender, EventArgs e)
    {
        SyncScrollBar();
    }
    private void ListBox_LocationChanged(object sender, EventArgs e)
    {
        SyncScrollBar();
    }
    /// <summary>
    /// A vertical binder always resyncs. A horizontal binder skips the resync when the list shows a
    /// vertical bar, because then the wheel moves the vertical axis.
    /// </summary>
    private void ListBox_MouseWheel(object sender, MouseEventArgs e)
    {
        ScrollBars hs = ScrollBarHelper.GetVisibleScrollBars(_listBox);

        // The wheel event comes before the list scrolls, so the resync is posted to run after it.
        if (Orientation != HorizontalScroll)
        {
            _listBox.BeginInvoke(new MethodInvoker(SyncScrollBar));
            return;
        }

        if (hs != Vertical && hs != Both)
        {
            _listBox.BeginInvoke(new MethodInvoker(SyncScrollBar));
        }
    }
    /// <summary>
    /// Scrolls the list to the bar's new position; the bar's range is not changed here, and the
    /// next sync brings it back to the list's values if they differ.
    /// </summary>
    private void ScrollBar_Scroll(object sender, ScrollEventArgs e)
    {
        Value = e.NewValue;
    }

    /// <summary>
    /// Lets callers force a sync after changes that none of the hooked events or the timer catch.
    /// </summary>
    public void 
        UpdateScrollBar()
    {
        SyncScrollBar();
    }

    /// <summary>
    /// Passes false, which Dispose(bool) treats as nothing to do, so without an explicit Dispose
    /// the handlers stay attached.
    /// </summary>
    ~ListBoxScrollBarBinder()
    {
        Dispose(false);
    }

    /// <summary>
    /// Unhooks the events and releases the timer.
    /// </summary>
    public void Dispose() 
    {
        Dispose(true);
        GC.SuppressFinalize(this);
    }
    void IDisposable.Dispose() // For the Interface.
    {
        this.Dispose();
    }

    void IScrollHelper.Dispose() // For the Interface.
    {
        this.Dispose();
    }

    /// <summary>
    /// Work happens only on the disposing path, and the _disposed flag makes repeated calls no-ops.
    /// </summary>
    protected virtual void // Cleaning up resources.
        Dispose(bool disposing)
    {
        if (!this._disposed && disposing == true)
        {
            this._disposed = true;

            Subscribe(false);
        }
    }

    /// <summary>
    /// Polls the item count and the top item and refreshes the scroll bar when either changes,
    /// so keys that move the selection and scroll the list are followed too.
    /// </summary>
    private void Timer_Tick(object sender, EventArgs e)
    {
        if (_listBox != null)
        {
            int newItemsCount = _listBox.Items.Count;

            if (_itemCount != newItemsCount || _topIndex != _listBox.TopIndex)
            {
                // Both values are stored before syncing, so the next tick compares against what
                // was just mirrored and does not resync again.
                _itemCount = newItemsCount;
                _topIndex = _listBox.TopIndex;
                SyncScrollBar();
            }
        }
    }
}
