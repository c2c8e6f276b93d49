/*
 * Static drawing helpers for WinForms: they build rounded-rectangle GraphicsPaths and use them to
 * fill, outline or border shapes on a Graphics. CreateRoundedPath is the core. It first nudges the
 * rectangle according to a PathMode, then joins four corner arcs. The fill, draw and border-bitmap
 * helpers all build on it, and ScaleRadius adapts a corner value when the size of a shape changes.
 * Most painting helpers save the caller's SmoothingMode, switch to anti-aliasing for curves and
 * restore the old mode before returning.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

internal static class Extensions
{
    /// <summary>
    /// Selects the rectangle tweak CreateRoundedPath applies before building arcs: None leaves it
    /// alone, Fill uses AdjustForAntiAlias, Border insets by the border thickness through
    /// AdjustForBorder.
    /// </summary>
    public enum PathMode
    {
        None = 0,
        Fill = 1,
        Border = 2
    }

    /// <summary>
    /// The bounds come before the value; the method does not check that min is at most max.
    /// </summary>
    private static float Clamp(float min, float max, float value)
    {
        if (value < min)
            return min;
        if (value > max)
            return max;
        return value;
    }

    private static float ToPercentage(float value, float total)
    {
        return (float)(double)(value * 100f / total);
    }

    private static float FromPercentage(float percent, float total)
    {
        return (float)(double)(percent * total / 100f);
    }

    /// <summary>
    /// Rescales a corner value in proportion to the shorter side of each size. For example, radius
    /// 10 with source 100x50 and target 200x80 gives sourceMin 50 and targetMin 80; 10 is 20% of
    /// 50, and 20% of 80 is 16, which is clamped to [2, 80] and returned as 16. A zero or negative
    /// radius comes back unchanged, and the final cast truncates any fraction.
    /// </summary>
    internal static int ScaleRadius(this int radius, SizeF targetSize, SizeF sourceSize)
    {
        float result = radius;
        if (radius <= 0)
            return radius;

        float targetMin;
        if (targetSize.Height < targetSize.Width)
            targetMin = targetSize.Height;
        else
            targetMin = targetSize.Width;

        float sourceMin;
        if (sourceSize.Height < sourceSize.Width)
            sourceMin = sourceSize.Height;
        else
            sourceMin = sourceSize.Width;

        // A zero sourceMin makes this division by zero yield infinity rather than throw, and Clamp
        // then caps it at targetMin when targetMin is positive.
        result = ToPercentage(result, sourceMin);
        result = FromPercentage(result, targetMin);
        result = Clamp(2, targetMin, result);
        return (int)result;
    }

    internal static GraphicsPath CreateRoundedRectangle(RectangleF rect, int radius, PathMode mode = PathMode.None, float borderThickness = 0)
    {
        return CreateRoundedPath(rect, radius, radius, radius, radius, mode, borderThickness);
    }

    /// <summary>
    /// The corner values are used as the width and height of each arc's bounding square, so they
    /// act as diameters: a value of 10 draws a curve of radius 5.
    /// </summary>
    internal static GraphicsPath CreateRoundedPath(RectangleF rect, float topLeft, float topRight, float bottomLeft, float bottomRight, PathMode mode = PathMode.None, float borderThickness = 0)
    {
        // The mode adjustment runs before minSize is measured, so the corner clamp uses the
        // adjusted rectangle.
        if (mode == PathMode.Fill)
            rect = AdjustForAntiAlias(rect);
        else if (mode == PathMode.Border)
            rect = AdjustForBorder(rect, borderThickness);

        float minSize;
        if (rect.Height < rect.Width)
            minSize = rect.Height;
        else
            minSize = rect.Width;

        // Each corner is held between 2 and the shorter side; at the shorter side the two arcs on
        // that axis meet and the ends become semicircles.
        float topLeftSize = Clamp(2, minSize, topLeft);
        float topRightSize = Clamp(2, minSize, topRight);
        float bottomLeftSize = Clamp(2, minSize, bottomLeft);
        float bottomRightSize = Clamp(2, minSize, bottomRight);

        var path = new GraphicsPath();
        // Callers always get a path object, but it holds no figure when the rectangle is empty or
        // has no positive area.
        if (rect.IsEmpty)
            return path;

        if (rect.Size.Width > 0 && rect.Size.Height > 0)
        {
            // The arcs run clockwise from the top-left corner. GraphicsPath links consecutive arcs
            // with straight segments, and CloseAllFigures adds the final left edge.
            path.AddArc(rect.X, rect.Y, topLeftSize, topLeftSize, 180, 90);
            path.AddArc(rect.X + rect.Width - topRightSize, rect.Y, topRightSize, topRightSize, 270, 90);
            path.AddArc(rect.X + rect.Width - bottomRightSize, rect.Y + rect.Height - bottomRightSize, bottomRightSize, bottomRightSize, 0, 90);
            path.AddArc(rect.X, rect.Y + rect.Height - bottomLeftSize, bottomLeftSize, bottomLeftSize, 90, 90);
            path.CloseAllFigures();
        }

        return path;
    }

    /// <summary>
    /// Fills the rounded shape, then draws a border image of exactly the rectangle's size at its
    /// top-left corner over the fill.
    /// </summary>
    internal static void FillRoundedRectangleWithBorder(this Graphics graphics, Brush brush, Rectangle rect, int radius, Padding border, Brush borderBrush)
    {
        SmoothingMode oldMode = graphics.SmoothingMode;
        FillRoundedRectangle(graphics, brush, rect, radius);

        // -1 is accepted as well as a positive uniform value; any other uneven Padding skips the
        // border overlay entirely. An empty rect has nothing to border, as the fill above.
        if ((border.All > 0 || border.All == -1) && rect.Width > 0 && rect.Height > 0)
        {
            // The bitmap is temporary and is disposed right after it is drawn.
            using (Bitmap borderImage = CreateBorderBitmap(rect.Size, border, radius, borderBrush))
            {
                graphics.DrawImage(borderImage, rect.Location);
            }
        }

        graphics.SmoothingMode = oldMode;
    }

    /// <summary>
    /// Returns a new bitmap that the caller owns and must dispose; pixels outside the drawn strips
    /// stay transparent. The top and bottom strips run between the left and right widths, so
    /// corners are not painted twice. For example, size 100x40 with border 2 on every side gives a
    /// top strip at (2, 0, 96, 2) and a left strip at (0, 0, 2, 40).
    /// </summary>
    internal static Bitmap CreateBorderBitmap(Size size, Padding border, int radius, Brush brush)
    {
        var bitmap = new Bitmap(size.Width, size.Height);
        // With square corners the strips are painted straight onto the result.
        if (radius == 0)
        {
            using (Graphics graphics = Graphics.FromImage(bitmap))
            {
                Rectangle side = Rectangle.Empty;
                if (border.Top > 0)
                {
                    side = new Rectangle(border.Left, 0, size.Width - border.Horizontal, border.Top);
                    graphics.FillRectangle(brush, side);
                }

                if (border.Bottom > 0)
                {
                    side = new Rectangle(border.Left, size.Height - border.Bottom, size.Width - border.Horizontal, border.Bottom);
                    graphics.FillRectangle(brush, side);
                }

                if (border.Left > 0)
                {
                    side = new Rectangle(0, 0, border.Left, size.Height);
                    graphics.FillRectangle(brush, side);
                }

                if (border.Right > 0)
                {
                    side = new Rectangle(size.Width - border.Right, 0, border.Right, size.Height);
                    graphics.FillRectangle(brush, side);
                }
            }

            return bitmap;
        }

        // With rounded corners the strips are painted into a second bitmap. That bitmap then
        // serves as a texture for filling the rounded path, so the strips are cut to the curved
        // outline. The texture has the same size as the result and tiles from the origin, so each
        // strip keeps its own position.
        using (Graphics graphics = Graphics.FromImage(bitmap))
        {
            graphics.SmoothingMode = SmoothingMode.AntiAlias;
            using (GraphicsPath path = CreateRoundedRectangle(new Rectangle(0, 0, size.Width, size.Height), radius, PathMode.Fill))
            using (var sides = new Bitmap(size.Width, size.Height))
            {
                using (Graphics sidesGraphics = Graphics.FromImage(sides))
                {
                    Rectangle side = Rectangle.Empty;
                    if (border.Top > 0)
                    {
                        side = new Rectangle(border.Left, 0, size.Width - border.Horizontal, border.Top);
                        sidesGraphics.FillRectangle(brush, side);
                    }

                    if (border.Bottom > 0)
                    {
                        side = new Rectangle(border.Left, size.Height - border.Bottom, size.Width - border.Horizontal, border.Bottom);
                        sidesGraphics.FillRectangle(brush, side);
                    }

                    if (border.Left > 0)
                    {
                        side = new Rectangle(0, 0, border.Left, size.Height);
                        sidesGraphics.FillRectangle(brush, side);
                    }

                    if (border.Right > 0)
                    {
                        side = new Rectangle(size.Width - border.Right, 0, border.Right, size.Height);
                        sidesGraphics.FillRectangle(brush, side);
                    }
                }

                // Padding.All returns -1 when the four sides differ, so uneven borders pass this
                // test. An all-zero border paints nothing and leaves the bitmap fully transparent.
                if (border.All > 0 || border.All == -1)
                {
                    using (var textureBrush = new TextureBrush(sides))
                    {
                        graphics.FillPath(textureBrush, path);
                    }
                }
            }
        }

        return bitmap;
    }

    /// <summary>
    /// Returns before touching SmoothingMode when the rectangle has no positive area. Otherwise the
    /// width and height are cut by one before filling.
    /// </summary>
    public static void FillRoundedRectangle(this Graphics graphics, Brush brush, RectangleF rect, int radius)
    {
        SmoothingMode oldMode = graphics.SmoothingMode;
        if (rect.Width <= 0 || rect.Height <= 0)
            return;

        rect = ShrinkByOne(rect);
        if (radius > 0)
        {
            // The circle test runs on the already shrunk rectangle. For example, a 20x20 rect
            // becomes 19x19, and a radius of 19 or more then fills an ellipse shrunk once more, to
            // 18x18.
            bool isCircle = rect.Width == rect.Height && radius >= rect.Width;
            graphics.SmoothingMode = SmoothingMode.AntiAlias;
            if (isCircle)
            {
                rect = ShrinkByOne(rect);
                graphics.FillEllipse(brush, rect);
            }
            else
            {
                using (GraphicsPath path = CreateRoundedRectangle(rect, radius, PathMode.Fill))
                {
                    graphics.FillPath(brush, path);
                }
            }
        }
        else
        {
            // Square corners are filled without anti-aliasing, so straight edges are not blended.
            graphics.SmoothingMode = SmoothingMode.Default;
            graphics.FillRectangle(brush, rect);
        }

        graphics.SmoothingMode = oldMode;
    }

    /// <summary>
    /// Moves the rectangle up-left by 0.3 and trims 0.5 from its size: (0, 0, 10, 10) becomes
    /// (-0.3, -0.3, 9.5, 9.5).
    /// </summary>
    private static RectangleF AdjustForAntiAlias(RectangleF rect)
    {
        rect.X -= 0.3f;
        rect.Y -= 0.3f;
        rect.Width -= 0.5f;
        rect.Height -= 0.5f;
        return rect;
    }

    private static RectangleF ShrinkByOne(RectangleF rect)
    {
        rect.Width -= 1;
        rect.Height -= 1;
        return rect;
    }

    /// <summary>
    /// A pen strokes centred on the outline, so for thicknesses above 1 the rectangle is moved in
    /// by about half the thickness and shrunk by the full thickness. Thickness 4 gives X + 1.5, Y +
    /// 1.3, width - 4 and height - 4.
    /// </summary>
    private static RectangleF AdjustForPen(RectangleF rect, int thickness)
    {
        if (thickness > 1)
        {
            rect.X += thickness / 2f - 0.5f;
            rect.Y += thickness / 2f - 0.7f;
            rect.Width -= thickness;
            rect.Height -= thickness;
        }
        else
        {
            rect.Width -= 1;
            rect.Height -= 1;
        }

        return rect;
    }

    /// <summary>
    /// Insets the outline for a stroked rounded path. Thickness 4 on (0, 0, 100, 50) gives (1.8,
    /// 1.75, 95.25, 45.5); thickness 1 only trims one from the width and height.
    /// </summary>
    private static RectangleF AdjustForBorder(RectangleF rect, float thickness)
    {
        if (thickness == 1f)
        {
            rect.Width -= 1f;
            rect.Height -= 1f;
        }
        else if (thickness % 2f == 0)
        {
            float half = thickness / 2f;
            rect.X += half - 0.2f;
            rect.Y += half - 0.25f;
            rect.Width -= thickness + 0.75f;
            rect.Height -= thickness + 0.5f;
        }
        else
        {
            float half = thickness / 2f;
            rect.X += half - 0.2f;
            rect.Y += half - 0.25f;
            rect.Width -= thickness + 0.75f;
            rect.Height -= thickness + 0.5f;
        }

        return rect;
    }

    /// <summary>
    /// Draws nothing when the rectangle has no positive area or the thickness is below 1. Square
    /// corners use an inset pen on the raw rectangle, while rounded corners get their inset from
    /// AdjustForBorder or AdjustForPen instead.
    /// </summary>
    public static void DrawRoundedRectangle(this Graphics graphics, Brush brush, RectangleF rect, int thickness, int radius, DashStyle dashStyle = DashStyle.Solid, DashCap dashCap = DashCap.Flat)
    {
        if (rect.Width <= 0 || rect.Height <= 0)
            return;
        if (thickness < 1)
            return;

        SmoothingMode oldMode = graphics.SmoothingMode;
        using (var pen = new Pen(brush, thickness))
        {
            pen.DashStyle = dashStyle;
            pen.DashCap = dashCap;

            if (radius <= 0)
            {
                pen.Alignment = PenAlignment.Inset;
                graphics.DrawRectangle(pen, rect.X, rect.Y, rect.Width, rect.Height);
            }
            else
            {
                // A half pixel is trimmed before the circle test: 20x20 with radius 20 becomes
                // 19.5x19.5, and because 20 >= 19.5 an ellipse is drawn.
                rect = new RectangleF(rect.X, rect.Y, rect.Width - 0.5f, rect.Height - 0.5f);
                bool isCircle = rect.Width == rect.Height && radius >= rect.Width;
                graphics.SmoothingMode = SmoothingMode.AntiAlias;
                if (isCircle)
                {
                    rect = AdjustForPen(rect, thickness);
                    graphics.DrawEllipse(pen, rect);
                }
                else
                {
                    using (GraphicsPath path = CreateRoundedRectangle(rect, radius, PathMode.Border, thickness))
                    {
                        graphics.DrawPath(pen, path);
                    }
                }
            }

            // The mode is restored inside the using block, before the pen is disposed.
            graphics.SmoothingMode = oldMode;
        }
    }

    /// <summary>
    /// The size is not checked, and the ellipse is drawn one pixel smaller than the rectangle in
    /// each dimension.
    /// </summary>
    public static void FillCircle(Graphics graphics, Brush brush, RectangleF rect)
    {
        SmoothingMode oldMode = graphics.SmoothingMode;
        graphics.SmoothingMode = SmoothingMode.AntiAlias;
        graphics.FillEllipse(brush, ShrinkByOne(rect));
        graphics.SmoothingMode = oldMode;
    }

    /// <summary>
    /// The rectangle is inset through AdjustForPen so that the stroke sits inside it.
    /// </summary>
    public static void DrawCircle(Graphics graphics, Brush brush, RectangleF rect, int thickness, DashStyle dashStyle = DashStyle.Solid)
    {
        SmoothingMode oldMode = graphics.SmoothingMode;
        graphics.SmoothingMode = SmoothingMode.AntiAlias;
        using (var pen = new Pen(brush, thickness))
        {
            pen.DashStyle = dashStyle;
            graphics.DrawEllipse(pen, AdjustForPen(rect, thickness));
        }

        graphics.SmoothingMode = oldMode;
    }

    /// <summary>
    /// Draws a single line across the full width or height of the rectangle, through its middle,
    /// with the given caps and dash style.
    /// </summary>
    public static void DrawCenteredLine(Graphics graphics, Brush brush, Rectangle rect, int thickness, DashStyle dashStyle, Orientation orientation, LineCap startCap, LineCap endCap)
    {
        graphics.SmoothingMode = SmoothingMode.AntiAlias;
        using (var pen = new Pen(brush, thickness))
        {
            pen.StartCap = startCap;
            pen.EndCap = endCap;
            pen.DashStyle = dashStyle;

            if (orientation == Orientation.Horizontal)
            {
                // Integer division rounds the middle down: a height of 5 puts the line at Y + 2.
                int middle = rect.Height / 2;
                graphics.DrawLine(pen, rect.X, middle + rect.Y, rect.Width + rect.X, middle + rect.Y);
            }
            else
            {
                int middle = rect.Width / 2;
                graphics.DrawLine(pen, middle + rect.X, rect.Y, middle + rect.X, rect.Height + rect.Y);
            }
        }
    }
}
