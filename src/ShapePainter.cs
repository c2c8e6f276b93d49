/// <summary>
/// Paints filled, bordered shapes (regular polygons, stars, ellipses, rounded and plain rectangles)
/// and straight lines into a given rectangle on a Graphics passed in by the caller. Each public
/// method sets the Graphics smoothing mode, which stays changed after it returns, and creates its
/// brushes or pen in using blocks. Filled shapes are filled first, and the border is then drawn
/// over the fill. Polygons and stars go through PaintPolygon, which asks GetPolygonPoints for
/// vertices on the ellipse inscribed in the rectangle. Star notches are scaled by a ratio that
/// GetInnerRadiusRatio derives from a chord crossing found by FindIntersection.
/// </summary>
internal static class ShapePainter
{
	public static void DrawPolygon(System.Drawing.Graphics graphics, System.Drawing.Color fillColor, System.Drawing.Color borderColor, int borderThickness, System.Drawing.Drawing2D.DashStyle borderStyle, int pointCount, int skip, System.Drawing.Rectangle rectangle)
	{
		graphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
		using (System.Drawing.SolidBrush borderBrush = new System.Drawing.SolidBrush(borderColor))
		using (System.Drawing.SolidBrush fillBrush = new System.Drawing.SolidBrush(fillColor))
		{
			PaintPolygon(graphics, borderBrush, borderThickness, borderStyle, fillBrush, pointCount, skip, rectangle);
		}
	}

	public static void DrawLine(System.Drawing.Graphics graphics, System.Drawing.Color color, int thickness, System.Drawing.Drawing2D.DashStyle dashStyle, System.Windows.Forms.Orientation orientation, System.Drawing.Drawing2D.LineCap startCap, System.Drawing.Drawing2D.LineCap endCap, System.Drawing.Rectangle rectangle)
	{
		graphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
		// The caps and dash style are set on the pen before the single DrawLine call below, so
		// they apply to that line.
		using (System.Drawing.Pen pen = new System.Drawing.Pen(color, thickness))
		{
			pen.StartCap = startCap;
			pen.EndCap = endCap;
			pen.DashStyle = dashStyle;
			// The line spans the full width (horizontal) or full height (vertical) through the
			// rectangle's middle, found by integer division. For rectangle (10, 20, 100, 7) a
			// horizontal line runs from (10, 23) to (110, 23).
			if (orientation == System.Windows.Forms.Orientation.Horizontal)
			{
				int middle = rectangle.Height / 2;
				graphics.DrawLine(pen, rectangle.X, middle + rectangle.Y, rectangle.Width + rectangle.X, middle + rectangle.Y);
			}
			else
			{
				int middle = rectangle.Width / 2;
				graphics.DrawLine(pen, middle + rectangle.X, rectangle.Y, middle + rectangle.X, rectangle.Height + rectangle.Y);
			}
		}
	}

	public static void DrawEllipse(System.Drawing.Graphics graphics, System.Drawing.Color fillColor, System.Drawing.Color borderColor, int borderThickness, System.Drawing.Drawing2D.DashStyle borderStyle, System.Drawing.Rectangle rectangle)
	{
		graphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
		using (System.Drawing.Drawing2D.GraphicsPath graphicsPath = new System.Drawing.Drawing2D.GraphicsPath())
		using (System.Drawing.SolidBrush fillBrush = new System.Drawing.SolidBrush(fillColor))
		using (System.Drawing.SolidBrush borderBrush = new System.Drawing.SolidBrush(borderColor))
		{
			// The fill path uses the rectangle returned by ExpandRectangleFToPan, while the border
			// call below receives the unexpanded rectangle.
			graphicsPath.AddEllipse(Guna.UI2.WinForms.Helpers.GraphicsHelper.ExpandRectangleFToPan((System.Drawing.RectangleF)rectangle));
			graphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
			graphics.FillPath(fillBrush, graphicsPath);
			Extensions.DrawCircle(graphics, borderBrush, (System.Drawing.RectangleF)rectangle, borderThickness, borderStyle);
		}
	}

	public static void DrawRoundedRectangle(System.Drawing.Graphics graphics, System.Drawing.Color fillColor, System.Drawing.Color borderColor, int borderThickness, System.Drawing.Drawing2D.DashStyle borderStyle, int borderRadius, Guna.UI2.WinForms.Suite.CustomizableEdges customizableEdges, System.Drawing.Rectangle rectangle)
	{
		graphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
		// The path helper receives borderRadius doubled, while the border call below gets the
		// radius unchanged. Both calls use the same edge selection.
		using (System.Drawing.Drawing2D.GraphicsPath path = Guna.UI2.WinForms.Helpers.GraphicsHelper.GetRoundedRectPath(Guna.UI2.WinForms.Helpers.GraphicsHelper.ExpandRectangleFToPan((System.Drawing.RectangleF)rectangle), borderRadius * 2, customizableEdges))
		using (System.Drawing.SolidBrush fillBrush = new System.Drawing.SolidBrush(fillColor))
		using (System.Drawing.SolidBrush borderBrush = new System.Drawing.SolidBrush(borderColor))
		{
			graphics.FillPath(fillBrush, path);
			Guna.UI2.WinForms.Helpers.GraphicsHelper.DrawRoundedRectangle(graphics, borderBrush, rectangle, borderRadius, borderThickness, borderStyle, customizableEdges);
		}
	}

	public static void DrawRectangle(System.Drawing.Graphics graphics, System.Drawing.Color fillColor, System.Drawing.Color borderColor, int borderThickness, System.Drawing.Drawing2D.DashStyle borderStyle, System.Drawing.Rectangle rectangle)
	{
		// This method uses Default smoothing instead of the AntiAlias used by the other shapes,
		// and the setting remains on the Graphics afterwards.
		graphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.Default;
		using (System.Drawing.SolidBrush fillBrush = new System.Drawing.SolidBrush(fillColor))
		using (System.Drawing.SolidBrush borderBrush = new System.Drawing.SolidBrush(borderColor))
		{
			graphics.FillRectangle(fillBrush, rectangle);
			Guna.UI2.WinForms.Helpers.GraphicsHelper.DrawRoundedRectangle(graphics, borderBrush, rectangle, borderThickness, borderStyle);
		}
	}

	private static void PaintPolygon(System.Drawing.Graphics graphics, System.Drawing.Brush borderBrush, int borderThickness, System.Drawing.Drawing2D.DashStyle borderStyle, System.Drawing.Brush fillBrush, int pointCount, int skip, System.Drawing.Rectangle rectangle)
	{
		// A start angle of -PI/2 places the first vertex straight above the center, since screen Y
		// grows downward. A triangle therefore starts at the top middle.
		System.Drawing.PointF[] points = GetPolygonPoints(-System.Math.PI / 2, pointCount, skip, rectangle);
		graphics.FillPolygon(fillBrush, points);
		// A zero or negative thickness leaves only the fill, and no Pen is created.
		if (borderThickness <= 0)
		{
			return;
		}
		using (System.Drawing.Pen pen = new System.Drawing.Pen(borderBrush, borderThickness))
		{
			pen.DashStyle = borderStyle;
			graphics.DrawPolygon(pen, points);
		}
	}

	private static System.Drawing.PointF[] GetPolygonPoints(double startAngle, int pointCount, int skip, System.Drawing.Rectangle rectangle)
	{
		// Vertices lie on the ellipse inscribed in the rectangle, so a non-square rectangle
		// stretches the shape.
		float radiusX = rectangle.Width / 2f;
		float radiusY = rectangle.Height / 2f;
		float centerX = rectangle.X + radiusX;
		float centerY = rectangle.Y + radiusY;
		System.Drawing.PointF[] points;
		double angle;
		double angleStep;
		// A skip of 1 yields a regular polygon with pointCount vertices spaced 2π/pointCount
		// apart. For example, 6 points gives a hexagon with vertices 60 degrees apart.
		if (skip == 1)
		{
			points = new System.Drawing.PointF[pointCount];
			angle = startAngle;
			angleStep = 2 * System.Math.PI / pointCount;
			for (int i = 0; i < pointCount; i++)
			{
				points[i] = new System.Drawing.PointF((float)(centerX + radiusX * System.Math.Cos(angle)), (float)(centerY + radiusY * System.Math.Sin(angle)));
				angle += angleStep;
			}
			return points;
		}
		// Any other skip builds a star of 2·pointCount points, alternating outer tips and inner
		// notches half a step apart. The notches are pulled toward the center by the inner ratio.
		double innerRatio = GetInnerRadiusRatio(pointCount, skip);
		points = new System.Drawing.PointF[2 * pointCount];
		angle = startAngle;
		angleStep = System.Math.PI / pointCount;
		for (int i = 0; i < pointCount; i++)
		{
			points[2 * i] = new System.Drawing.PointF((float)(centerX + radiusX * System.Math.Cos(angle)), (float)(centerY + radiusY * System.Math.Sin(angle)));
			angle += angleStep;
			points[2 * i + 1] = new System.Drawing.PointF((float)(centerX + radiusX * System.Math.Cos(angle) * innerRatio), (float)(centerY + radiusY * System.Math.Sin(angle) * innerRatio));
			angle += angleStep;
		}
		return points;
	}

	/// <summary>
	/// Returns the star's inner radius as a fraction of the outer one. It intersects, on the unit
	/// circle, the chord from the top vertex to the vertex skip steps ahead with the chord from the
	/// next vertex to the one skip steps back. The crossing's distance from the origin is the
	/// ratio. For 5 points and skip 2 the angles are -90, 54, -18 and -162 degrees, giving about
	/// 0.382.
	/// </summary>
	private static double GetInnerRadiusRatio(int pointCount, int skip)
	{
		// With fewer than five points, a fixed ratio of 0.33 replaces the chord construction.
		if (pointCount < 5)
		{
			return 0.33f;
		}
		double angleStep = 2 * System.Math.PI / pointCount;
		double angle1 = -System.Math.PI / 2;
		double angle2 = angle1 + angleStep * skip;
		double angle3 = angle1 + angleStep;
		double angle4 = angle3 - angleStep * skip;
		System.Drawing.PointF point1 = new System.Drawing.PointF((float)System.Math.Cos(angle1), (float)System.Math.Sin(angle1));
		System.Drawing.PointF point2 = new System.Drawing.PointF((float)System.Math.Cos(angle2), (float)System.Math.Sin(angle2));
		System.Drawing.PointF point3 = new System.Drawing.PointF((float)System.Math.Cos(angle3), (float)System.Math.Sin(angle3));
		System.Drawing.PointF point4 = new System.Drawing.PointF((float)System.Math.Cos(angle4), (float)System.Math.Sin(angle4));
		bool linesIntersect;
		bool segmentsIntersect;
		System.Drawing.PointF intersection;
		System.Drawing.PointF closePoint1;
		System.Drawing.PointF closePoint2;
		FindIntersection(point1, point2, point3, point4, out linesIntersect, out segmentsIntersect, out intersection, out closePoint1, out closePoint2);
		// Only the intersection is used; the flags and close points are ignored. Its length is
		// measured from the unit circle's center at the origin.
		return System.Math.Sqrt((double)(intersection.X * intersection.X + intersection.Y * intersection.Y));
	}

	/// <summary>
	/// Intersects the infinite lines through point1–point2 and point3–point4 in parametric form. t1
	/// and t2 are positions along each segment, 0 at its first point and 1 at its second, and share
	/// a 2D cross-product denominator.
	/// </summary>
	private static void FindIntersection(System.Drawing.PointF point1, System.Drawing.PointF point2, System.Drawing.PointF point3, System.Drawing.PointF point4, out bool linesIntersect, out bool segmentsIntersect, out System.Drawing.PointF intersection, out System.Drawing.PointF closePoint1, out System.Drawing.PointF closePoint2)
	{
		float dx12 = point2.X - point1.X;
		float dy12 = point2.Y - point1.Y;
		float dx34 = point4.X - point3.X;
		float dy34 = point4.Y - point3.Y;
		float denominator = dy12 * dx34 - dx12 * dy34;
		float t1 = ((point1.X - point3.X) * dy34 + (point3.Y - point1.Y) * dx34) / denominator;
		// A zero denominator means the lines are parallel or the same line. Every output is then
		// NaN and both flags are false.
		if (float.IsInfinity(t1) || float.IsNaN(t1))
		{
			linesIntersect = false;
			segmentsIntersect = false;
			intersection = new System.Drawing.PointF(float.NaN, float.NaN);
			closePoint1 = new System.Drawing.PointF(float.NaN, float.NaN);
			closePoint2 = new System.Drawing.PointF(float.NaN, float.NaN);
			return;
		}
		linesIntersect = true;
		// t2 divides by the negated denominator because its numerator's cross-product terms are
		// taken in the reversed order.
		float t2 = ((point3.X - point1.X) * dy12 + (point1.Y - point3.Y) * dx12) / (0f - denominator);
		intersection = new System.Drawing.PointF(point1.X + dx12 * t1, point1.Y + dy12 * t1);
		// The segments themselves meet only when both parameters fall in [0, 1]. For example, t1 =
		// 1.5 places the crossing beyond point2.
		segmentsIntersect = t1 >= 0f && t1 <= 1f && t2 >= 0f && t2 <= 1f;
		// Clamping pulls each parameter back onto its segment. When the crossing lies outside a
		// segment, its close point becomes that segment's nearer endpoint in parameter terms. When
		// segmentsIntersect is true, both close points equal the intersection.
		if (t1 < 0f)
		{
			t1 = 0f;
		}
		else if (t1 > 1f)
		{
			t1 = 1f;
		}
		if (t2 < 0f)
		{
			t2 = 0f;
		}
		else if (t2 > 1f)
		{
			t2 = 1f;
		}
		closePoint1 = new System.Drawing.PointF(point1.X + dx12 * t1, point1.Y + dy12 * t1);
		closePoint2 = new System.Drawing.PointF(point3.X + dx34 * t2, point3.Y + dy34 * t2);
	}
}
