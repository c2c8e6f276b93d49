/*
 * Turns content-alignment values into text-rendering flags and string alignments, draws padded
 * text with either GDI+ or the text renderer, builds and strokes rectangle outlines with
 * per-corner rounding, and blends colors by percentage. Alignment values are tested against bit
 * masks that group the nine ContentAlignment cells by row or column. The alignment helpers feed
 * DrawText, and GetRoundedRectPath's integer overload insets the rectangle for the pen width
 * before the float overload traces the corner arcs. Every method is static and stateless apart
 * from the shared UseDoubleBuffering switch.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;


using Guna.UI2.WinForms.Suite;

namespace Guna.UI2.WinForms.Helpers
{
    internal class GraphicsHelper
    {
        /// <summary>
        /// Static and mutable, true by default; one assignment changes the value for every reader
        /// in the process.
        /// </summary>
        internal static bool UseDoubleBuffering = true;

        /// <summary>
        /// ContentAlignment is a flags enum with one bit per cell, so each mask matches one column
        /// or row and a nonzero AND tests membership.
        /// </summary>
        private static readonly ContentAlignment anyRight = ContentAlignment.TopRight | ContentAlignment.MiddleRight | ContentAlignment.BottomRight;
        private static readonly ContentAlignment anyBottom = ContentAlignment.BottomLeft | ContentAlignment.BottomCenter | ContentAlignment.BottomRight;
        private static readonly ContentAlignment anyCenter = ContentAlignment.TopCenter | ContentAlignment.MiddleCenter | ContentAlignment.BottomCenter;
        private static readonly ContentAlignment anyMiddle = ContentAlignment.MiddleLeft | ContentAlignment.MiddleCenter | ContentAlignment.MiddleRight;


        internal static TextFormatFlags GetTextFormatFlags(Control ctrl, ContentAlignment alignment, bool useEllipsis, bool hidePrefix)
        {
            // Alignment comes first; right-to-left, ellipsis and prefix flags are then ORed in,
            // and TextBoxControl with WordBreak is added on every call.
            TextFormatFlags flags = GetTextFormatFlags(alignment);
            if (ctrl.RightToLeft == RightToLeft.Yes)
                flags |= TextFormatFlags.RightToLeft;
            if (useEllipsis)
                flags |= TextFormatFlags.EndEllipsis;
            if (hidePrefix)
                flags |= TextFormatFlags.NoPrefix;
            flags |= TextFormatFlags.TextBoxControl | TextFormatFlags.WordBreak;

            return flags;
        }

        internal static TextFormatFlags GetTextFormatFlags(ContentAlignment alignment)
        {
            // Default is zero, so the result is just the OR of the vertical and horizontal parts.
            return TextFormatFlags.Default | GetVerticalFlags(alignment) | GetHorizontalFlags(alignment);
        }


        internal static StringAlignment TranslateAlignmentForGDI(ContentAlignment alignment)
        {
            StringAlignment sFormatAlign = 0;

            // Right is tested before center, so a value with bits in both columns resolves to Far;
            // anything else, including zero, falls to Near.
            if ((alignment & anyRight) != 0)
            {
                sFormatAlign = StringAlignment.Far;
            }
            else if ((alignment & anyCenter) != 0)
            {
                sFormatAlign = StringAlignment.Center;
            }
            else
            {
                sFormatAlign = StringAlignment.Near;
            }

            return sFormatAlign;
        }

        internal static TextFormatFlags GetVerticalFlags(ContentAlignment alignment)
        {
            TextFormatFlags verticalAlignment = 0;

            // Bottom wins over middle and top. Default and Top are both zero, so a top row and an
            // unmatched value give the same result.
            if ((alignment & anyBottom) != 0)
            {
                verticalAlignment = TextFormatFlags.Bottom;
            }
            else if ((alignment & anyMiddle) != 0)
            {
                verticalAlignment = TextFormatFlags.VerticalCenter;
            }
            else if ((alignment & (ContentAlignment.TopRight | ContentAlignment.TopCenter | ContentAlignment.TopLeft)) != 0)
            {
                verticalAlignment = TextFormatFlags.Default;
            }

            return verticalAlignment;
        }

        internal static StringAlignment TranslateVerticalAlignmentForGDI(ContentAlignment alignment)
        {
            // StringAlignment's zero value is Near, so a value matching no row also reads as top.
            StringAlignment verticalAlignment = 0;

            if ((alignment & anyBottom) != 0)
            {
                verticalAlignment = StringAlignment.Far;
            }
            else if ((alignment & anyMiddle) != 0)
            {
                verticalAlignment = StringAlignment.Center;
            }
            else if ((alignment & (ContentAlignment.TopRight | ContentAlignment.TopCenter | ContentAlignment.TopLeft)) != 0)
            {
                verticalAlignment = StringAlignment.Near;
            }

            return verticalAlignment;
        }

        internal static TextFormatFlags GetHorizontalFlags(ContentAlignment alignment)
        {
            TextFormatFlags horizontalAlignment = 0;

            // Left and the unmatched case both return zero, which the text renderer treats as
            // left-aligned.
            if ((alignment & anyRight) != 0)
            {
                horizontalAlignment = TextFormatFlags.Right;
            }
            else if ((alignment & (ContentAlignment.MiddleCenter | ContentAlignment.BottomCenter | ContentAlignment.TopCenter)) != 0)
            {
                horizontalAlignment = TextFormatFlags.HorizontalCenter;
            }
            else if ((alignment & (ContentAlignment.MiddleLeft | ContentAlignment.BottomLeft | ContentAlignment.TopLeft)) != 0)
            {
                horizontalAlignment = TextFormatFlags.Default;
            }

            return horizontalAlignment;
        }


        internal static void DrawText(Control ctrl, Graphics g, String text, Font font, Color color, Rectangle entry,
            StringAlignment textAlignment, bool WindowsTypeMargin, Padding p, bool useGDI = false)
        {
            ContentAlignment textAlign = ContentAlignment.MiddleCenter;
            // The inset depends only on useGDI: 10 pixels per side horizontally and 2 vertically
            // when set, 3 on every side otherwise. For example, a 100x30 entry with zero padding
            // becomes 94x24 at offset (3,3).
            var bounds = entry;

            if (useGDI)
            {
                bounds.X += (p.Left + 10);
                bounds.Y += (p.Top + 2);
                bounds.Width -= (p.Left + p.Right + 20);
                bounds.Height -= (p.Bottom + p.Top + 4);
            }
            else
            {
                bounds.X += (p.Left + 3);
                bounds.Y += (p.Top + 3);
                bounds.Width -= (p.Left + p.Right + 6);
                bounds.Height -= (p.Bottom + p.Top + 6);
            }

            // WindowsTypeMargin, not useGDI, picks the renderer: false uses Graphics.DrawString,
            // true uses TextRenderer.
            if (!WindowsTypeMargin)
            {
                // LineLimit drops any line that would be only partly visible, and lines are always
                // centered vertically.
                using (var brush = new SolidBrush(color))
                using (var format = new StringFormat
                {
                    FormatFlags = StringFormatFlags.LineLimit,
                    Alignment = textAlignment,
                    LineAlignment = StringAlignment.Center
                })
                {
                    g.DrawString(text, font, brush, bounds, format);
                }
                return;
            }

            // Only the horizontal position carries over; the row is always Middle, and any value
            // outside the three cases keeps MiddleCenter.
            switch (textAlignment)
            {
                case StringAlignment.Near:
                    textAlign = ContentAlignment.MiddleLeft;
                    break;
                case StringAlignment.Center:
                    textAlign = ContentAlignment.MiddleCenter;
                    break;
                case StringAlignment.Far:
                    textAlign = ContentAlignment.MiddleRight;
                    break;
            }
            // Ellipsis is off and prefix is hidden, so an ampersand is drawn literally.
            TextRenderer.DrawText(g, text, font, bounds, color, GetTextFormatFlags(ctrl, textAlign, false, true));
        }

        internal static RectangleF ExpandRectangleFToPan(RectangleF rct)
        {
            // The origin stays put and both sides shrink by one, which keeps a one-pixel pen
            // stroke on the right and bottom inside the original area.
            return new RectangleF(rct.X, rct.Y, rct.Width - 1, rct.Height - 1);
        }


        /// <summary>
        /// val is the arc diameter, not the radius. The four arcs run clockwise from the top left,
        /// and AddArc joins each arc to the previous one with a straight edge.
        /// </summary>
        internal static GraphicsPath GetRoundedRectPath(RectangleF source, float val, CustomizableEdges e)
        {
            var rect = source;
            var path = new GraphicsPath();
            // Nudges the left edge out by a tenth of a pixel before any arc is placed.
            rect.X -= 0.1f;

            if (e == null)
            {
                path.AddArc(rect.X, rect.Y, val, val, 180, 90);
                path.AddArc(rect.X + rect.Width - val, rect.Y, val, val, 270, 90);
                path.AddArc(rect.X + rect.Width - val, rect.Y + rect.Height - val, val, val, 0, 90);
                path.AddArc(rect.X, rect.Y + rect.Height - val, val, val, 90, 90);
                // CloseAllFigures adds the left edge from the bottom-left arc back to the start.
                path.CloseAllFigures();
                return path;
            }

            if (e.RadiusTopLeft)
            {
                path.AddArc(rect.X, rect.Y, val, val, 180, 90);
            }
            else
            {
                // A corner without rounding still gets a 1x1 arc, so the path keeps four arc
                // segments and the corner looks square.
                path.AddArc(rect.X, rect.Y, 1, 1, 180, 90);
            }
            if (e.RadiusTopRight)
            {
                path.AddArc(rect.X + rect.Width - val, rect.Y, val, val, 270, 90);
            }
            else
            {
                path.AddArc(rect.X + rect.Width - 1, rect.Y, 1, 1, 270, 90);
            }
            if (e.RadiusBottomRight)
            {
                path.AddArc(rect.X + rect.Width - val, rect.Y + rect.Height - val, val, val, 0, 90);
            }
            else
            {
                path.AddArc(rect.X + rect.Width - 1, rect.Y + rect.Height - 1, 1, 1, 0, 90);
            }
            if (e.RadiusBottomLeft)
            {
                path.AddArc(rect.X, rect.Y + rect.Height - val, val, val, 90, 90);
            }
            else
            {
                path.AddArc(rect.X, rect.Y + rect.Height - 1, 1, 1, 90, 90);
            }
            path.CloseAllFigures();
            return path;
        }

        internal static void DrawRoundedRectangle(Graphics g, Brush flatColor, Rectangle rect, int borderSize, DashStyle dShape = DashStyle.Solid)
        {
            if (borderSize < 1)
                return;
            using (var pen = new Pen(flatColor, borderSize))
            using (var path = new GraphicsPath())
            {
                pen.DashStyle = dShape;
                var rectangle = new RectangleF(rect.X, rect.Y, rect.Width, rect.Height);
                float num = borderSize / 2f;
                // The stroke is centered on the path. With borderSize 4 on a 50x20 rectangle, the
                // path becomes (2,2,46,16) and the stroke spans 0..4 and 46..50. A width of 1
                // needs no shift because shrinking by one already keeps the stroke inside.
                if (borderSize > 1)
                {
                    rectangle.X += num;
                    rectangle.Y += num;
                }
                rectangle.Width -= borderSize;
                rectangle.Height -= borderSize;
                path.AddRectangle(rectangle);
                g.DrawPath(pen, path);
            }
        }

        internal static void DrawRoundedRectangle(Graphics g, Brush flatColor, Rectangle r, int radius, int borderSize, DashStyle dShape = DashStyle.Solid, CustomizableEdges e = null)
        {
            if (borderSize < 1)
                return;
            // Both the path and the pen are disposed when the using block ends.
            using (var roundedRectPath = GetRoundedRectPath(r, radius, borderSize, e))
            using (var pen = new Pen(flatColor, borderSize))
            {
                pen.DashStyle = dShape;
                g.DrawPath(pen, roundedRectPath);
            }
        }

        internal static GraphicsPath GetRoundedRectPath(Rectangle r, float radius, float borderSize, CustomizableEdges e)
        {
            var rectangle = new RectangleF(r.X, r.Y, r.Width, r.Height);
            // Taking one off width and height keeps the right and bottom strokes inside the
            // control bounds.
            rectangle.Width -= 1;
            rectangle.Height -= 1;

            // A one-pixel border needs no inset, and the diameter is the full radius*2.
            if (borderSize == 1)
                return GetRoundedRectPath(rectangle, radius * 2, e);

            // Wider borders are inset by half their width on each side. For example, r
            // (0,0,100,40), radius 10 and border 4 give (2,2,95,35) with diameter 19. A border of
            // 0 also reaches this branch, so the diameter becomes radius*2-1.
            float num = borderSize / 2f;
            rectangle.X += num;
            rectangle.Y += num;
            rectangle.Width -= borderSize;
            rectangle.Height -= borderSize;
            return GetRoundedRectPath(rectangle, radius * 2 - 1, e);
        }


        internal static HorizontalAlignment GetCorrectHorizontalAlignment(RightToLeft rtl, HorizontalAlignment ha)
        {
            var result = ha;

            if (rtl == RightToLeft.Yes)
            {
                // Both checks read the original ha rather than result, so a Left turned into Right
                // is not turned back.
                if (ha == HorizontalAlignment.Left)
                {
                    result = HorizontalAlignment.Right;
                }

                if (ha == HorizontalAlignment.Right)
                {
                    result = HorizontalAlignment.Left;
                }
            }

            return result;
        }


        internal static StringAlignment GetCorrectCenterAlign(HorizontalAlignment a)
        {
            switch (a)
            {
                case HorizontalAlignment.Center:
                    return StringAlignment.Center;
                case HorizontalAlignment.Left:
                    return StringAlignment.Near;
                case HorizontalAlignment.Right:
                    return StringAlignment.Far;
            }
            // Only reached for values outside the three named members; the number is cast as it
            // stands.
            return (StringAlignment)a;
        }

        internal static Color GetColorBlend(Color color, Color colorForLight, Color colorForDark, int value)
        {
            // 382 is about half the maximum sum of 765. Lighter colors move toward colorForLight
            // and darker ones toward colorForDark; white (765) counts as light.
            return checked(color.R + color.G + color.B) >= 382 ? GetColorByPercentage(value, color, colorForLight) : GetColorByPercentage(value, color, colorForDark);
        }


        internal static Color GetColorByPercentage(int value, Color colorA, Color colorB)
        {
            // Equal colors are returned unchanged, whatever the percentage.
            if (colorA == colorB)
                return colorA;
            // Below 100 percent, a Transparent endpoint becomes Empty, so it fades with zero color
            // channels. At 100 the result is colorB's own channels.
            if (value < 100)
            {
                if (colorA == Color.Transparent)
                    colorA = Color.Empty;
                if (colorB == Color.Transparent)
                    colorB = Color.Empty;
            }
            int a1 = colorA.A;
            int r1 = colorA.R;
            int g1 = colorA.G;
            int b1 = colorA.B;

            int a2 = colorB.A;
            int r2 = colorB.R;
            int g2 = colorB.G;
            int b2 = colorB.B;

            // Each channel is a1 + (a2 - a1) * value / 100, rounded to even at midpoints. Red to
            // Transparent at 50 gives alpha 127.5, rounded to 128. A value outside 0..100 can push
            // a channel past 0..255, and Color.FromArgb throws in that case.
            var alpha = Math.Round(a1 + checked((a2 - a1) * value) * 0.01, 0);
            var red = Math.Round(r1 + checked((r2 - r1) * value) * 0.01, 0);
            var green = Math.Round(g1 + checked((g2 - g1) * value) * 0.01, 0);
            var blue = Math.Round(b1 + checked((b2 - b1) * value) * 0.01, 0);
            return Color.FromArgb((int)alpha, (int)red, (int)green, (int)blue);
        }

        internal static Color GetOpaqueColorByPercentage(int value, Color ca, Color cb)
        {
            // A missing start color becomes black. A missing target becomes the start color, so
            // the next check returns it unchanged.
            if (ca == Color.Transparent || ca == Color.Empty)
                ca = Color.Black;
            if (cb == Color.Transparent || cb == Color.Empty)
                cb = ca;
            if (ca == cb)
                return ca;
            var r = ca.R;
            var g = ca.G;
            var b = ca.B;
            var r1 = cb.R;
            var g1 = cb.G;
            var b1 = cb.B;
            // Same interpolation as GetColorByPercentage but for RGB only: black to white at 25
            // gives 63.75, rounded to 64.
            var red = Math.Round(r + checked((r1 - r) * value) * 0.01, 0);
            var green = Math.Round(g + checked((g1 - g) * value) * 0.01, 0);
            var blue = Math.Round(b + checked((b1 - b) * value) * 0.01, 0);
            // Alpha is always 255, and both inputs' alpha values are ignored.
            return Color.FromArgb(255, (int)red, (int)green, (int)blue);
        }
    }
}
