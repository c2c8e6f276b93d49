/*
 * Draws a narrow spin button with an up arrow above a down arrow, and turns a mouse press into a
 * PlusClick or MinusClick event depending on which half of the control was pressed. OnPaint asks
 * CreateBackgroundImage for a rounded or square background bitmap, shifts it left so only its
 * right-hand part shows, then draws two arrows built by CreateArrow. Changing the fill color or
 * the edge settings repaints the control. FocusReceived is raised each time the control gets
 * focus, before the base focus handling runs.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Text;
using System.Windows.Forms;
using Guna.UI2.WinForms.Helpers;
using Guna.UI2.WinForms.Suite;

internal class UpDownButton : App.Controls.NumericEdges.ShadowPanel {

    /// <summary>
    /// Edge settings passed to the rounded-path and border helpers; the constructor creates a
    /// default instance, but the setter may replace it with null.
    /// </summary>
    private CustomizableEdges _customizableEdges;
    private Color _fillColor;
    private Point _mouseLocation;
    /// <summary>
    /// Backing delegates for the three events; each is null while nobody is subscribed.
    /// </summary>
    private EventHandler _minusClick;
    private EventHandler _plusClick;
    private EventHandler _focusReceived;

    public UpDownButton() {
        // UserPaint with AllPaintingInWmPaint puts all drawing in OnPaint, and
        // SupportsTransparentBackColor lets BackColor be transparent.
        SetStyle(ControlStyles.UserPaint | ControlStyles.ResizeRedraw | ControlStyles.Selectable | ControlStyles.UserMouse | ControlStyles.SupportsTransparentBackColor | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer, true);
        DoubleBuffered = GraphicsHelper.UseDoubleBuffering;
        _customizableEdges = new CustomizableEdges();
    }

    [Browsable(true)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
    [TypeConverter(typeof(CustomizableEdgesConverter))]
    [Description("Style the control's border sides.")]
    public virtual CustomizableEdges CustomizableEdges {
        get {
            return _customizableEdges;
        }
        set {
            // Only a different value links itself back to this control and triggers a repaint.
            if (_customizableEdges != value) {
                _customizableEdges = value;

                // A null value is stored without setting a parent.
                if (_customizableEdges != null) {
                    _customizableEdges.Parent = this;
                }

                Invalidate();
            }
        }
    }

    [Browsable(true)]
    [DefaultValue(typeof(Color), "")]
    public Color FillColor {
        get {
            return _fillColor;
        }
        set {
            // Repaints on every assignment, even when the color is unchanged.
            _fillColor = value;
            Invalidate();
        }
    }

    /// <summary>
    /// Integer division sets the split, so with Height 20 rows 0 to 9 count as upper and row 10
    /// onward does not.
    /// </summary>
    private bool IsUpperHalf(Point point) {
        if (point.Y < Height / 2) {
            return true;
        } 
        return false;
    }

    private bool IsLowerHalf(Point point) {
        if (point.Y > Height / 2) {
            return true;
        }
        return false;
    }

    protected override void OnMouseMove(MouseEventArgs e) {
        _mouseLocation = e.Location;
        base.OnMouseMove(e);
    }

    /// <summary>
    /// Any mouse button counts, and each press raises exactly one of the two events after the base
    /// handling.
    /// </summary>
    protected override void OnMouseDown(MouseEventArgs e) {
        base.OnMouseDown(e);
        // The half is taken from the press event's own location.
        if (IsUpperHalf(e.Location)) {
            OnPlusClick(EventArgs.Empty);
        } else {
            OnMinusClick(EventArgs.Empty);
        }
    }

    public event EventHandler MinusClick {
        add {
            EventHandler minusClickHandler;
            EventHandler prevMinusClickHandler = _minusClick;

            // Lock-free subscribe: build the combined delegate from a snapshot, then publish it
            // only if the field still holds that snapshot.
            do {
                minusClickHandler = prevMinusClickHandler;
                EventHandler newMinusClickHandler = (EventHandler)Delegate.Combine(minusClickHandler, value);

                // If another thread changed the field meanwhile, CompareExchange returns the newer
                // value and the loop retries with it.
                prevMinusClickHandler = System.Threading.Interlocked.CompareExchange(ref _minusClick, newMinusClickHandler, minusClickHandler);
            }
            while (prevMinusClickHandler != minusClickHandler);
        }

        remove {
            EventHandler minusClickHandler;
            EventHandler prevMinusClickHandler = _minusClick;

            do {
                minusClickHandler = prevMinusClickHandler;
                // Delegate.Remove takes out the last matching handler and yields null once none
                // remain.
                EventHandler newMinusClickHandler = (EventHandler)Delegate.Remove(minusClickHandler, value);

                prevMinusClickHandler = System.Threading.Interlocked.CompareExchange(ref _minusClick, newMinusClickHandler, minusClickHandler);
            }
            while (prevMinusClickHandler != minusClickHandler);
        }
    }


    [EditorBrowsable(EditorBrowsableState.Advanced)]
    protected virtual void OnMinusClick(EventArgs e) {
        // Handlers receive EventArgs.Empty, not the e passed in.
        if (_minusClick != null) {
            _minusClick(this, EventArgs.Empty);
        }
    }

    public event EventHandler PlusClick {
        add {
            EventHandler plusClickHandler;
            EventHandler prevPlusClickHandler = _plusClick;

            do {
                plusClickHandler = prevPlusClickHandler;
                // Same compare-and-retry subscription as MinusClick, applied to the plus delegate.
                EventHandler newPlusClickHandler = (EventHandler)Delegate.Combine(plusClickHandler, value);

                prevPlusClickHandler = System.Threading.Interlocked.CompareExchange(ref _plusClick, newPlusClickHandler, plusClickHandler);
            }
            while (prevPlusClickHandler != plusClickHandler);
        }
        remove {
            EventHandler plusClickHandler;
            EventHandler prevPlusClickHandler = _plusClick;

            do {
                plusClickHandler = prevPlusClickHandler;
                EventHandler newPlusClickHandler = (EventHandler)Delegate.Remove(plusClickHandler, value);

                prevPlusClickHandler = System.Threading.Interlocked.CompareExchange(ref _plusClick, newPlusClickHandler, plusClickHandler);
            }
            while (prevPlusClickHandler != plusClickHandler);
        }
    }

    [EditorBrowsable(EditorBrowsableState.Advanced)]
    protected virtual void OnPlusClick(EventArgs e) {
        if (_plusClick != null) {
            _plusClick(this, EventArgs.Empty);
        }
    }

    private Image CreateBackgroundImage() {
        Rectangle bounds = default;
        // The bitmap is Height pixels wider than the control so its left edge, with its rounded
        // corners, can be pushed off-screen in OnPaint.
        Bitmap bitmap = new Bitmap(Height + Width, Height);
        Graphics graphics = Graphics.FromImage(bitmap);
        // The brushes and the graphics are released once the background is drawn.
        SolidBrush fill = new SolidBrush(FillColor);
        SolidBrush border = new SolidBrush(BorderColor);

        bounds = new Rectangle(0, 0, bitmap.Width, bitmap.Height);
        if (BorderRadius > 0) {
            graphics.SmoothingMode = SmoothingMode.AntiAlias;
            // The path helper takes a diameter; checked makes an overflowing BorderRadius * 2
            // throw OverflowException instead of wrapping.
            using (GraphicsPath path = GraphicsHelper.GetRoundedRectPath(GraphicsHelper.ExpandRectangleFToPan(bounds), checked(BorderRadius * 2), CustomizableEdges))
                graphics.FillPath(fill, path);
            graphics.SmoothingMode = SmoothingMode.HighQuality;
            // A solid dash is used when there is no BackgroundImage and BorderThickness is zero;
            // otherwise BorderDashStyle applies. The single & evaluates both sides.
            if (BackgroundImage == null & BorderThickness == 0) {
                GraphicsHelper.DrawRoundedRectangle(graphics, border, bounds, BorderRadius, BorderThickness, DashStyle.Solid, CustomizableEdges);
            } else {
                GraphicsHelper.DrawRoundedRectangle(graphics, border, bounds, BorderRadius, BorderThickness, BorderDashStyle, CustomizableEdges);
            }
        } else {
            // Without a radius the fill and border are plain square rectangles.
            graphics.FillRectangle(fill, bounds);
            GraphicsHelper.DrawRoundedRectangle(graphics, border, bounds, BorderThickness, BorderDashStyle);
        }
        fill.Dispose();
        border.Dispose();
        graphics.Dispose();

        return bitmap;
    }

    protected override void OnPaint(PaintEventArgs e) {
        Graphics graphics = e.Graphics;
        using (Image background = CreateBackgroundImage())
            graphics.DrawImage(background, new Rectangle(- Height, 0, Width + Height, Height));
        graphics.PixelOffsetMode = PixelOffsetMode.HighQuality;

        Image up = CreateArrow(ForeColor);
        // Rotate180FlipX amounts to a vertical flip, turning the downward triangle into an upward
        // one.
        up.RotateFlip(RotateFlipType.Rotate180FlipX);
        // The 20x20 arrow is scaled into 15x15. The tops at Height / 2 - 13 and Height / 2 - 1
        // place the arrows above and below the centre, and larger radii shift them left: Width 24
        // with BorderRadius 20 gives x = 12 - 4 - 2 = 6.
        graphics.DrawImage(up, new Rectangle(Width / 2 - 4 - BorderRadius / 10, Height / 2 - 13, 15, 15));
        up.Dispose();
        using (Image down = CreateArrow(ForeColor))
            graphics.DrawImage(down, new Rectangle(Width / 2 - 4 - BorderRadius / 10, Height / 2 - 1, 15, 15));
        base.OnPaint(e);
    }

    private Bitmap CreateArrow(Color color) {
        Bitmap bitmap = new Bitmap(20, 20);
        using (Graphics graphics = Graphics.FromImage(bitmap))
        using (SolidBrush brush = new SolidBrush(color))
            graphics.FillPolygon(brush, new Point[]{new Point(bitmap.Width - 20, bitmap.Height / 2 - 2), new Point(bitmap.Width - 9, bitmap.Height / 2 - 2), new Point(bitmap.Width - 15, bitmap.Height / 2 + 4)});

        return bitmap;
    }

    public event EventHandler FocusReceived {
        add {
            EventHandler focusReceivedHandler;
            EventHandler prevFocusReceivedHandler = _focusReceived;

            do {
                focusReceivedHandler = prevFocusReceivedHandler;
                // Same compare-and-retry subscription as the click events.
                EventHandler newFocusReceivedHandler = (EventHandler)Delegate.Combine(focusReceivedHandler, value);

                prevFocusReceivedHandler = System.Threading.Interlocked.CompareExchange(ref _focusReceived, newFocusReceivedHandler, focusReceivedHandler);
            }
            while (prevFocusReceivedHandler != focusReceivedHandler);
        }

        remove {
            EventHandler focusReceivedHandler;
            EventHandler prevFocusReceivedHandler = _focusReceived;

            do {
                focusReceivedHandler = prevFocusReceivedHandler;
                EventHandler newFocusReceivedHandler = (EventHandler)Delegate.Remove(focusReceivedHandler, value);

                prevFocusReceivedHandler = System.Threading.Interlocked.CompareExchange(ref _focusReceived, newFocusReceivedHandler, focusReceivedHandler);
            }
            while (prevFocusReceivedHandler != focusReceivedHandler);
        }
    }

    [EditorBrowsable(EditorBrowsableState.Advanced)]
    protected virtual void OnFocusReceived(EventArgs e) {
        if (_focusReceived != null) {
            _focusReceived(this, EventArgs.Empty);
        }
    }

    protected override void OnGotFocus(EventArgs e) {
        // FocusReceived fires first, so its handlers run before GotFocus subscribers are notified
        // by the base call.
        OnFocusReceived(e);
        base.OnGotFocus(e);
    }
}
