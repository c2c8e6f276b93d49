/*
 * Draws a check box by hand. OnPaint clears to BackColor, then fills and borders a BoxSize square
 * in the checked or unchecked colours. When Checked, it overlays a tick bitmap and then draws Text
 * beside the box. Rounded corners and per-edge shaping apply only when BorderRadius is above zero.
 * The tick comes from one of two bitmap builders, chosen by BoxSize, and each returns a new bitmap
 * that OnPaint disposes after drawing. The colour, border and size properties only store their
 * values, which are read afresh on every paint.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using Guna.UI2.WinForms.Helpers;
using Guna.UI2.WinForms.Suite;

[ToolboxItem(true)]
internal class ThemedCheckBox : CheckBox
{
    int _boxSize = 17;
    int _borderRadius;
    int _borderThickness;
    DashStyle _borderDashStyle;
    Color _checkMarkColor = Color.White;
    Color _uncheckedFillColor = Color.White;
    Color _checkedFillColor = Color.DodgerBlue;
    Color _uncheckedBorderColor;
    Color _checkedBorderColor = Color.White;
    CustomizableEdges _customizableEdges = new CustomizableEdges();
    
    public ThemedCheckBox()
    {
        SetStyle(ControlStyles.UserPaint | ControlStyles.ResizeRedraw | ControlStyles.Selectable | ControlStyles.UserMouse | ControlStyles.SupportsTransparentBackColor | ControlStyles.OptimizedDoubleBuffer | ControlStyles.AllPaintingInWmPaint, true);
        DoubleBuffered = true;
        Size = new Size(111, 17);
    }

    /// <summary>
    /// Builds a width by height bitmap holding a two-stroke tick drawn with a round-capped 2 pixel
    /// pen; the caller owns and disposes the returned bitmap.
    /// </summary>
    private Bitmap CreateCheckMark(Color color, int width, int height)
    {
        var bitmap = new Bitmap(width, height);
        var graphics = Graphics.FromImage(bitmap);
        graphics.SmoothingMode = SmoothingMode.HighQuality;

        var margin = 1;
        var offset = 2;
        var bounds = new Rectangle(margin, margin, width - margin * 2, height - margin * 2);
        // The three points are derived from a 1 pixel inset. For a 17 pixel box, bounds is (1, 1,
        // 15, 15), giving bottomPoint (8, 11), leftPoint (5, 8) and rightPoint (13, 7); integer
        // division and the int casts truncate each coordinate.
        var bottomPoint = new Point(bounds.Left + bounds.Width / 2, (int)(bounds.Bottom - bounds.Bottom / 2 + bounds.Bottom * 0.25) - 1);

        var leftPoint = new Point((int)(bounds.Width - bounds.Width * 0.5 - bounds.Width * 0.25) + offset, bounds.Top + bounds.Height / 2 + offset - 2);
        var rightPoint = new Point((int)(bounds.Right - bounds.Width * 0.2) - offset + 2, (int)(bounds.Top + bounds.Height * 0.2) + offset + 1);

        using (var pen = new Pen(color, 2))
        {
            pen.EndCap = LineCap.Round;
            pen.StartCap = LineCap.Round;
            var points = new Point[]
            {
                bottomPoint,
                leftPoint,
                bottomPoint,
                rightPoint
            };
            // DrawLines joins consecutive points, so the order bottom, left, bottom, right draws
            // the left stroke out and back, then the right stroke, both meeting at bottomPoint.
            graphics.DrawLines(pen, points);
        }
        graphics.Dispose();
        return bitmap;
    }
    
    /// <summary>
    /// Builds a BoxSize square bitmap holding a three-point tick in CheckMarkColor. BoxSize must be
    /// positive, since a Bitmap cannot be created with a zero or negative size.
    /// </summary>
    private Bitmap CreateSmallCheckMark()
    {
        var bitmap = new Bitmap(BoxSize, BoxSize);

        Graphics graphics = null;
        Pen pen = null;
        Point[] points = null;

        graphics = Graphics.FromImage(bitmap);

        pen = new Pen(CheckMarkColor, 2);

        var bounds = new Rectangle(0, 0, BoxSize, BoxSize);
        // The inner square is half the box's size and centred. For a 12 pixel box it is
        // (3, 3, 6, 6).
        var inner = checked(new Rectangle((int)Math.Round(bounds.X + bounds.Width / 4d), (int)Math.Round(bounds.Y + bounds.Height / 4d), bounds.Width / 2, bounds.Height / 2));

        // For a 12 pixel box the points are (2, 6), (5, 8) and (9, 3): a short stroke down to the
        // lower middle, then a longer one up to the inner square's top right. The checked blocks
        // throw OverflowException instead of wrapping.
        points = checked(new Point[]
        {
            new Point(inner.X - 1, inner.Y + inner.Height / 2),
            new Point(inner.X + inner.Width / 2 - 1, inner.Y + inner.Height - 1),
            new Point(inner.X + inner.Width, inner.Y)
        });

        graphics.SmoothingMode = SmoothingMode.HighQuality;

        // The loop draws one segment per adjacent pair, from index 0 up to Length - 2, so three
        // points give two lines.
        var lastIndex = checked(points.Length - 2);
        var index = 0;

        while (true)
        {
            if (index > lastIndex)
                break;
            graphics.DrawLine(pen, points[index], points[checked(index + 1)]);
            index = checked(index + 1);
        }

        pen.Dispose();
        graphics.Dispose();
        return bitmap;
    }

    public Color CheckMarkColor
    {
        get { return _checkMarkColor; }
        set { _checkMarkColor = value; }
    }

    public Color UncheckedFillColor
    {
        get { return _uncheckedFillColor; }
        set { _uncheckedFillColor = value; }
    }

    public Color CheckedFillColor
    {
        get { return _checkedFillColor; }
        set { _checkedFillColor = value; }
   }

    public Color UncheckedBorderColor
    {
        get { return _uncheckedBorderColor; }
        set { _uncheckedBorderColor = value; }
    }

    public Color CheckedBorderColor
    {
        get { return _checkedBorderColor; }
        set { _checkedBorderColor = value; }
    }

    public int BorderRadius
    {
        get { return _borderRadius; }
        set { _borderRadius = value; }
    }

    public int BorderThickness
    {
        get { return _borderThickness; }
        set { _borderThickness = value; }
    }

    public CustomizableEdges CustomizableEdges
    {
        get { return _customizableEdges; }
        set { _customizableEdges = value; }
    }

    public virtual DashStyle BorderDashStyle
    {
        get { return _borderDashStyle; }
        set { _borderDashStyle = value; }
    }

    /// <summary>
    /// Kept for the designer; the check box draws no shadow.
    /// </summary>
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
    public Guna.UI2.WinForms.Suite.ShadowDecoration ShadowDecoration { get; set; } = new Guna.UI2.WinForms.Suite.ShadowDecoration();

    public int BoxSize
    {
        get { return _boxSize; }
        set { _boxSize = value; }
    }

    protected override void OnPaint(PaintEventArgs e)
    {
        // Integer halves centre the box vertically. With Height 17 and BoxSize 17, boxTop is 8 - 8
        // = 0 and the box below is (0, 1, 15, 15).
        var boxTop = (Height / 2) - (BoxSize / 2);

        Color fillColor;
        Color borderColor;

        var graphics = e.Graphics;
        graphics.Clear(BackColor);

        var box = new Rectangle(0, boxTop + 1, BoxSize - 2, BoxSize - 2);
        fillColor = UncheckedFillColor;
        borderColor = UncheckedBorderColor;
        // Checked picks fill and border colours together, so the two switch as a pair.
        if (Checked) { fillColor = CheckedFillColor; borderColor = CheckedBorderColor; }

        // With a radius, the fill path is built with BorderRadius * 2 and anti-aliasing, while the
        // border call receives BorderRadius itself. Without one, default smoothing is used and
        // CustomizableEdges is not passed.
        if (BorderRadius > 0)
        {
            var path = GraphicsHelper.GetRoundedRectPath(GraphicsHelper.ExpandRectangleFToPan(box), BorderRadius * 2, CustomizableEdges);
            graphics.SmoothingMode = SmoothingMode.AntiAlias;
            graphics.FillPath(new SolidBrush(fillColor), path);
            GraphicsHelper.DrawRoundedRectangle(graphics, new SolidBrush(borderColor), box, BorderRadius, BorderThickness, BorderDashStyle, CustomizableEdges);
        }
        else
        {
            graphics.SmoothingMode = SmoothingMode.Default;
            graphics.FillRectangle(new SolidBrush(fillColor), box);
            GraphicsHelper.DrawRoundedRectangle(graphics, new SolidBrush(borderColor), box, BorderThickness, BorderDashStyle);
        }

        if (Checked)
        {
            // Boxes under 16 pixels use the three-point mark, larger boxes the drawn tick; both are
            // sized to BoxSize.
            if (BoxSize < 16)
                using (var mark = this.CreateSmallCheckMark())
                    graphics.DrawImageUnscaledAndClipped(mark, new Rectangle(-1, boxTop - 1, BoxSize, BoxSize));
            else
                using (var mark = this.CreateCheckMark(CheckMarkColor, BoxSize, BoxSize))
                    graphics.DrawImageUnscaledAndClipped(mark, new Rectangle(-2, boxTop - 1, BoxSize, BoxSize));
        }

        // The text rectangle starts at x = BoxSize - 10, which is 7 for the default 17 pixel box.
        // It spans the full width and is 2 pixels taller than the control. Left alignment is
        // passed through the helpers together with RightToLeft.
        GraphicsHelper.DrawText(this, graphics, this.Text, this.Font, ForeColor, new Rectangle(BoxSize - 10, -1, this.Width, this.Height + 2), GraphicsHelper.GetCorrectCenterAlign(GraphicsHelper.GetCorrectHorizontalAlignment(RightToLeft, HorizontalAlignment.Left)), true, Padding, true);
    }
}
