/*
 * Draws a clickable button whose fill, text and border colours follow its enabled state and mouse
 * state, and which clicks on a mnemonic key, Space or Enter. The mouse and focus handlers record
 * the state in mouseState and mouseInside and call Invalidate, and OnPaint then picks colours from
 * that state and draws either a plain or a rounded shape. Unset hover and disabled colours
 * (Color.Empty) fall back to the normal colours through ResolveColor. Keyboard and mnemonic clicks
 * all go through PerformClick, which raises the ordinary Click event.
 */
using System;
using System.Security.Permissions;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.ComponentModel;
using Guna.UI2.WinForms.Enums;
using Guna.UI2.WinForms.Helpers;
using Guna.UI2.WinForms.Suite;

[ToolboxItem(true)]
class StyledButton : Control
{
    /// <summary>
    /// Tracks whether the pointer is still over the control while a button is held, so OnMouseUp
    /// can go back to HOVER or to OUT.
    /// </summary>
    private bool mouseInside;
    private Color fillColor;
    private Color hoverFillColor;
    private Color disabledFillColor;
    private Color hoverForeColor;
    private Color disabledForeColor;
    private Color borderColor;
    private Color hoverBorderColor;
    private Color disabledBorderColor;
    private Color focusedColor;
    private int borderRadius;
    private int borderThickness;
    private DashStyle borderDashStyle;
    /// <summary>
    /// OnPaint reads this to choose colours and to decide whether to draw the focus border, which
    /// it only draws while this is OUT.
    /// </summary>
    internal MouseState mouseState = MouseState.OUT;
    private CustomizableEdges edges = new CustomizableEdges();
    private HorizontalAlignment textAlign = HorizontalAlignment.Center;
    private bool useEffects = true;
    private bool showText = true;

    public StyledButton()
	{
        // UserPaint with AllPaintingInWmPaint and OptimizedDoubleBuffer makes OnPaint draw every
        // pixel into a buffer, and ResizeRedraw repaints the whole control when it is resized.
        SetStyle(
            ControlStyles.UserPaint |
            ControlStyles.ResizeRedraw |
            ControlStyles.Selectable |
            ControlStyles.UserMouse |
            ControlStyles.SupportsTransparentBackColor |
            ControlStyles.AllPaintingInWmPaint |
            ControlStyles.OptimizedDoubleBuffer, true
        );

        DoubleBuffered = true;
	}

    [UIPermission(SecurityAction.LinkDemand, Window = UIPermissionWindow.AllWindows)]
    protected override bool ProcessMnemonic(char charCode)
    {
        // Matches when the key is the character marked with & in Text, so with Text "&Save" an
        // Alt+S press clicks the button and the key counts as handled.
        if (IsMnemonic(charCode, Text))
        {
            PerformClick();
            return true;
        }

        return base.ProcessMnemonic(charCode);
    }

    protected override void OnGotFocus(EventArgs e)
    {
        Invalidate();
        base.OnGotFocus(e);
    }

    protected override void OnLostFocus(EventArgs e)
    {
        // Losing focus clears any hover or pressed look as well, so the button does not stay drawn
        // as pressed.
        mouseInside = false;
        mouseState = MouseState.OUT;
        Invalidate();
        base.OnLostFocus(e);
    }

    protected override void OnMouseDown(MouseEventArgs e)
    {
        mouseInside = true;
        mouseState = MouseState.DOWN;
        Invalidate();
        base.OnMouseDown(e);
    }

    protected override void OnMouseUp(MouseEventArgs e)
    {
        // Releasing the button over the control returns to the hover colours, and otherwise to the
        // normal ones.
        mouseState = (mouseInside ? MouseState.HOVER : MouseState.OUT);
        Invalidate();
        base.OnMouseUp(e);
    }

    protected override void OnMouseEnter(EventArgs e)
    {
        mouseInside = true;
        mouseState = MouseState.HOVER;
        Invalidate();
        base.OnMouseEnter(e);
    }

    protected override void OnMouseLeave(EventArgs e)
    {
        mouseInside = false;
        mouseState = MouseState.OUT;
        Invalidate();
        base.OnMouseLeave(e);
    }

    public void PerformClick()
    {
        // Raises Click directly, so it does not check Enabled or Visible itself.
        OnClick(EventArgs.Empty);
    }

    protected override void OnKeyDown(KeyEventArgs e)
    {
        // Compares KeyData as a whole, so Space or Enter held with a modifier key does not click.
        // A key a derived button has already handled does not click again.
        if (!e.Handled && (e.KeyData == Keys.Space || e.KeyData == Keys.Return))
        {
            PerformClick();
            e.Handled = true;
        }

        base.OnKeyDown(e);
    }

    public Color FillColor
    {
        get => fillColor;
        set => fillColor = value;
    }

    public Color HoverFillColor
    {
        get => hoverFillColor;
        set => hoverFillColor = value;
    }

    public Color DisabledFillColor
    {
        get => disabledFillColor;
        set => disabledFillColor = value;
    }

    public Color HoverForeColor
    {
        get => hoverForeColor;
        set => hoverForeColor = value;
    }

    public Color DisabledForeColor
    {
        get => disabledForeColor;
        set => disabledForeColor = value;
    }

    public Color BorderColor
    {
        get => borderColor;
        set => borderColor = value;
    }

    public Color HoverBorderColor
    {
        get => hoverBorderColor;
        set => hoverBorderColor = value;
    }

    public Color DisabledBorderColor
    {
        get => disabledBorderColor;
        set => disabledBorderColor = value;
    }

    public Color FocusedColor
    {
        get => focusedColor;
        set => focusedColor = value;
    }

    public int BorderRadius
    {
        get => borderRadius;
        set => borderRadius = value;
    }

    public int BorderThickness
    {
        get => borderThickness;
        set => borderThickness = value;
    }

    public CustomizableEdges Edges
    {
        get => edges;
        set => edges = value;
    }

    public virtual DashStyle BorderDashStyle
    {
        get => borderDashStyle;
        set => borderDashStyle = value;
    }

    public virtual HorizontalAlignment TextAlign
    {
        get => textAlign;
        set => textAlign = value;
    }

    public bool UseEffects
    {
        get => useEffects;
        set => useEffects = value;
    }

    public MouseState State => mouseState;

    // Designer settings the button keeps but does not draw.
    public Color PressedColor { get; set; } = Color.Empty;

    public bool AntiAlias { get; set; } = true;

    [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
    public ShadowDecoration ShadowDecoration { get; set; } = new ShadowDecoration();

    public bool ShowHelpButton { get; set; }

    public bool ShowSymbol { get; set; }

    public Color ShadowColor { get; set; } = Color.Empty;

    public bool ShowText
    {
        get => showText;
        set => showText = value;
    }

    /// <summary>
    /// Returns color when it is set. An unset colour gives fallback as it is when shift is false,
    /// and otherwise the result of GraphicsHelper.GetColorBlend for fallback with black, white and
    /// 15. Every call in this class leaves shift true.
    /// </summary>
    private Color ResolveColor(Color color, Color fallback, bool shift = true)
    {
        if (color != Color.Empty) return color;
        if (!shift) return fallback;
        return GraphicsHelper.GetColorBlend(fallback, Color.Black, Color.White, 15);
    }

    protected override void OnResize(EventArgs e)
    {
        base.OnResize(e);
    }

    protected override void OnPaint(PaintEventArgs e)
    {
        Color fill = FillColor, fore = ForeColor, border = BorderColor;
        Color focus = FocusedColor;

        if (Enabled)
        {
            if (mouseState == MouseState.HOVER || mouseState == MouseState.DOWN)
            {
                // Both hover and pressed states start from the hover colours, so a pressed button
                // is drawn from its hover look.
                fill = ResolveColor(HoverFillColor, FillColor);
                fore = ResolveColor(HoverForeColor, ForeColor);
                border = ResolveColor(HoverBorderColor, BorderColor);

                if (mouseState == MouseState.DOWN)
                {
                    // The pressed look passes each hover colour through GetColorByPercentage with
                    // 20 and black.
                    fill = GraphicsHelper.GetColorByPercentage(20, fill, Color.Black);
                    fore = GraphicsHelper.GetColorByPercentage(20, fore, Color.Black);
                    border = GraphicsHelper.GetColorByPercentage(20, border, Color.Black);
                }
            }
        }
        else
        {
            // An unset disabled colour falls back to the normal one, shifted like an unset hover
            // colour, so a disabled button still shows.
            fill = ResolveColor(DisabledFillColor, FillColor);
            fore = ResolveColor(DisabledForeColor, ForeColor);
            border = ResolveColor(DisabledBorderColor, BorderColor);
        }

        Graphics graphics = e.Graphics;

        // The focus border shows only when the pointer is neither over the control nor pressing
        // it, so hover and pressed colours take precedence over focus.
        bool focused = Enabled && Focused && mouseState == MouseState.OUT;

        // A radius of zero or less fills the whole client rectangle with the default smoothing
        // mode, so square edges stay crisp.
        if (BorderRadius <= 0)
        {
            graphics.SmoothingMode = SmoothingMode.Default;
            using (var fillBrush = new SolidBrush(fill))
                graphics.FillRectangle(fillBrush, ClientRectangle);

            using (var borderBrush = new SolidBrush(focused ? focus : border))
                GraphicsHelper.DrawRoundedRectangle(graphics, borderBrush, ClientRectangle, focused ? Math.Max(1, BorderThickness) : BorderThickness, BorderDashStyle);
        }
        else
        {
            // The path helper is given BorderRadius * 2, so a radius of 6 passes 12, and Edges
            // controls which corners are rounded.
            GraphicsPath path = GraphicsHelper.GetRoundedRectPath(GraphicsHelper.ExpandRectangleFToPan(ClientRectangle), BorderRadius * 2, Edges);

            graphics.SmoothingMode = SmoothingMode.AntiAlias;
            using (var fillBrush = new SolidBrush(fill))
                graphics.FillPath(fillBrush, path);
            // The path is only needed for the fill, so it is disposed before the border is drawn
            // with its own call.
            path.Dispose();

            using (var borderBrush = new SolidBrush(focused ? focus : border))
                GraphicsHelper.DrawRoundedRectangle(graphics, borderBrush, ClientRectangle, BorderRadius, focused ? Math.Max(1, BorderThickness) : BorderThickness, BorderDashStyle, Edges);
        }

        if (ShowText)
        {
            // The alignment follows RightToLeft, so that a Left TextAlign can change sides in a
            // right-to-left layout, and the text is placed inside Padding in the colour chosen
            // above.
            GraphicsHelper.DrawText(this, graphics, Text, Font, fore, ClientRectangle, GraphicsHelper.GetCorrectCenterAlign(GraphicsHelper.GetCorrectHorizontalAlignment(RightToLeft, TextAlign)), true, Padding, true);
        }

        // The base call comes after the drawing, so Paint event handlers draw on top of the
        // button.
        base.OnPaint(e);
    }

    private void InitializeComponent()
    {
        SuspendLayout();
        EnabledChanged += new EventHandler(HandleEnabledChanged);
        ResumeLayout(false);
    }

    private void HandleEnabledChanged(object sender, EventArgs e)
    {
        // Enabled decides between the normal and disabled colours in OnPaint, so a change needs a
        // repaint.
        Invalidate();
    }
}
