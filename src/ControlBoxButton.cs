using Guna.UI2.WinForms.Enums;
[System.ComponentModel.ToolboxItem(true)]
internal class ControlBoxButton : StyledButton {
    private System.Drawing.Color _iconColor;
    private System.Drawing.Color _hoverIconColor;
    private System.Drawing.Color _disabledIconColor;
    private ControlBoxType _controlBoxType = ControlBoxType.CloseBox;
    public ControlBoxButton() {
        UseEffects = false;
        ShowText = false;
    }
    [System.ComponentModel.Browsable(true)]
    [System.ComponentModel.DefaultValue(ControlBoxType.CloseBox)]
    public virtual ControlBoxType ControlBoxType {
        get {
            return _controlBoxType;
        }
        set {
            _controlBoxType = value;
            Invalidate();
        }
    }
    /// <summary>
    /// Draws a 10x10 glyph for the current ControlBoxType and returns a new bitmap that the caller
    /// owns and must dispose, as OnPaint does. The fill colour is used only by the restore glyph.
    /// </summary>
    private System.Drawing.Image CreateIcon(System.Drawing.Color iconColor, System.Drawing.Color fillColor) {
        System.Drawing.Bitmap bitmap = new System.Drawing.Bitmap(10, 10);
        // The graphics, pen and brush are released once the icon is drawn.
        using (System.Drawing.Graphics g = System.Drawing.Graphics.FromImage((System.Drawing.Image)bitmap))
        using (System.Drawing.Pen pen = new System.Drawing.Pen(iconColor, 1f))
        using (System.Drawing.SolidBrush fill = new System.Drawing.SolidBrush(fillColor))
        switch (_controlBoxType) {
        case ControlBoxType.MinimizeBox:
            g.DrawLine(pen, new System.Drawing.Point(0, 5), new System.Drawing.Point(10, 5));
            break;
        case ControlBoxType.MaximizeBox:
            System.Windows.Forms.Form form = FindForm();
            // Without a containing form, or when the form is not maximized, this draws the single
            // square (0..9). Otherwise it draws the two-square restore glyph.
            if (form == null || form.WindowState != System.Windows.Forms.FormWindowState.Maximized) {
                g.DrawRectangle(pen, new System.Drawing.Rectangle(0, 0, 9, 9));
            } else {
                // The back square is drawn first. The front square is then filled with the
                // button's fill colour so that it hides the back square's lines where they
                // overlap, and its outline is drawn last.
                g.DrawRectangle(pen, new System.Drawing.Rectangle(2, 0, 7, 7));
                g.FillRectangle(fill, new System.Drawing.Rectangle(0, 2, 7, 7));
                g.DrawRectangle(pen, new System.Drawing.Rectangle(0, 2, 7, 7));
            }
            break;
        case ControlBoxType.CloseBox:
            // Anti-aliasing is turned on only for the diagonal lines of the X. The second line
            // runs from (0,9) to (9,0) so that it stays inside the 10-pixel bitmap.
            g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
            g.DrawLine(pen, new System.Drawing.Point(0, 0), new System.Drawing.Point(10, 10));
            g.DrawLine(pen, new System.Drawing.Point(0, 9), new System.Drawing.Point(9, 0));
            break;
        }
        return bitmap;
    }
    /// <summary>
    /// Color.Empty means the state colour was never set. With shade on, a colour is derived from
    /// the fallback through GetColorBlend with black, white and 15; with shade off, the fallback is
    /// returned as is.
    /// </summary>
    private System.Drawing.Color GetStateColor(System.Drawing.Color color, System.Drawing.Color fallback, bool shade = true) {
        if (color != System.Drawing.Color.Empty) {
            return color;
        }
        if (shade) {
            return Guna.UI2.WinForms.Helpers.GraphicsHelper.GetColorBlend(fallback, System.Drawing.Color.Black, System.Drawing.Color.White, 15);
        }
        return fallback;
    }
    /// <summary>
    /// Acts on the form that contains the button. If there is no such form, nothing changes except
    /// the repaint and the Click event.
    /// </summary>
    protected override void OnClick(System.EventArgs e) {
        Focus();
        System.Windows.Forms.Form form = FindForm();
        switch (_controlBoxType) {
        case ControlBoxType.MinimizeBox:
            if (form != null) {
                form.WindowState = System.Windows.Forms.FormWindowState.Minimized;
            }
            break;
        case ControlBoxType.MaximizeBox:
            if (form != null) {
                if (form.WindowState == System.Windows.Forms.FormWindowState.Maximized) {
                    form.WindowState = System.Windows.Forms.FormWindowState.Normal;
                } else {
                    form.WindowState = System.Windows.Forms.FormWindowState.Maximized;
                }
            }
            break;
        case ControlBoxType.CloseBox:
            if (form != null) {
                form.Close();
            }
            break;
        }
        // Repainting after the state change lets the maximize button switch between its square and
        // restore glyphs.
        Invalidate();
        base.OnClick(e);
    }
    /// <summary>
    /// Going through OnClick means the form action runs and the base Click handling follows, just
    /// as with a mouse click.
    /// </summary>
    public void PerformClick() {
        OnClick(System.EventArgs.Empty);
    }
    protected override void OnKeyDown(System.Windows.Forms.KeyEventArgs e) {
        // KeyData includes modifier keys, so Shift+Space or Ctrl+Enter do not match and do not
        // click.
        if (e.KeyData == System.Windows.Forms.Keys.Space | e.KeyData == System.Windows.Forms.Keys.Return) {
            PerformClick();
            e.Handled = true;
        }
        base.OnKeyDown(e);
    }
    public System.Drawing.Color IconColor {
        get {
            return _iconColor;
        }
        set {
            _iconColor = value;
        }
    }
    public System.Drawing.Color HoverIconColor {
        get {
            return _hoverIconColor;
        }
        set {
            _hoverIconColor = value;
        }
    }
    /// <summary>
    /// Kept for the designer; the pressed icon is drawn in the hover icon colour.
    /// </summary>
    public System.Drawing.Color PressedIconColor { get; set; }
    public System.Drawing.Color DisabledIconColor {
        get {
            return _disabledIconColor;
        }
        set {
            _disabledIconColor = value;
        }
    }
    /// <summary>
    /// Hover and pressed states fall back to shaded normal colours when their own colours are
    /// unset. Pressed is then darkened by a further 20 toward black. The disabled colours are used
    /// exactly as set, with no fallback.
    /// </summary>
    protected override void OnPaint(System.Windows.Forms.PaintEventArgs e) {
        base.OnPaint(e);
        System.Drawing.Color fillColor = FillColor;
        System.Drawing.Color iconColor = IconColor;
        if (Enabled) {
            if (State == MouseState.HOVER | State == MouseState.DOWN) {
                fillColor = GetStateColor(HoverFillColor, FillColor, true);
                iconColor = GetStateColor(HoverIconColor, IconColor, true);
                if (State == MouseState.DOWN) {
                    fillColor = Guna.UI2.WinForms.Helpers.GraphicsHelper.GetColorByPercentage(20, fillColor, System.Drawing.Color.Black);
                }
            }
        } else {
            fillColor = DisabledFillColor;
            iconColor = DisabledIconColor;
        }
        // This centres a 10x10 box using integer division. For example, a 45x30 button gives a box
        // at (17, 10).
        System.Drawing.Rectangle bounds = new System.Drawing.Rectangle(Width / 2 - 5, Height / 2 - 5, 10, 10);
        // The icon is rebuilt on every paint, so it always reflects the current colours, type and
        // window state, and it is disposed right after it is drawn.
        using (System.Drawing.Image icon = CreateIcon(iconColor, fillColor)) {
            e.Graphics.DrawImage(icon, bounds);
        }
    }
}

internal enum ControlBoxType {
    MinimizeBox,
    MaximizeBox,
    CloseBox
}
