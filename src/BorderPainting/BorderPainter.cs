/*
 * Paints filled shapes with borders (regular polygons or stars, circles, rounded and plain
 * rectangles) and single separator lines into a given rectangle on a caller's Graphics. Each
 * public method sets the smoothing mode, builds its brushes or pen and then paints. The smoothing
 * mode stays set on the Graphics after the call. The polygon path runs from DrawPolygonWithBorder
 * through FillPolygonWithBorder to GetPolygonPoints. For stars, GetStarInnerRatio finds the inner
 * vertex radius on a unit circle with FindIntersection. No state is kept between calls.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

using Guna.UI2.WinForms.Helpers;
using Guna.UI2.WinForms.Suite;

namespace BorderPainting
{
    internal static class BorderPainter
    {
        public static void DrawPolygonWithBorder(Graphics graphics, Color fillColor, Color borderColor, int borderThickness, DashStyle borderStyle, int sides, int star, Rectangle rect)
        {
            graphics.SmoothingMode = SmoothingMode.AntiAlias;
            using (SolidBrush borderBrush = new SolidBrush(borderColor))
            using (SolidBrush fillBrush = new SolidBrush(fillColor))
            {
                FillPolygonWithBorder(graphics, borderBrush, borderThickness, borderStyle, fillBrush, sides, star, rect);
            }
        }

        /// <summary>
        /// Draws one line across the middle of rect. Halving uses integer division, so for a
        /// horizontal rect (10,20,100,9) halfHeight is 4 and the line runs at y=24 from x=10 to
        /// x=110.
        /// </summary>
        public static void DrawSeparator(Graphics graphics, Color color, int thickness, DashStyle dashStyle, Orientation orientation, LineCap startCap, LineCap endCap, Rectangle rect)
        {
            graphics.SmoothingMode = SmoothingMode.AntiAlias;
            using (Pen pen = new Pen(color, thickness))
            {
                pen.StartCap = startCap;
                pen.EndCap = endCap;
                pen.DashStyle = dashStyle;
                switch (orientation)
                {
                    case Orientation.Horizontal:
                        var horizontalBounds = rect;
                        int halfHeight = horizontalBounds.Height / 2;
                        graphics.DrawLine(pen, horizontalBounds.X, halfHeight + horizontalBounds.Y, horizontalBounds.Width + horizontalBounds.X, halfHeight + horizontalBounds.Y);
                        break;

                    case Orientation.Vertical:
                        var verticalBounds = rect;
                        int halfWidth = verticalBounds.Width / 2;
                        graphics.DrawLine(pen, halfWidth + verticalBounds.X, verticalBounds.Y, halfWidth + verticalBounds.X, verticalBounds.Height + verticalBounds.Y);

                        break;
                }
            }
        }

        /// <summary>
        /// The border is drawn first and the ellipse path is filled afterwards, so wherever the two
        /// overlap the fill colour shows.
        /// </summary>
        public static void DrawCircle(Graphics graphics, Color fillColor, Color borderColor, int borderThickness, DashStyle borderStyle, Rectangle rect)
        {
            graphics.SmoothingMode = SmoothingMode.AntiAlias;
            using (GraphicsPath path = new GraphicsPath())
            {
                path.AddEllipse(GraphicsHelper.ExpandRectangleFToPan(rect));
                Extensions.DrawCircle(graphics, new SolidBrush(borderColor), rect, borderThickness, borderStyle);
                graphics.SmoothingMode = SmoothingMode.AntiAlias;
                graphics.FillPath(new SolidBrush(fillColor), path);
            }
        }

        public static void DrawRoundedRectangle(Graphics graphics, Color fillColor, Color borderColor, int borderThickness, DashStyle borderStyle, int radius, CustomizableEdges customizableEdges, Rectangle rect)
        {
            graphics.SmoothingMode = SmoothingMode.AntiAlias;
            // The path helper gets radius * 2, while the border helper below gets radius itself.
            using (GraphicsPath path = GraphicsHelper.GetRoundedRectPath(GraphicsHelper.ExpandRectangleFToPan(rect), radius * 2, customizableEdges))
            {
                GraphicsHelper.DrawRoundedRectangle(graphics, new SolidBrush(borderColor), rect, radius, borderThickness, borderStyle, customizableEdges);
                graphics.FillPath(new SolidBrush(fillColor), path);
            }
        }

        public static void DrawRectangle(Graphics graphics, Color fillColor, Color borderColor, int borderThickness, DashStyle borderStyle, Rectangle rect)
        {
            // Smoothing is turned off here, unlike the other shapes, so the axis-aligned edges
            // stay unblended. The fill goes down first and the border is painted over it.
            graphics.SmoothingMode = SmoothingMode.None;
            using (SolidBrush fillBrush = new SolidBrush(fillColor))
            using (SolidBrush borderBrush = new SolidBrush(borderColor))
            {
                graphics.FillRectangle(fillBrush, rect);
                GraphicsHelper.DrawRoundedRectangle(graphics, borderBrush, rect, borderThickness, borderStyle);
            }
        }

        private static void FillPolygonWithBorder(Graphics graphics, Brush borderBrush, int borderThickness, DashStyle borderStyle, Brush fillBrush, int sides, int star, Rectangle rect)
        {
            // A start angle of -PI/2 puts the first vertex at the top centre. Screen y grows
            // downward, so sin gives -1 and y lands on rect.Y.
            PointF[] points = GetPolygonPoints(-Math.PI / 2, sides, star, rect);
            graphics.FillPolygon(fillBrush, points);
            // A thickness of zero or less leaves the polygon fill only, with no outline.
            if (borderThickness > 0)
            {
                using (Pen borderPen = new Pen(borderBrush, borderThickness))
                {
                    borderPen.DashStyle = borderStyle;
                    graphics.DrawPolygon(borderPen, points);
                }
            }
        }

        /// <summary>
        /// Places vertices on the ellipse inscribed in rect, scaling cos by radiusX and sin by
        /// radiusY. For the non-star case with rect (0,0,100,100) and 4 sides, the points are
        /// (50,0), (100,50), (50,100) and (0,50).
        /// </summary>
        private static PointF[] GetPolygonPoints(double startAngle, int sides, int star, Rectangle rect)
        {
            double angle = startAngle;
            PointF[] points;

            float radiusX = rect.Width / 2f;
            float radiusY = rect.Height / 2f;
            float centerX = rect.X + radiusX;
            float centerY = rect.Y + radiusY;

            // A star of 1 gives 2 * sides points that alternate outer and inner, a half step (PI /
            // sides) apart. Any other value gives a plain polygon of sides points.
            if (star == 1)
            {
                points = new PointF[2 * sides];
                double step = Math.PI / sides;

                for (int index = 0; index < sides; index++)
                {
                    points[2 * index] = new PointF((float)(centerX + radiusX * Math.Cos(angle)), (float)(centerY + radiusY * Math.Sin(angle)));
                    angle += step;

                    // The inner vertex is where the chords to the second vertex ahead and behind
                    // cross, as in a pentagram.
                    double innerRatio = GetStarInnerRatio(sides, 2);
                    points[2 * index + 1] = new PointF((float)(centerX + radiusX * Math.Cos(angle) * innerRatio), (float)(centerY + radiusY * Math.Sin(angle) * innerRatio));
                    angle += step;
                }
            }
            else
            {
                points = new PointF[sides];
                double step = 2 * Math.PI / sides;

                for (int index = 0; index < sides; index++)
                {
                    points[index] = new PointF((float)(centerX + radiusX * Math.Cos(angle)), (float)(centerY + radiusY * Math.Sin(angle)));
                    angle += step;
                }
            }

            return points;
        }

        /// <summary>
        /// Works on a unit circle centred at the origin. It crosses the chord from the top vertex
        /// to the vertex star steps ahead with the chord from the next vertex to the vertex star
        /// steps behind it. For 5 sides and star 2 this yields about 0.382, the pentagram
        /// inner-to-outer ratio. Below 5 sides it returns a fixed 0.33.
        /// </summary>
        private static double GetStarInnerRatio(int sides, int star)
        {
            if (sides >= 5)
            {
                double step = 2 * Math.PI / sides;

                double firstAngle = -Math.PI / 2;
                double skipAngle = firstAngle + step * star;
                double nextAngle = firstAngle + step;
                double backAngle = nextAngle - step * star;

                PointF firstPoint = new PointF((float)Math.Cos(firstAngle), (float)Math.Sin(firstAngle));
                PointF skipPoint = new PointF((float)Math.Cos(skipAngle), (float)Math.Sin(skipAngle));
                PointF nextPoint = new PointF((float)Math.Cos(nextAngle), (float)Math.Sin(nextAngle));
                PointF backPoint = new PointF((float)Math.Cos(backAngle), (float)Math.Sin(backAngle));

                FindIntersection(firstPoint,
                    skipPoint,
                    nextPoint,
                    backPoint,
                    out bool linesIntersect,
                    out bool segmentsIntersect,
                    out PointF intersection,
                    out PointF closePoint1,
                    out PointF closePoint2);

                // Because the circle is centred at the origin, the crossing's distance from it is
                // the inner radius as a fraction of the outer one. The flags and clamped points
                // from FindIntersection go unused here.
                double ratio = Math.Sqrt((intersection.X * intersection.X) + (intersection.Y * intersection.Y));
                return ratio;
            }
            return 0.33f;
        }

        /// <summary>
        /// Intersects line p1 to p2 with line p3 to p4 in parametric form. linesIntersect is false
        /// only when the lines are parallel or coincident, and then every point output is NaN.
        /// segmentsIntersect requires both parameters to lie in [0,1]. closePoint1 and closePoint2
        /// lie on each segment at its parameter clamped to [0,1]. For example, with p1(0,0),
        /// p2(2,0), p3(1,-1) and p4(1,1), the denominator is -4, t1 and t2 are both 0.5, and the
        /// intersection is (1,0).
        /// </summary>
        private static void FindIntersection(PointF p1, PointF p2, PointF p3, PointF p4, out bool linesIntersect, out bool segmentsIntersect, out PointF intersection, out PointF closePoint1, out PointF closePoint2)
        {
            float dx12 = p2.X - p1.X;
            float dy12 = p2.Y - p1.Y;
            float dx34 = p4.X - p3.X;
            float dy34 = p4.Y - p3.Y;
            float denominator = dy12 * dx34 - dx12 * dy34;

            // t1 is the position along p1 to p2 and t2 the position along p3 to p4. A zero
            // denominator means the lines are parallel or the same line.
            float t1 = ((p1.X - p3.X) * dy34 + (p3.Y - p1.Y) * dx34) / denominator;

            // Dividing by a zero denominator gives infinity, or NaN when the numerator is also
            // zero. That check catches the parallel case before any point is built.
            if (float.IsInfinity(t1) || float.IsNaN(t1))
            {
                linesIntersect = false;
                segmentsIntersect = false;
                intersection = new PointF(float.NaN, float.NaN);
                closePoint1 = new PointF(float.NaN, float.NaN);
                closePoint2 = new PointF(float.NaN, float.NaN);
                return;
            }

            linesIntersect = true;

            float t2 = ((p3.X - p1.X) * dy12 + (p1.Y - p3.Y) * dx12) / -denominator;

            intersection = new PointF(p1.X + (dx12 * t1), p1.Y + (dy12 * t1));

            segmentsIntersect = t1 >= 0 && t1 <= 1 && t2 >= 0 && t2 <= 1;

            // The clamping happens after intersection and segmentsIntersect are set, so those two
            // still reflect the unclamped parameters.
            if (t1 < 0)
            {
                t1 = 0;
            }
            else if (t1 > 1)
            {
                t1 = 1;
            }

            if (t2 < 0)
            {
                t2 = 0;
            }
            else if (t2 > 1)
            {
                t2 = 1;
            }

            closePoint1 = new PointF(p1.X + (dx12 * t1), p1.Y + (dy12 * t1));
            closePoint2 = new PointF(p3.X + (dx34 * t2), p3.Y + (dy34 * t2));
        }
    }
}
