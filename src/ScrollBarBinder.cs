/*
 * Keeps a separate scroll bar control in step with a text box and lets moving that bar scroll the
 * text. Initialize picks the box to track, records the orientation, hooks the box's input and
 * layout events and the bar's Scroll event, then syncs once. Each box event handler calls
 * UpdateScrollBar (mouse move only while a button is held), which places the bar over the box
 * edge, recomputes range and step sizes, and copies them to whichever of the four bar types is
 * bound. OnScrollBarScroll goes the other way, writing the bar's new value into the box through
 * the Value setter. When the box shows no native bars and auto layout is off, the range is
 * measured from the text by the nested metrics classes, and the last position is kept in
 * _manualValue.
 */
using System;
using System.Drawing;
using System.Windows.Forms;


class ScrollBarBinder : IDisposable, IScrollHelper
{
    /// <summary>
    /// Set once by Initialize from the bar type of the constructor used; it picks the vertical or
    /// horizontal path in layout, measuring and scrolling.
    /// </summary>
    private ScrollOrientation _orientation;
    private int _maximum;
    private int _minimum;
    private int _smallChange;
    private int _largeChange;
    /// <summary>
    /// Held as Control so one field can carry any of the four bar types; the code casts it back
    /// with as before touching Scroll or range properties.
    /// </summary>
    private Control _scrollBar;
    /// <summary>
    /// The box that is actually scrolled and listened to; for a HintTextControls.HintTextBox this
    /// is its InnerTextBox, not the wrapper passed in.
    /// </summary>
    private Control _textBox;
    /// <summary>
    /// When false, the layout methods leave the bar's size, place and visibility alone, and a box
    /// with no native bars switches to manual scrolling.
    /// </summary>
    private bool _autoLayout;
    /// <summary>
    /// Last position written in manual mode; Value returns it because no native scroll position
    /// exists to read back. It starts at 0.
    /// </summary>
    private int _manualValue;
    /// <summary>
    /// Lets Dispose(bool) run its work at most once.
    /// </summary>
    private bool _disposed;
    public ScrollOrientation Orientation
    {
        get
        {
            return _orientation;
        }
        private set
        {
            _orientation = value;
        }
    }
    /// <summary>
    /// Minimum, Maximum, SmallChange and LargeChange are cached by UpdateScrollBar and compared
    /// with the bar's own values, so only changed ones are written.
    /// </summary>
    private int Maximum
    {
        get
        {
            return _maximum;
        }
        set
        {
            _maximum = value;
        }
    }
    private int Minimum
    {
        get
        {
            return _minimum;
        }
        set
        {
            _minimum = value;
        }
    }
    private int SmallChange
    {
        get
        {
            return _smallChange;
        }
        set
        {
            _smallChange = value;
        }
    }
    private int LargeChange
    {
        get
        {
            return _largeChange;
        }
        set
        {
            _largeChange = value;
        }
    }
    /// <summary>
    /// The getter reads the native scroll position, or _manualValue in manual mode. The setter
    /// ignores values outside Minimum..Maximum: with a range of 0..200, a value of 250 changes
    /// nothing, not even _manualValue.
    /// </summary>
    private int Value
    {
        get
        {
            if (this.UsesManualScrolling())
                return this._manualValue;
            return ScrollBarHelper.GetScrollPosition(this._textBox, this.Orientation);
        }
        set
        {
            if (value >= this.Minimum && value <= this.Maximum)
            {
                if (!this.UsesManualScrolling())
                {
                    ScrollBarHelper.ScrollTo(this._textBox, value, this.Orientation);
                }
                else
                {
                    // In manual mode the scroll goes through the metrics object for this
                    // orientation, and _manualValue is updated after it so the next get returns
                    // the new position.
                    if (this.Orientation == ScrollOrientation.VerticalScroll)
                        this._verticalMetrics.ScrollTo(this._textBox, value);
                    else
                        this._horizontalMetrics.ScrollTo(this._textBox, value);
                    this._manualValue = value;
                }
            }
        }
    }
    /// <summary>
    /// Both metrics objects are built up front; only the one matching Orientation is used.
    /// </summary>
    private ScrollBarBinder.VerticalMetrics _verticalMetrics = new ScrollBarBinder.VerticalMetrics();
    private ScrollBarBinder.HorizontalMetrics _horizontalMetrics = new ScrollBarBinder.HorizontalMetrics();
    /// <summary>
    /// Copied from the box in Initialize. While it is true the layout methods never change the
    /// bar's Visible, so the bar keeps whatever visibility it already had.
    /// </summary>
    private bool _wordWrap = true;
    /// <summary>
    /// Leaves the binder unbound; no events are attached until Initialize is called with both
    /// controls.
    /// </summary>
    internal ScrollBarBinder()
    {
    }

    /// <summary>
    /// The eight public constructors differ only in parameter types: horizontal bar types give
    /// HorizontalScroll, vertical ones VerticalScroll, and all of them go through Initialize.
    /// </summary>
    public ScrollBarBinder(TextBox textBox, HScrollBar scrollBar, bool autoLayout = true)
    {
        this.Initialize((Control)textBox, (Control)scrollBar, ScrollOrientation.HorizontalScroll, autoLayout);
    }

    public ScrollBarBinder(TextBox textBox, VScrollBar scrollBar, bool autoLayout = true)
    {
        this.Initialize((Control)textBox, (Control)scrollBar, ScrollOrientation.VerticalScroll, autoLayout);
    }

    public ScrollBarBinder(TextBox textBox, Guna.UI2.WinForms.Guna2HScrollBar scrollBar, bool autoLayout = true)
    {
        this.Initialize((Control)textBox, (Control)scrollBar, ScrollOrientation.HorizontalScroll, autoLayout);
    }

    public ScrollBarBinder(TextBox textBox, Guna.UI2.WinForms.Guna2VScrollBar scrollBar, bool autoLayout = true)
    {
        this.Initialize((Control)textBox, (Control)scrollBar, ScrollOrientation.VerticalScroll, autoLayout);
    }

    public ScrollBarBinder(HintTextControls.HintTextBox textBox, HScrollBar scrollBar, bool autoLayout = true)
    {
        this.Initialize((Control)textBox, (Control)scrollBar, ScrollOrientation.HorizontalScroll, autoLayout);
    }

    public ScrollBarBinder(HintTextControls.HintTextBox textBox, VScrollBar scrollBar, bool autoLayout = true)
    {
        this.Initialize((Control)textBox, (Control)scrollBar, ScrollOrientation.VerticalScroll, autoLayout);
    }

    public ScrollBarBinder(HintTextControls.HintTextBox textBox, Guna.UI2.WinForms.Guna2HScrollBar scrollBar, bool autoLayout = true)
    {
        this.Initialize((Control)textBox, (Control)scrollBar, ScrollOrientation.HorizontalScroll, autoLayout);
    }

    public ScrollBarBinder(HintTextControls.HintTextBox textBox, Guna.UI2.WinForms.Guna2VScrollBar scrollBar, bool autoLayout = true)
    {
        this.Initialize((Control)textBox, (Control)scrollBar, ScrollOrientation.VerticalScroll, autoLayout);
    }

    /// <summary>
    /// If either control is null, this returns and leaves the binder unbound, with no events
    /// attached. For a HintTextControls.HintTextBox the inner native box is bound, because that box is the one that
    /// scrolls and raises the input events.
    /// </summary>
    internal void Initialize(Control textBox, Control scrollBar, ScrollOrientation orientation, bool autoLayout = true)
    {
        if (textBox == null || scrollBar == null)
            return;
        // Set before UpdateScrollBar runs, because that method branches on Orientation.
        this.Orientation = orientation;
        HintTextControls.HintTextBox guna2TextBox = textBox as HintTextControls.HintTextBox;
        this._textBox = guna2TextBox == null ? textBox : guna2TextBox.InnerTextBox;
        this._scrollBar = scrollBar;
        this._wordWrap = ScrollBarHelper.GetWordWrap(this._textBox);
        this._autoLayout = autoLayout;
        // Events are hooked before the first update so later changes are followed; the update then
        // syncs the bar with the box's current state.
        this.AttachEvents(true);
        this.UpdateScrollBar();
    }

    /// <summary>
    /// true adds the handlers and false removes the same set, so the two lists must stay mirrored
    /// or handlers keep firing after Dispose. Returns at once when no box was bound.
    /// </summary>
    private void AttachEvents(bool attach)
    {
        if (this._textBox == null)
            return;
        if (attach)
        {
            this._textBox.MouseMove += new MouseEventHandler(this.OnMouseMove);
            this._textBox.MouseUp += new MouseEventHandler(this.OnMouseUp);
            this._textBox.Resize += new EventHandler(this.OnResize);
            this._textBox.LocationChanged += new EventHandler(this.OnLocationChanged);
            this._textBox.MouseDown += new MouseEventHandler(this.OnMouseDown);
            this._textBox.TextChanged += new EventHandler(this.OnTextChanged);
            this._textBox.MouseWheel += new MouseEventHandler(this.OnMouseWheel);
            this._textBox.KeyUp += new KeyEventHandler(this.OnKeyUp);
            this._textBox.KeyDown += new KeyEventHandler(this.OnKeyDown);
            this._textBox.FontChanged += new EventHandler(this.OnFontChanged);
            // The bar's Scroll event is hooked by testing each of the four types in turn; a bar of
            // any other type gets no handler, so moving it would not move the text.
            Guna.UI2.WinForms.Guna2VScrollBar guna2VScrollBar = this._scrollBar as Guna.UI2.WinForms.Guna2VScrollBar;
            if (guna2VScrollBar != null)
                guna2VScrollBar.Scroll += new ScrollEventHandler(this.OnScrollBarScroll);
            HScrollBar hScrollBar = this._scrollBar as HScrollBar;
            if (hScrollBar != null)
                hScrollBar.Scroll += new ScrollEventHandler(this.OnScrollBarScroll);
            VScrollBar vScrollBar = this._scrollBar as VScrollBar;
            if (vScrollBar != null)
                vScrollBar.Scroll += new ScrollEventHandler(this.OnScrollBarScroll);
            Guna.UI2.WinForms.Guna2HScrollBar guna2HScrollBar = this._scrollBar as Guna.UI2.WinForms.Guna2HScrollBar;
            if (guna2HScrollBar != null)
                guna2HScrollBar.Scroll += new ScrollEventHandler(this.OnScrollBarScroll);
        }
        else
        {
            this._textBox.MouseMove -= new MouseEventHandler(this.OnMouseMove);
            this._textBox.MouseUp -= new MouseEventHandler(this.OnMouseUp);
            this._textBox.Resize -= new EventHandler(this.OnResize);
            this._textBox.LocationChanged -= new EventHandler(this.OnLocationChanged);
            this._textBox.MouseDown -= new MouseEventHandler(this.OnMouseDown);
            this._textBox.TextChanged -= new EventHandler(this.OnTextChanged);
            this._textBox.MouseWheel -= new MouseEventHandler(this.OnMouseWheel);
            this._textBox.KeyUp -= new KeyEventHandler(this.OnKeyUp);
            this._textBox.KeyDown -= new KeyEventHandler(this.OnKeyDown);
            this._textBox.FontChanged -= new EventHandler(this.OnFontChanged);
            Guna.UI2.WinForms.Guna2VScrollBar guna2VScrollBar = this._scrollBar as Guna.UI2.WinForms.Guna2VScrollBar;
            if (guna2VScrollBar != null)
                guna2VScrollBar.Scroll -= new ScrollEventHandler(this.OnScrollBarScroll);
            HScrollBar hScrollBar = this._scrollBar as HScrollBar;
            if (hScrollBar != null)
                hScrollBar.Scroll -= new ScrollEventHandler(this.OnScrollBarScroll);
            VScrollBar vScrollBar = this._scrollBar as VScrollBar;
            if (vScrollBar != null)
                vScrollBar.Scroll -= new ScrollEventHandler(this.OnScrollBarScroll);
            Guna.UI2.WinForms.Guna2HScrollBar guna2HScrollBar = this._scrollBar as Guna.UI2.WinForms.Guna2HScrollBar;
            if (guna2HScrollBar != null)
                guna2HScrollBar.Scroll -= new ScrollEventHandler(this.OnScrollBarScroll);
        }
    }

    private void LayoutHorizontal(bool visible)
    {
        int widthReduction = 0;
        int inset = 0;
        if (!this._autoLayout)
            return;
        // The parent is a HintTextControls.HintTextBox only when Initialize bound the inner box;
        // the inner box's coordinates are then relative to that wrapper.
        HintTextControls.HintTextBox guna2TextBox = this._textBox.Parent as HintTextControls.HintTextBox;
        if (guna2TextBox != null)
        {
            // When the box shows both native bars, the width of the vertical bar, at least 18, is
            // subtracted so the custom bar does not cover the corner. In this branch
            // widthReduction and inset stay 0, because the HintTextControls.HintTextBox parent draws its own
            // border.
            if (ScrollBarHelper.GetVisibleScrollBars(this._textBox) != ScrollBars.Both)
                this._scrollBar.Width = this._textBox.Width - widthReduction;
            else
                this._scrollBar.Width = this._textBox.Width - Math.Max(18, SystemInformation.VerticalScrollBarWidth) - widthReduction;
            this._scrollBar.Height = Math.Max(18, SystemInformation.HorizontalScrollBarHeight);
            // The inner box's location is relative to its HintTextControls.HintTextBox parent, so the parent's
            // location is added to place the bar in the parent's container. For example, a parent
            // at (10, 20) and an inner box at (4, 4) with height 100 put an 18-pixel bar at y = 20
            // + 4 + 100 - 18 = 106.
            this._scrollBar.Location = new Point(guna2TextBox.Location.X + this._textBox.Location.X + inset, this._textBox.Location.Y + guna2TextBox.Location.Y + this._textBox.Height - this._scrollBar.Height - inset);
        }
        else
        {
            // For a plain box, a visible border costs 2 pixels of width and a 1-pixel inset so the
            // bar sits inside it. A bordered box at (10, 10), 200 by 100, without both native bars
            // and with an 18-pixel bar, gives width 198 and location (11, 10 + 100 - 18 - 1 = 91).
            TextBox textBox = this._textBox as TextBox;
            if (textBox != null)
            {
                if (textBox.BorderStyle != BorderStyle.None)
                {
                    widthReduction = 2;
                    inset = 1;
                }
            }
            else
            {
                RichTextBox richTextBox = this._textBox as RichTextBox;
                if (richTextBox != null && richTextBox.BorderStyle != BorderStyle.None)
                {
                    widthReduction = 2;
                    inset = 1;
                }
            }
            if (ScrollBarHelper.GetVisibleScrollBars(this._textBox) != ScrollBars.Both)
                this._scrollBar.Width = this._textBox.Width - widthReduction;
            else
                this._scrollBar.Width = this._textBox.Width - Math.Max(18, SystemInformation.VerticalScrollBarWidth) - widthReduction;
            this._scrollBar.Height = Math.Max(18, SystemInformation.HorizontalScrollBarHeight);
            this._scrollBar.Location = new Point(this._textBox.Location.X + inset, this._textBox.Location.Y + this._textBox.Height - this._scrollBar.Height - inset);
        }
        // Brings the bar in front so it draws above the box it overlaps.
        this._scrollBar.BringToFront();
        // With word wrap off, the bar is shown only while the box's visible native bars include
        // this orientation.
        if (!this._wordWrap)
            this._scrollBar.Visible = visible;
    }

    /// <summary>
    /// Mirrors LayoutHorizontal: the bar runs down the right edge at full box height less any
    /// border, with no corner cut. A bordered box at (10, 10), 200 by 100, with an 18-pixel bar
    /// gives height 98 and location (10 + 182 - 1 = 191, 11).
    /// </summary>
    private void LayoutVertical(bool visible)
    {
        int heightReduction = 0;
        int inset = 0;
        if (!this._autoLayout)
            return;
        HintTextControls.HintTextBox guna2TextBox = this._textBox.Parent as HintTextControls.HintTextBox;
        if (guna2TextBox != null)
        {
            this._scrollBar.Height = this._textBox.Height - heightReduction;
            this._scrollBar.Width = Math.Max(18, SystemInformation.VerticalScrollBarWidth);
            // In this branch heightReduction and inset stay 0, and the wrapper's location is added
            // to reach its container's coordinates.
            this._scrollBar.Location = new Point(guna2TextBox.Location.X + this._textBox.Location.X + (this._textBox.Width - this._scrollBar.Width) - inset, guna2TextBox.Location.Y + this._textBox.Location.Y + inset);
        }
        else
        {
            TextBox textBox = this._textBox as TextBox;
            if (textBox != null)
            {
                if (textBox.BorderStyle != BorderStyle.None)
                {
                    heightReduction = 2;
                    inset = 1;
                }
            }
            else
            {
                RichTextBox richTextBox = this._textBox as RichTextBox;
                if (richTextBox != null && richTextBox.BorderStyle != BorderStyle.None)
                {
                    heightReduction = 2;
                    inset = 1;
                }
            }
            this._scrollBar.Height = this._textBox.Height - heightReduction;
            this._scrollBar.Width = Math.Max(18, SystemInformation.VerticalScrollBarWidth);
            this._scrollBar.Location = new Point(this._textBox.Location.X + (this._textBox.Width - this._scrollBar.Width) - inset, this._textBox.Location.Y + inset);
        }
        this._scrollBar.BringToFront();
        if (!this._wordWrap)
            this._scrollBar.Visible = visible;
    }

    /// <summary>
    /// Returns early if either control is missing, which is the case before Initialize has bound
    /// them; otherwise layout follows Orientation.
    /// </summary>
    private void PositionScrollBar(ScrollBars scrollBars, bool visible)
    {
        if (this._scrollBar == null | this._textBox == null)
            return;
        if (this.Orientation == ScrollOrientation.VerticalScroll)
        {
            this.LayoutVertical(visible);
        }
        else
        {
            this.LayoutHorizontal(visible);
        }
    }

    /// <summary>
    /// True when the box's visible native bars include this binder's orientation; a vertical binder
    /// gets true for Vertical or Both and false for Horizontal or None.
    /// </summary>
    private bool HasOrientation(ScrollBars scrollBars)
    {
        if (this.Orientation == ScrollOrientation.VerticalScroll)
        {
            if (scrollBars == ScrollBars.Vertical | scrollBars == ScrollBars.Both)
                return true;
        }
        else if (scrollBars == ScrollBars.Horizontal | scrollBars == ScrollBars.Both)
            return true;
        return false;
    }

    /// <summary>
    /// Manual mode holds only when the box shows no native bars and auto layout is off. A box with
    /// native bars, or a control that is neither TextBox nor RichTextBox, gives false.
    /// </summary>
    private bool UsesManualScrolling()
    {
        TextBox textBox = this._textBox as TextBox;
        if (textBox != null)
        {
            if (textBox.ScrollBars == ScrollBars.None)
                return !this._autoLayout;
            return false;
        }
        RichTextBox richTextBox = this._textBox as RichTextBox;
        if (richTextBox != null)
        {
            if (richTextBox.ScrollBars == RichTextBoxScrollBars.None)
                return !this._autoLayout;
        }
        return false;
    }

    /// <summary>
    /// The single sync routine: it lays out the bar, fills the cached range and steps, then pushes
    /// them to the bar.
    /// </summary>
    private void UpdateScrollBar()
    {
        ScrollBarHelper.ScrollBarState scrollInfo = ScrollBarHelper.GetScrollInfo(this._textBox, this.Orientation);
        ScrollBars scrollBars = ScrollBarHelper.GetVisibleScrollBars(this._textBox);
        bool visible = this.HasOrientation(scrollBars);
        bool manual = this.UsesManualScrolling();
        this.PositionScrollBar(scrollBars, visible);
        // In native mode the range comes from the box's scroll info, with one unit per small step;
        // in manual mode the metrics object measures the text in pixels.
        if (!manual)
        {
            this.SmallChange = 1;
            // The native page size becomes the large step, so a click in the bar's track moves one
            // page.
            this.LargeChange = scrollInfo.PageSize;
            this.Minimum = scrollInfo.Minimum;
            this.Maximum = scrollInfo.Maximum;
        }
        else if (this.Orientation == ScrollOrientation.HorizontalScroll)
        {
            this._horizontalMetrics.Measure(this._textBox);
            this.SmallChange = this._horizontalMetrics.SmallChange;
            this.LargeChange = this._horizontalMetrics.LargeChange;
            this.Minimum = this._horizontalMetrics.Minimum;
            this.Maximum = this._horizontalMetrics.Maximum;
        }
        else
        {
            this._verticalMetrics.Measure(this._textBox);
            this.Maximum = this._verticalMetrics.Maximum;
            this.Minimum = this._verticalMetrics.Minimum;
            this.SmallChange = this._verticalMetrics.SmallChange;
            this.LargeChange = this._verticalMetrics.LargeChange;
        }
        // With empty text, Maximum is set to one page, so a native page of 10 gives a range of
        // Minimum..10 rather than what measuring an empty string produced.
        if (this._textBox.Text == "")
            this.Maximum = this.LargeChange;

        // The first matching bar type is updated and the method returns. Value is copied to the
        // bar only in native mode; in manual mode the bar's own value stays the position, set by
        // dragging.
        Guna.UI2.WinForms.Guna2VScrollBar guna2VScrollBar = this._scrollBar as Guna.UI2.WinForms.Guna2VScrollBar;
        if (guna2VScrollBar != null)
        {
            if (guna2VScrollBar.SmallChange != this.SmallChange)
                guna2VScrollBar.SmallChange = this.SmallChange;
            if (guna2VScrollBar.LargeChange != this.LargeChange)
                guna2VScrollBar.LargeChange = this.LargeChange;
            if (guna2VScrollBar.Minimum != this.Minimum)
                guna2VScrollBar.Minimum = this.Minimum;
            if (guna2VScrollBar.Maximum != this.Maximum)
                guna2VScrollBar.Maximum = this.Maximum;
            if (!manual && this.Value != guna2VScrollBar.Value)
                guna2VScrollBar.Value = this.Value;
            return;
        }
        VScrollBar vScrollBar = this._scrollBar as VScrollBar;
        if (vScrollBar != null)
        {
            if (vScrollBar.SmallChange != this.SmallChange)
                vScrollBar.SmallChange = this.SmallChange;
            if (vScrollBar.LargeChange != this.LargeChange)
                vScrollBar.LargeChange = this.LargeChange;
            if (vScrollBar.Minimum != this.Minimum)
                vScrollBar.Minimum = this.Minimum;
            if (vScrollBar.Maximum != this.Maximum)
                vScrollBar.Maximum = this.Maximum;
            if (!manual && this.Value != vScrollBar.Value)
                vScrollBar.Value = this.Value;
            return;
        }
        Guna.UI2.WinForms.Guna2HScrollBar guna2HScrollBar = this._scrollBar as Guna.UI2.WinForms.Guna2HScrollBar;
        if (guna2HScrollBar != null)
        {
            if (guna2HScrollBar.SmallChange != this.SmallChange)
                guna2HScrollBar.SmallChange = this.SmallChange;
            if (guna2HScrollBar.LargeChange != this.LargeChange)
                guna2HScrollBar.LargeChange = this.LargeChange;
            if (guna2HScrollBar.Minimum != this.Minimum)
                guna2HScrollBar.Minimum = this.Minimum;
            if (guna2HScrollBar.Maximum != this.Maximum)
                guna2HScrollBar.Maximum = this.Maximum;
            if (!manual && this.Value != guna2HScrollBar.Value)
                guna2HScrollBar.Value = this.Value;
            return;
        }
        HScrollBar hScrollBar = this._scrollBar as HScrollBar;
        if (hScrollBar != null)
        {
            if (hScrollBar.SmallChange != this.SmallChange)
                hScrollBar.SmallChange = this.SmallChange;
            if (hScrollBar.LargeChange != this.LargeChange)
                hScrollBar.LargeChange = this.LargeChange;
            if (hScrollBar.Minimum != this.Minimum)
                hScrollBar.Minimum = this.Minimum;
            if (hScrollBar.Maximum != this.Maximum)
                hScrollBar.Maximum = this.Maximum;
            if (!manual && this.Value != hScrollBar.Value)
                hScrollBar.Value = this.Value;
        }
    }

    /// <summary>
    /// The bar-to-box direction: the new value goes through the Value setter, which drops
    /// out-of-range values and scrolls natively or through the metrics object.
    /// </summary>
    private void OnScrollBarScroll(object sender, ScrollEventArgs e)
    {
        this.Value = e.NewValue;
    }

    /// <summary>
    /// The location, key, resize, mouse, text, font and wheel handlers each resync the whole bar,
    /// because any of them can change the box's scroll range or position.
    /// </summary>
    private void OnLocationChanged(object sender, EventArgs e)
    {
        this.UpdateScrollBar();
    }

    private void OnKeyDown(object sender, KeyEventArgs e)
    {
        this.UpdateScrollBar();
    }

    private void OnKeyUp(object sender, KeyEventArgs e)
    {
        this.UpdateScrollBar();
    }

    private void OnResize(object sender, EventArgs e)
    {
        this.UpdateScrollBar();
    }

    private void OnMouseDown(object sender, MouseEventArgs e)
    {
        this.UpdateScrollBar();
    }

    private void OnMouseUp(object sender, MouseEventArgs e)
    {
        this.UpdateScrollBar();
    }

    /// <summary>
    /// Plain hovering with no button held does no work; dragging a selection does resync, since it
    /// can scroll the box.
    /// </summary>
    private void OnMouseMove(object sender, MouseEventArgs e)
    {
        if (e.Button != MouseButtons.None)
            this.UpdateScrollBar();
    }

    private void OnTextChanged(object sender, EventArgs e)
    {
        this.UpdateScrollBar();
    }

    private void OnFontChanged(object sender, EventArgs e)
    {
        this.UpdateScrollBar();
    }

    private void OnMouseWheel(object sender, MouseEventArgs e)
    {
        this.UpdateScrollBar();
    }

    /// <summary>
    /// For callers to resync after changes the binder hears no event for. _wordWrap is not re-read
    /// here; it keeps the value taken in Initialize.
    /// </summary>
    public void RefreshScrollBar()
    {
        this.UpdateScrollBar();
    }

    /// <summary>
    /// Passes false, so the finalizer does not detach events and only marks the binder disposed.
    /// </summary>
    ~ScrollBarBinder()
    {
        this.Dispose(false);
    }

    /// <summary>
    /// Detaches the events, then suppresses finalization because there is nothing left for the
    /// finalizer to do.
    /// </summary>
    public void Dispose()
    {
        this.Dispose(true);
        GC.SuppressFinalize((object)this);
    }

    /// <summary>
    /// Both explicit interface implementations forward to the public Dispose, so any route detaches
    /// once.
    /// </summary>
    void IDisposable.Dispose()
    {
        this.Dispose();
    }

    void IScrollHelper.Dispose()
    {
        this.Dispose();
    }

    /// <summary>
    /// A second call returns at once. Only the disposing path detaches events; the control fields
    /// keep their references afterwards.
    /// </summary>
    protected virtual void Dispose(bool disposing)
    {
        if (this._disposed)
            return;
        if (disposing)
            this.AttachEvents(false);
        this._disposed = true;
    }

    /// <summary>
    /// Measures a manual horizontal range in pixels from the widest text line and scrolls the box
    /// by sending it a message.
    /// </summary>
    private class HorizontalMetrics
    {
        public int Maximum { get; private set; }

        public int Minimum { get; private set; }

        public int SmallChange { get; private set; }

        public int LargeChange { get; private set; }

        /// <summary>
        /// Truncated height of one "A" in the control's font, used as the small step.
        /// </summary>
        private int GetLineHeight(Control control)
        {
            using (Graphics graphics = control.CreateGraphics())
                return (int)graphics.MeasureString("A", control.Font).Height;
        }

        public void ScrollTo(Control control, int position)
        {
            // The third argument packs 4 into the low 16 bits and the position into the high 16
            // bits. Position 3 gives 4 + 3 * 65536 = 196612. From 32768 up the product wraps into
            // the sign bit, leaving the same high word.
            ScrollBarHelper.SendMessage(control.Handle, 276, unchecked(4 + position * 65536), 0);
        }

        /// <summary>
        /// Maximum is the text's measured width, Minimum is 0, SmallChange is one line height, and
        /// LargeChange is the control's width plus that height: 200 pixels wide with a 15-pixel
        /// line gives 215.
        /// </summary>
        public void Measure(Control control)
        {
            TextBox textBox = control as TextBox;
            RichTextBox richTextBox = control as RichTextBox;
            bool wordWrap = false;
            int charactersFitted = 0;
            int linesFilled = 0;
            if (textBox != null)
                wordWrap = textBox.WordWrap;
            if (richTextBox != null)
                wordWrap = richTextBox.WordWrap;
            SizeF sizeF;
            // Width and height are measured with no limit, so every line counts. With NoWrap the
            // result is the widest line in pixels, which becomes Maximum.
            using (StringFormat format = new StringFormat(wordWrap ? StringFormatFlags.LineLimit : StringFormatFlags.NoWrap))
            using (Graphics graphics = control.CreateGraphics())
                sizeF = graphics.MeasureString(control.Text, control.Font, new SizeF(0.0f, 0.0f), format, out charactersFitted, out linesFilled);
            // The float width is truncated, so 312.7 becomes 312.
            this.Maximum = (int)sizeF.Width;
            this.SmallChange = this.GetLineHeight(control);
            this.LargeChange = control.Width + this.SmallChange;
            this.Minimum = 0;
        }
    }

    /// <summary>
    /// Measures a manual vertical range in pixels from the height of the laid-out text and scrolls
    /// the box by sending it a message.
    /// </summary>
    private class VerticalMetrics
    {
        public int Maximum { get; private set; }

        public int Minimum { get; private set; }

        public int SmallChange { get; private set; }

        public int LargeChange { get; private set; }

        /// <summary>
        /// For a TextBox the pixel position is first divided by the line height, with integer
        /// division, and the packing is the same as in HorizontalMetrics.ScrollTo. Position 45 with
        /// a 15-pixel line gives 3, sent as 4 + 3 * 65536 = 196612, and 44 gives 2. Other controls
        /// get the raw position.
        /// </summary>
        public void ScrollTo(Control control, int position)
        {
            if (control is TextBox)
                ScrollBarHelper.SendMessage(control.Handle, 277, unchecked(4 + position / this.GetLineHeight(control) * 65536), 0);
            else
                ScrollBarHelper.SendMessage(control.Handle, 277, unchecked(4 + position * 65536), 0);
        }

        /// <summary>
        /// Width is capped at the control's width, so with word wrap on each wrapped line adds
        /// height. Maximum is the total text height and LargeChange is the control's height less
        /// one line: 100 pixels high with a 15-pixel line gives 85.
        /// </summary>
        public void Measure(Control control)
        {
            TextBox textBox = control as TextBox;
            RichTextBox richTextBox = control as RichTextBox;
            bool wordWrap = false;
            int charactersFitted = 0;
            int linesFilled = 0;
            if (textBox != null)
                wordWrap = textBox.WordWrap;
            if (richTextBox != null)
                wordWrap = richTextBox.WordWrap;
            SizeF sizeF;
            using (StringFormat format = new StringFormat(wordWrap ? StringFormatFlags.LineLimit : StringFormatFlags.NoWrap))
            using (Graphics graphics = control.CreateGraphics())
                sizeF = graphics.MeasureString(control.Text, control.Font, new SizeF((float)control.Width, 0.0f), format, out charactersFitted, out linesFilled);
            this.Maximum = (int)sizeF.Height;
            this.SmallChange = this.GetLineHeight(control);
            this.LargeChange = control.Height - this.SmallChange;
            this.Minimum = 0;
        }

        /// <summary>
        /// Same measure as HorizontalMetrics.GetLineHeight: the truncated height of "A" in the
        /// control's font.
        /// </summary>
        private int GetLineHeight(Control control)
        {
            using (Graphics graphics = control.CreateGraphics())
                return (int)graphics.MeasureString("A", control.Font).Height;
        }
    }
}
