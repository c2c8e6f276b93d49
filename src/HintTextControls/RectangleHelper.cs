/*
 * Gathers stateless drawing and layout helpers for WinForms controls: color mixing, rounded
 * outlines, text measurement, alignment mapping and text-and-image placement, plus chainable
 * extension methods on numbers and rectangles. DrawButtonFrame gets its outline from
 * CreateRoundPath, which clamps corner values with Min and Max and converts percentages with
 * ToPercent and FromPercent. MeasureText builds either a StringFormat or TextFormatFlags, each
 * derived from a ContentAlignment through the Translate methods and the bit masks declared at the
 * top of the class. LayoutTextAndImage positions text and image with Align and the Is*Aligned
 * tests and returns a TextImageLayout. All fields are readonly and the rectangle helpers return
 * changed copies, so calls share no mutable state.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Drawing.Text;
using System.Windows.Forms;

namespace HintTextControls {

    /// <summary>
    /// Every member is static, and the rectangle and number helpers take value types and hand back
    /// altered copies, so callers must use the return value for the change to take effect.
    /// </summary>
    internal static class RectangleHelper {

        /// <summary>
        /// MeasureText uses this as its layout limit, so the width never runs out and text breaks
        /// only at its own line breaks.
        /// </summary>
        internal static readonly Size MaxSize = new Size(int.MaxValue, int.MaxValue);
        internal static readonly Size MinSize = new Size(int.MinValue, int.MinValue);
        internal static readonly Rectangle MaxRectangle = new Rectangle(0, 0, int.MaxValue, int.MaxValue);
        /// <summary>
        /// Each ContentAlignment value is a single bit, so these masks join the three values of one
        /// column or row, and a nonzero AND with a mask means the alignment lies in that column or
        /// row.
        /// </summary>
        private static readonly ContentAlignment AnyRight = ContentAlignment.TopRight | ContentAlignment.MiddleRight | ContentAlignment.BottomRight;
        private static readonly ContentAlignment AnyBottom = ContentAlignment.BottomLeft | ContentAlignment.BottomCenter | ContentAlignment.BottomRight;
        private static readonly ContentAlignment AnyCenter = ContentAlignment.TopCenter | ContentAlignment.MiddleCenter | ContentAlignment.BottomCenter;
        private static readonly ContentAlignment AnyMiddle = ContentAlignment.MiddleLeft | ContentAlignment.MiddleCenter | ContentAlignment.MiddleRight;
        /// <summary>
        /// Row masks that code outside the class can also use; RtlTranslateAlignment tests them to
        /// find the row before mirroring left and right.
        /// </summary>
        internal static readonly ContentAlignment AnyTopAlign = ContentAlignment.TopLeft | ContentAlignment.TopCenter | ContentAlignment.TopRight;
        internal static readonly ContentAlignment AnyMiddleAlign = ContentAlignment.MiddleLeft | ContentAlignment.MiddleCenter | ContentAlignment.MiddleRight;
        internal static readonly ContentAlignment AnyBottomAlign = ContentAlignment.BottomLeft | ContentAlignment.BottomCenter | ContentAlignment.BottomRight;

        /// <summary>
        /// Takes the midpoint of each ARGB channel with integer division, which drops the half: 255
        /// and 0 give 127. The sum of two bytes is at most 510, so every channel stays within
        /// 0..255.
        /// </summary>
        internal static Color AverageColors(Color first, Color second) {
            var alpha = (first.A + second.A) / 2;
            var red = (first.R + second.R) / 2;
            var green = (first.G + second.G) / 2;
            var blue = (first.B + second.B) / 2;
            return Color.FromArgb(alpha, red, green, blue);
        }

        /// <summary>
        /// Mixes fromColor toward toColor, with amount on a 0..255 scale rather than 0..1. An
        /// amount of 51 gives a ratio of 0.2, so opaque red (255,0,0) toward opaque blue (0,0,255)
        /// yields R 204, G 0, B 51 with alpha 255. Each channel is truncated to int and clamped to
        /// 0..255. The clamp also covers amounts above 255, whose negative inverse would otherwise
        /// push channels out of range.
        /// </summary>
        internal static Color BlendColors(this Color fromColor, Color toColor, double amount, bool keepAlpha = true) {
            // Transparent is white with zero alpha. Folding it into Color.Empty, whose channels
            // are all zero, makes the equality test and the mixing below treat every transparent
            // input as black at zero alpha.
            if (toColor == Color.Transparent) toColor = Color.Empty;
            if (fromColor == Color.Transparent) fromColor = Color.Empty;
            // Equal inputs skip the mixing. This returns fromColor as is, alpha included, even
            // when keepAlpha is false.
            if (fromColor == toColor) return fromColor;
            // Only an amount of exactly 255 takes this shortcut; larger amounts go through the
            // clamped mixing below. With keepAlpha false the result is forced opaque.
            if (amount == 255d) return keepAlpha ? toColor : Color.FromArgb(255, toColor);
            // Zero or negative amounts return the start color, made opaque when keepAlpha is
            // false.
            if (amount <= 0d) return keepAlpha ? fromColor : Color.FromArgb(255, fromColor);
            var ratio = amount / 255d;
            var inverse = 1d - ratio;
            var alpha = Min(Max((int)(fromColor.A * inverse + toColor.A * ratio), 0), 255);
            var red = Min(Max((int)(fromColor.R * inverse + toColor.R * ratio), 0), 255);
            var green = Min(Max((int)(fromColor.G * inverse + toColor.G * ratio), 0), 255);
            var blue = Min(Max((int)(fromColor.B * inverse + toColor.B * ratio), 0), 255);
            // A fully transparent start color has no meaningful RGB, so the result keeps toColor's
            // RGB and blends only the alpha. For example, Empty toward opaque white at amount
            // 127.5 gives alpha 127 with white RGB. keepAlpha is not consulted on this path.
            if (fromColor.A == 0) return Color.FromArgb(alpha, toColor);
            return keepAlpha ? Color.FromArgb(alpha, red, green, blue) : Color.FromArgb(255, red, green, blue);
        }

        /// <summary>
        /// Draws the whole image scaled into bounds while a one-entry GDI+ remap table swaps every
        /// pixel whose color equals oldColor for newColor; all other colors draw unchanged. The
        /// ImageAttributes object is disposed when the method returns, after DrawImage has used it.
        /// </summary>
        internal static void DrawReplacedImage(this Graphics graphics, Image image, Rectangle bounds, Color oldColor, Color newColor) {
            using var attributes = new ImageAttributes();
            var colorMap = new ColorMap();
            colorMap.OldColor = oldColor;
            colorMap.NewColor = newColor;
            attributes.SetRemapTable(new ColorMap[] { colorMap }, ColorAdjustType.Bitmap);
            // The source rectangle is the full image in pixels. A null abort callback with
            // IntPtr.Zero as its data means the draw cannot be cancelled partway.
            graphics.DrawImage(image, bounds, 0, 0, image.Width, image.Height, GraphicsUnit.Pixel, attributes, null, IntPtr.Zero);
        }

        /// <summary>
        /// Applies one value to all four corners; the five-argument overload below explains how
        /// that value is read.
        /// </summary>
        internal static GraphicsPath CreateRoundPath(RectangleF rect, float radius, ThemeResources style = ThemeResources.Default) {
            return CreateRoundPath(rect, radius, radius, radius, radius, style);
        }

        /// <summary>
        /// Corner values become the width and height of each arc's bounding square, so they act as
        /// diameters, not radii. In Default style, a value of 10 on a 40x30 rect gives a 10-pixel
        /// arc. In Percentage style each value is clamped to 0..100 and taken as a share of the
        /// shorter side, so 50 on a 40x30 rect gives 15.
        /// </summary>
        internal static GraphicsPath CreateRoundPath(RectangleF rect, float topLeft, float topRight, float bottomLeft, float bottomRight, ThemeResources style = ThemeResources.Default) {
            // A value of -1 marks mixed corners, so the circle and plain-rectangle shortcuts below
            // fire only when all four values agree.
            var uniform = -1f;
            if (topLeft == topRight && bottomLeft == bottomRight && topLeft == bottomLeft) uniform = topLeft;
            bool circle;
            // A circle needs a square rect and a uniform value at least as large as its side. Min
            // caps the value at the width, so 25 on a 20x20 rect becomes 20, which is exactly 100
            // percent. In Percentage style the value itself must reach 100.
            if (style != ThemeResources.Percentage) circle = uniform > 0f && rect.Width == rect.Height && ToPercent(Min(uniform, rect.Width), rect.Width) == 100f;
            else circle = uniform >= 100f && rect.Width == rect.Height;
            if (circle) {
                var ellipse = new GraphicsPath();
                ellipse.AddEllipse(rect);
                return ellipse;
            }
            // Only four zero corners reach this branch with 0. A negative uniform value falls
            // through and is lifted to 2 by the clamps below.
            if (uniform == 0f) {
                var box = new GraphicsPath();
                box.AddRectangle(rect);
                return box;
            }
            // Each arc is kept between 2 and the shorter side minus 2, so no corner spans the
            // whole side. When that side is under 4, the lower bound of 2 wins.
            var size = rect.Height < rect.Width ? rect.Height : rect.Width;
            float topLeftSize, topRightSize, bottomLeftSize, bottomRightSize;
            if (style != ThemeResources.Percentage) {
                topLeftSize = Max(Min(topLeft, size - 2f), 2f);
                topRightSize = Max(Min(topRight, size - 2f), 2f);
                bottomLeftSize = Max(Min(bottomLeft, size - 2f), 2f);
                bottomRightSize = Max(Min(bottomRight, size - 2f), 2f);
            } else {
                // The percentage is first held to 0..100 and converted against the shorter side,
                // then put through the same 2..size-2 clamp as pixel values: 150 on a 30-pixel
                // side becomes 100 percent, then 30, then 28.
                topLeftSize = Max(Min(FromPercent(Min(Max(topLeft, 0f), 100f), size), size - 2f), 2f);
                topRightSize = Max(Min(FromPercent(Min(Max(topRight, 0f), 100f), size), size - 2f), 2f);
                bottomLeftSize = Max(Min(FromPercent(Min(Max(bottomLeft, 0f), 100f), size), size - 2f), 2f);
                bottomRightSize = Max(Min(FromPercent(Min(Max(bottomRight, 0f), 100f), size), size - 2f), 2f);
            }
            var path = new GraphicsPath();
            // An empty rect yields an empty path rather than arcs of at least 2 pixels around
            // nothing. Every branch returns a new GraphicsPath that the caller must dispose, as
            // DrawButtonFrame does with using.
            if (rect.IsEmpty) return path;
            // The two bottom arcs are drawn one pixel larger than the values computed above, so
            // with equal inputs the bottom corners come out slightly rounder than the top ones.
            bottomLeftSize++;
            bottomRightSize++;
            // The arcs run clockwise on screen: top-left (start 180, sweep 90), then top-right,
            // bottom-right and bottom-left. GraphicsPath inserts a straight line between
            // consecutive arcs in one figure to form the sides, and CloseAllFigures joins the last
            // arc back to the first.
            path.AddArc(rect.X, rect.Y, topLeftSize, topLeftSize, 180f, 90f);
            path.AddArc(rect.X + rect.Width - topRightSize, rect.Y, topRightSize, topRightSize, 270f, 90f);
            path.AddArc(rect.X + rect.Width - bottomRightSize, rect.Y + rect.Height - bottomRightSize, bottomRightSize, bottomRightSize, 0f, 90f);
            path.AddArc(rect.X, rect.Y + rect.Height - bottomLeftSize, bottomLeftSize, bottomLeftSize, 90f, 90f);
            path.CloseAllFigures();
            return path;
        }

        /// <summary>
        /// Fills and outlines a square or rounded frame inside rect, keeping the stroke within the
        /// given area, and restores the Graphics smoothing and pixel-offset modes before returning.
        /// </summary>
        internal static void DrawButtonFrame(this Graphics graphics, Brush brush, Pen pen, int radius, ThemeResources style, RectangleF rect) {
            // A one-pixel pen on a square box takes one pixel off the width and height, because a
            // drawn rectangle path covers its right and bottom edge pixels. Otherwise the rect is
            // inset by half the pen width so the centered stroke stays inside: a pen of width 4 on
            // (0,0,100,40) gives (2,2,96,36).
            if (pen.Width == 1f && radius == 0) {
                rect.Width--;
                rect.Height--;
            } else {
                var half = pen.Width / 2f;
                rect = RectangleF.Inflate(rect, -half, -half);
            }
            using var path = CreateRoundPath(rect, radius, radius, radius, radius, style);
            // The caller's modes are saved here because the branches below change them; they are
            // restored at the end.
            var smoothing = graphics.SmoothingMode;
            var offset = graphics.PixelOffsetMode;
            // Rounded corners get antialiasing with a half-pixel offset. Square frames use Default
            // smoothing and keep the caller's pixel-offset mode.
            if (radius != 0) {
                graphics.SmoothingMode = SmoothingMode.AntiAlias;
                graphics.PixelOffsetMode = PixelOffsetMode.Half;
            } else graphics.SmoothingMode = SmoothingMode.Default;
            // The fill comes first so the outline drawn next lies over the fill's edge.
            graphics.FillPath(brush, path);
            // A zero-width pen skips the outline entirely. A triangle dash cap turns antialiasing
            // on even for a square frame.
            if (pen.Width > 0f) {
                if (pen.DashCap == DashCap.Triangle) {
                    graphics.SmoothingMode = SmoothingMode.AntiAlias;
                    graphics.PixelOffsetMode = PixelOffsetMode.Half;
                }
                graphics.DrawPath(pen, path);
            }
            // Restoring both modes lets later drawing on the same Graphics run unaffected by this
            // call.
            graphics.SmoothingMode = smoothing;
            graphics.PixelOffsetMode = offset;
        }

        /// <summary>
        /// Extension wrappers around Math.Min, so calls can chain, as in value.Max(lo).Min(hi). The
        /// swapped argument order does not change the result.
        /// </summary>
        internal static int Min(this int value, int other) { return Math.Min(other, value); }
        internal static double Min(this double value, double other) { return Math.Min(other, value); }
        internal static float Min(this float value, float other) { return Math.Min(other, value); }
        internal static ulong Min(this ulong value, ulong other) { return Math.Min(other, value); }
        internal static long Min(this long value, long other) { return Math.Min(other, value); }
        internal static uint Min(this uint value, uint other) { return Math.Min(other, value); }
        internal static ushort Min(this ushort value, ushort other) { return Math.Min(other, value); }
        internal static short Min(this short value, short other) { return Math.Min(other, value); }
        internal static sbyte Min(this sbyte value, sbyte other) { return Math.Min(other, value); }
        internal static byte Min(this byte value, byte other) { return Math.Min(other, value); }
        internal static decimal Min(this decimal value, decimal other) { return Math.Min(other, value); }

        /// <summary>
        /// Extension wrappers around Math.Max, with the same chaining use as the Min overloads
        /// above.
        /// </summary>
        internal static int Max(this int value, int other) { return Math.Max(other, value); }
        internal static double Max(this double value, double other) { return Math.Max(other, value); }
        internal static float Max(this float value, float other) { return Math.Max(other, value); }
        internal static ulong Max(this ulong value, ulong other) { return Math.Max(other, value); }
        internal static long Max(this long value, long other) { return Math.Max(other, value); }
        internal static uint Max(this uint value, uint other) { return Math.Max(other, value); }
        internal static ushort Max(this ushort value, ushort other) { return Math.Max(other, value); }
        internal static short Max(this short value, short other) { return Math.Max(other, value); }
        internal static sbyte Max(this sbyte value, sbyte other) { return Math.Max(other, value); }
        internal static byte Max(this byte value, byte other) { return Math.Max(other, value); }
        internal static decimal Max(this decimal value, decimal other) { return Math.Max(other, value); }

        /// <summary>
        /// Applies the lower bound first, then the upper one, so when minimum exceeds maximum the
        /// upper bound wins: 5.Clamp(10, 3) goes to 10, then to 3. Nothing rejects reversed bounds.
        /// </summary>
        internal static int Clamp(this int value, int minimum, int maximum) { return value.Max(minimum).Min(maximum); }
        internal static double Clamp(this double value, double minimum, double maximum) { return value.Max(minimum).Min(maximum); }
        internal static float Clamp(this float value, float minimum, float maximum) { return value.Max(minimum).Min(maximum); }
        internal static ulong Clamp(this ulong value, ulong minimum, ulong maximum) { return value.Max(minimum).Min(maximum); }
        internal static long Clamp(this long value, long minimum, long maximum) { return value.Max(minimum).Min(maximum); }
        internal static uint Clamp(this uint value, uint minimum, uint maximum) { return value.Max(minimum).Min(maximum); }
        internal static ushort Clamp(this ushort value, ushort minimum, ushort maximum) { return value.Max(minimum).Min(maximum); }
        internal static short Clamp(this short value, short minimum, short maximum) { return value.Max(minimum).Min(maximum); }
        internal static sbyte Clamp(this sbyte value, sbyte minimum, sbyte maximum) { return value.Max(minimum).Min(maximum); }
        internal static byte Clamp(this byte value, byte minimum, byte maximum) { return value.Max(minimum).Min(maximum); }
        internal static decimal Clamp(this decimal value, decimal minimum, decimal maximum) { return value.Max(minimum).Min(maximum); }

        /// <summary>
        /// Multiplies before dividing, so 3 scaled by 4 over 2 computes 12 / 2.
        /// </summary>
        internal static float Scale(this float value, float multiplier, float divisor) { return value * multiplier / divisor; }
        /// <summary>
        /// Goes through float and truncates toward zero: 7.Scale(3, 2) is 10.5, returned as 10. Int
        /// values above 2^24 can lose precision in the float step.
        /// </summary>
        internal static int Scale(this int value, int multiplier, int divisor) { return (int)((float)value).Scale((float)multiplier, (float)divisor); }
        internal static double Scale(this double value, double multiplier, double divisor) { return value * multiplier / divisor; }
        /// <summary>
        /// ToPercent(5, 20) is 25 and FromPercent(25, 20) is 5. A total of zero gives infinity or
        /// NaN in floating point.
        /// </summary>
        internal static float ToPercent(this float value, float total) { return (float)(value * 100d / total); }
        internal static float FromPercent(this float percent, float total) { return (float)(percent * total / 100d); }
        /// <summary>
        /// The int versions truncate the float result: 1.ToPercent(3) is 33.33, returned as 33, and
        /// 33.FromPercent(10) is 3.3, returned as 3.
        /// </summary>
        internal static int ToPercent(this int value, int total) { return (int)((float)value).ToPercent((float)total); }
        internal static int FromPercent(this int percent, int total) { return (int)((float)percent).FromPercent((float)total); }

        /// <summary>
        /// Returns a string of maskChar with the same length as text, so "abc" masked with '*'
        /// gives "***". Empty text gives an empty string. The result grows by one concatenation per
        /// character.
        /// </summary>
        internal static string Mask(this string text, char maskChar) {
            var index = 0;
            var result = string.Empty;
            while (index < text.Length) {
                result += maskChar.ToString();
                index++;
            }
            return result;
        }

        /// <summary>
        /// Null and empty strings, and strings whose first character is already lowercase, come
        /// back as the same instance. Otherwise the first character is lowered with the current
        /// culture and the rest appended: "Hello" gives "hello", and "9x" gives a new but equal
        /// string, because a digit is not lowercase.
        /// </summary>
        internal static string LowerFirstChar(this string text) {
            if (string.IsNullOrEmpty(text) || char.IsLower(text[0])) return text;
            var first = char.ToLower(text[0]);
            return string.Concat(first.ToString(), text.Substring(1));
        }

        /// <summary>
        /// Returns fallback only for a null font; any non-null font passes through, disposed or
        /// not.
        /// </summary>
        internal static Font IfNull(this Font font, Font fallback) {
            if (font is null) return fallback;
            return font;
        }
        /// <summary>
        /// IsEmpty on Point and Size means both parts are zero, so (0,0) is replaced by fallback
        /// but (0,5) is kept. The same holds for the PointF, Size and SizeF overloads below.
        /// </summary>
        internal static Point IfEmpty(this Point point, Point fallback) {
            if (point.IsEmpty) return fallback;
            return point;
        }
        internal static PointF IfEmpty(this PointF point, PointF fallback) {
            if (point.IsEmpty) return fallback;
            return point;
        }
        internal static Size IfEmpty(this Size size, Size fallback) {
            if (size.IsEmpty) return fallback;
            return size;
        }
        internal static SizeF IfEmpty(this SizeF size, SizeF fallback) {
            if (size.IsEmpty) return fallback;
            return size;
        }

        /// <summary>
        /// Padding starts at a third of the font height and is rounded up to an even number; the
        /// trimmed width is then rounded down to an odd number. With font height 16 and a measured
        /// width of 100, padding goes from 5 to 6, width from 94 to 93, and the result is 93x16.
        /// </summary>
        internal static Size MeasureTrimmedText(string text, Font font) {
            int padding = font.Height / 3,
                width = 0;
            var measured = TextRenderer.MeasureText(text, font);
            while (padding % 2 != 0) padding++;
            width = measured.Width - padding;
            while (width % 2 == 0) width--;
            return new Size(width, font.Height);
        }

        /// <summary>
        /// Measures with GDI+ MeasureString when useGraphics is set and with GDI TextRenderer
        /// otherwise. Both paths use left-to-right order, word wrap, no ellipsis and no mnemonic
        /// handling, within MaxSize. GDI and GDI+ can measure the same text differently, so the two
        /// paths may return different sizes.
        /// </summary>
        internal static Size MeasureText(Control control, string text, Font font, ContentAlignment alignment, bool useGraphics = false) {
            if (useGraphics) {
                SizeF measured = SizeF.Empty;
                // The Graphics object and the StringFormat are disposed when this branch returns.
                // Size.Ceiling rounds the fractional GDI+ size up to whole pixels.
                using var graphics = control.CreateGraphics();
                using var format = CreateStringFormat(alignment, RightToLeft.No, false, false, true);
                measured = graphics.MeasureString(text, font, MaxSize, format);
                return Size.Ceiling(measured);
            }
            return TextRenderer.MeasureText(text, font, MaxSize, CreateTextFormatFlags(alignment, RightToLeft.No, false, false, true));
        }

        /// <summary>
        /// Horizontal alignment comes from TranslateAlignment and vertical alignment from
        /// TranslateLineAlignment. The returned StringFormat is disposable and belongs to the
        /// caller.
        /// </summary>
        internal static StringFormat CreateStringFormat(ContentAlignment alignment) {
            return new StringFormat() { Alignment = TranslateAlignment(alignment), LineAlignment = TranslateLineAlignment(alignment) };
        }

        /// <summary>
        /// Builds on the basic format. RightToLeft.Yes sets the direction flag. autoEllipsis trims
        /// with an ellipsis and sets LineLimit, so partly visible lines are left out. useMnemonic
        /// chooses between showing hotkey underlines and drawing ampersands as is. A false wordWrap
        /// adds NoWrap.
        /// </summary>
        internal static StringFormat CreateStringFormat(ContentAlignment textAlign, RightToLeft rightToLeft, bool autoEllipsis, bool useMnemonic, bool wordWrap) {
            var format = CreateStringFormat(textAlign);
            if (rightToLeft == RightToLeft.Yes) format.FormatFlags |= StringFormatFlags.DirectionRightToLeft;
            if (autoEllipsis) {
                format.Trimming = StringTrimming.EllipsisCharacter;
                format.FormatFlags |= StringFormatFlags.LineLimit;
            }
            if (!useMnemonic) format.HotkeyPrefix = HotkeyPrefix.None; else format.HotkeyPrefix = HotkeyPrefix.Show;
            if (!wordWrap) format.FormatFlags |= StringFormatFlags.NoWrap;
            return format;
        }

        /// <summary>
        /// The GDI counterpart of CreateStringFormat. TextBoxControl is always set, WordBreak
        /// follows wordWrap, EndEllipsis follows autoEllipsis, and NoPrefix is added when mnemonics
        /// are off so ampersands draw literally.
        /// </summary>
        internal static TextFormatFlags CreateTextFormatFlags(ContentAlignment textAlign, RightToLeft rightToLeft, bool autoEllipsis, bool useMnemonic, bool wordWrap) {
            var flags = TextFormatFlagsForAlignmentGDI(textAlign);
            flags |= TextFormatFlags.TextBoxControl;
            if (wordWrap) flags |= TextFormatFlags.WordBreak;
            if (autoEllipsis) flags |= TextFormatFlags.EndEllipsis;
            if (rightToLeft == RightToLeft.Yes) flags |= TextFormatFlags.RightToLeft;
            if (!useMnemonic) flags |= TextFormatFlags.NoPrefix;
            return flags;
        }

        /// <summary>
        /// TextFormatFlags.Default is zero, so the result is the vertical flag from
        /// TranslateAlignmentForGDI joined with the horizontal flag from
        /// TranslateLineAlignmentForGDI. Together the two cover both axes.
        /// </summary>
        internal static TextFormatFlags TextFormatFlagsForAlignmentGDI(ContentAlignment alignment) { return TextFormatFlags.Default | TranslateAlignmentForGDI(alignment) | TranslateLineAlignmentForGDI(alignment); }

        /// <summary>
        /// Reads the column, testing right, then center, else left. A value that spans columns
        /// therefore resolves to the first match: TopLeft|TopRight gives Far.
        /// </summary>
        internal static StringAlignment TranslateAlignment(ContentAlignment alignment) {
            StringAlignment result;
            if ((alignment & AnyRight) != 0) result = StringAlignment.Far;
            else if ((alignment & AnyCenter) != 0) result = StringAlignment.Center;
            else result = StringAlignment.Near;
            return result;
        }
        /// <summary>
        /// Reads the row of the alignment: the bottom row gives Bottom, the middle row gives
        /// VerticalCenter, and anything else, zero included, gives Top.
        /// </summary>
        internal static TextFormatFlags TranslateAlignmentForGDI(ContentAlignment alignment) {
            TextFormatFlags result;
            if ((alignment & AnyBottom) != 0) result = TextFormatFlags.Bottom;
            else if ((alignment & AnyMiddle) != 0) result = TextFormatFlags.VerticalCenter;
            else result = TextFormatFlags.Top;
            return result;
        }
        /// <summary>
        /// Maps the row to a StringAlignment: the bottom row is Far, the middle row is Center, and
        /// the top row or zero is Near.
        /// </summary>
        internal static StringAlignment TranslateLineAlignment(ContentAlignment alignment) {
            StringAlignment result;
            if ((alignment & AnyBottom) != 0) result = StringAlignment.Far;
            else if ((alignment & AnyMiddle) != 0) result = StringAlignment.Center;
            else result = StringAlignment.Near;
            return result;
        }
        /// <summary>
        /// Reads the column: the right column gives Right, the center column gives
        /// HorizontalCenter, and anything else gives Left.
        /// </summary>
        internal static TextFormatFlags TranslateLineAlignmentForGDI(ContentAlignment alignment) {
            TextFormatFlags result;
            if ((alignment & AnyRight) != 0) result = TextFormatFlags.Right;
            else if ((alignment & AnyCenter) != 0) result = TextFormatFlags.HorizontalCenter;
            else result = TextFormatFlags.Left;
            return result;
        }

        /// <summary>
        /// Maps the column of one exact ContentAlignment value. Combined flags or undefined values
        /// fall back to Left.
        /// </summary>
        internal static HorizontalAlignment ToHorizontalAlignment(this ContentAlignment alignment) {
            if (alignment == ContentAlignment.TopLeft) return HorizontalAlignment.Left;
            if (alignment == ContentAlignment.TopCenter) return HorizontalAlignment.Center;
            if (alignment == ContentAlignment.TopRight) return HorizontalAlignment.Right;
            if (alignment == ContentAlignment.MiddleLeft) return HorizontalAlignment.Left;
            if (alignment == ContentAlignment.MiddleCenter) return HorizontalAlignment.Center;
            if (alignment == ContentAlignment.MiddleRight) return HorizontalAlignment.Right;
            if (alignment == ContentAlignment.BottomLeft) return HorizontalAlignment.Left;
            if (alignment == ContentAlignment.BottomCenter) return HorizontalAlignment.Center;
            if (alignment == ContentAlignment.BottomRight) return HorizontalAlignment.Right;
            return HorizontalAlignment.Left;
        }
        /// <summary>
        /// Removes the content from the axis the relation stacks on: a vertical relation subtracts
        /// height, and anything else, Overlay included, subtracts width. The result is not floored,
        /// so it can go negative.
        /// </summary>
        public static Size SubtractAlignedRegion(Size currentSize, Size contentSize, TextImageRelation relation) { return SubtractAlignedRegionCore(currentSize, contentSize, IsVerticalRelation(relation)); }
        public static Size SubtractAlignedRegionCore(Size currentSize, Size contentSize, bool vertical) {
            if (vertical) currentSize.Height -= contentSize.Height;
            else currentSize.Width -= contentSize.Width;
            return currentSize;
        }
        /// <summary>
        /// These are bit tests, so a combined relation counts as vertical if any vertical bit is
        /// set, and it can be vertical and horizontal at once.
        /// </summary>
        public static bool IsVerticalRelation(TextImageRelation relation) { return (relation & (TextImageRelation.ImageAboveText | TextImageRelation.TextAboveImage)) != 0; }
        public static bool IsHorizontalRelation(TextImageRelation relation) { return (relation & (TextImageRelation.ImageBeforeText | TextImageRelation.TextBeforeImage)) != 0; }
        /// <summary>
        /// Walks the four single bits 1, 2, 4 and 8 and sets the opposite side for each one
        /// present, so Top|Left becomes Bottom|Right. Bits above 8 are ignored, and None stays
        /// None.
        /// </summary>
        private static AnchorStyles GetOppositeAnchor(AnchorStyles anchor) {
            var result = AnchorStyles.None;
            if (anchor == AnchorStyles.None) return result;
            for (var bit = 1; bit <= 8; bit <<= 1) {
                switch ((AnchorStyles)((int)anchor & bit)) {
                    case AnchorStyles.Top: result |= AnchorStyles.Bottom; break;
                    case AnchorStyles.Bottom: result |= AnchorStyles.Top; break;
                    case AnchorStyles.Left: result |= AnchorStyles.Right; break;
                    case AnchorStyles.Right: result |= AnchorStyles.Left; break;
                    default: break;
                }
            }
            return result;
        }

        /// <summary>
        /// TextImageRelation shares bit values with AnchorStyles: ImageAboveText with Top,
        /// TextAboveImage with Bottom, ImageBeforeText with Left, TextBeforeImage with Right.
        /// Flipping the anchor therefore swaps the above pair and the before pair, and Overlay,
        /// which is zero, stays Overlay.
        /// </summary>
        public static TextImageRelation GetOppositeTextImageRelation(TextImageRelation relation) { return (TextImageRelation)GetOppositeAnchor((AnchorStyles)relation); }

        /// <summary>
        /// RectangleF is a struct, so rect is a copy. The With helpers change one part of that copy
        /// and return it, leaving the caller's variable as it was unless reassigned.
        /// </summary>
        internal static RectangleF WithWidth(this RectangleF rect, float width) {
            rect.Width = width;
            return rect;
        }

        internal static RectangleF WithHeight(this RectangleF rect, float height) {
            rect.Height = height;
            return rect;
        }

        internal static RectangleF WithX(this RectangleF rect, float x) {
            rect.X = x;
            return rect;
        }

        internal static RectangleF WithY(this RectangleF rect, float y) {
            rect.Y = y;
            return rect;
        }

        internal static RectangleF WithLocation(this RectangleF rect, float x, float y) {
            rect.X = x;
            rect.Y = y;
            return rect;
        }

        internal static RectangleF WithLocation(this RectangleF rect, PointF location) { return rect.WithLocation(location.X, location.Y); }

        /// <summary>
        /// Keeps the size and moves the location to (0,0).
        /// </summary>
        internal static RectangleF AtOrigin(this RectangleF rect) { return new RectangleF(PointF.Empty, rect.Size); }

        internal static RectangleF WithSize(this RectangleF rect, float width, float height) {
            rect.Width = width;
            rect.Height = height;
            return rect;
        }

        internal static RectangleF WithSize(this RectangleF rect, SizeF size) { return rect.WithSize(size.Width, size.Height); }

        /// <summary>
        /// Offset changes only the local copy, which is then returned.
        /// </summary>
        internal static RectangleF OffsetBy(this RectangleF rect, float x, float y) {
            rect.Offset(x, y);
            return rect;
        }

        internal static RectangleF OffsetBy(this RectangleF rect, PointF point) { return rect.OffsetBy(point.X, point.Y); }

        internal static RectangleF OffsetX(this RectangleF rect, float x) {
            rect.X += x;
            return rect;
        }

        internal static RectangleF OffsetY(this RectangleF rect, float y) {
            rect.Y += y;
            return rect;
        }

        /// <summary>
        /// Grows each side outward by its own amount: Expand(2) on (10,10,20,20) gives (8,8,24,24).
        /// Negative amounts shrink instead, and nothing stops width or height from going negative.
        /// </summary>
        internal static RectangleF Expand(this RectangleF rect, float left, float top, float right, float bottom) {
            rect.X -= left;
            rect.Y -= top;
            rect.Width += left + right;
            rect.Height += top + bottom;
            return rect;
        }

        internal static RectangleF Expand(this RectangleF rect, float value) { return Expand(rect, value, value, value, value); }
        internal static RectangleF Expand(this RectangleF rect, Padding value) { return Expand(rect, value.Left, value.Top, value.Right, value.Bottom); }
        internal static RectangleF ExpandHorizontal(this RectangleF rect, float left, float right) { return rect.Expand(left, 0, right, 0); }
        internal static RectangleF ExpandHorizontal(this RectangleF rect, float value) { return rect.Expand(value, 0, value, 0); }
        internal static RectangleF ExpandVertical(this RectangleF rect, float top, float bottom) { return rect.Expand(0, top, 0, bottom); }
        internal static RectangleF ExpandVertical(this RectangleF rect, float value) { return rect.Expand(0, value, 0, value); }

        /// <summary>
        /// Moves each side inward, the inverse of Expand: Shrink(2) on (10,10,20,20) gives
        /// (12,12,16,16). Amounts over half a side leave a negative width or height.
        /// </summary>
        internal static RectangleF Shrink(this RectangleF rect, float left, float top, float right, float bottom) {
            rect.X += left;
            rect.Y += top;
            rect.Width -= left + right;
            rect.Height -= top + bottom;
            return rect;
        }

        internal static RectangleF Shrink(this RectangleF rect, float value) { return Shrink(rect, value, value, value, value); }
        internal static RectangleF Shrink(this RectangleF rect, Padding value) { return Shrink(rect, value.Left, value.Top, value.Right, value.Bottom); }
        internal static RectangleF ShrinkHorizontal(this RectangleF rect, float left, float right) { return rect.Shrink(left, 0, right, 0); }
        internal static RectangleF ShrinkHorizontal(this RectangleF rect, float value) { return rect.Shrink(value, 0, value, 0); }
        internal static RectangleF ShrinkVertical(this RectangleF rect, float top, float bottom) { return rect.Shrink(0, top, 0, bottom); }
        internal static RectangleF ShrinkVertical(this RectangleF rect, float value) { return rect.Shrink(0, value, 0, value); }

        /// <summary>
        /// Gives the offset that centers an item within rect. Height 50 at Y 10 with an item of 20
        /// gives 10 + 25 - 10 = 25. RightX and BottomY place the item flush with the far edge.
        /// </summary>
        internal static float CenterY(this RectangleF rect, float height) { return rect.Y + (rect.Height / 2f - height / 2f); }
        internal static float CenterX(this RectangleF rect, float width) { return rect.X + (rect.Width / 2f - width / 2f); }
        internal static float RightX(this RectangleF rect, float width) { return rect.X + (rect.Width - width); }
        internal static float BottomY(this RectangleF rect, float height) { return rect.Y + (rect.Height - height); }

        /// <summary>
        /// Works on the copy, so only the returned point reflects the centered position.
        /// </summary>
        internal static PointF CenterLocation(this RectangleF rect, float width, float height) {
            rect.X = rect.CenterX(width);
            rect.Y = rect.CenterY(height);
            return rect.Location;
        }

        internal static RectangleF Align(this RectangleF rect, SizeF size, ContentAlignment alignment) { return rect.Align(size.Width, size.Height, alignment); }

        /// <summary>
        /// Places a width-by-height box inside rect by the alignment. TopLeft, and any value not
        /// listed, keeps rect's own X and Y. Rect (0,0,100,50) with a 20x10 box at BottomRight
        /// gives X 80, Y 40 and size 20x10. A box larger than rect gets a negative offset.
        /// </summary>
        internal static RectangleF Align(this RectangleF rect, float width, float height, ContentAlignment alignment) {
            if (alignment == ContentAlignment.TopCenter) {
                rect.X = rect.CenterX(width);
            } else if (alignment == ContentAlignment.TopRight) {
                rect.X = rect.RightX(width);
            } else if (alignment == ContentAlignment.MiddleLeft) {
                rect.Y = rect.CenterY(height);
            } else if (alignment == ContentAlignment.MiddleCenter) {
                rect.X = rect.CenterX(width);
                rect.Y = rect.CenterY(height);
            } else if (alignment == ContentAlignment.MiddleRight) {
                rect.X = rect.RightX(width);
                rect.Y = rect.CenterY(height);
            } else if (alignment == ContentAlignment.BottomLeft) {
                rect.Y = rect.BottomY(height);
            } else if (alignment == ContentAlignment.BottomCenter) {
                rect.X = rect.CenterX(width);
                rect.Y = rect.BottomY(height);
            } else if (alignment == ContentAlignment.BottomRight) {
                rect.X = rect.RightX(width);
                rect.Y = rect.BottomY(height);
            }
            // The size is set only after positioning, because CenterX, RightX and the others read
            // rect's original width and height.
            rect.Width = width;
            rect.Height = height;
            return rect;
        }

        /// <summary>
        /// The Rectangle overloads below repeat the RectangleF helpers with int arithmetic on a
        /// copied struct.
        /// </summary>
        internal static Rectangle WithWidth(this Rectangle rect, int width) {
            rect.Width = width;
            return rect;
        }

        internal static Rectangle WithHeight(this Rectangle rect, int height) {
            rect.Height = height;
            return rect;
        }

        internal static Rectangle WithX(this Rectangle rect, int x) {
            rect.X = x;
            return rect;
        }

        internal static Rectangle WithY(this Rectangle rect, int y) {
            rect.Y = y;
            return rect;
        }

        internal static Rectangle WithLocation(this Rectangle rect, int x, int y) {
            rect.X = x;
            rect.Y = y;
            return rect;
        }

        internal static Rectangle WithLocation(this Rectangle rect, Point location) { return rect.WithLocation(location.X, location.Y); }
        internal static Rectangle AtOrigin(this Rectangle rect) { return new Rectangle(Point.Empty, rect.Size); }

        internal static Rectangle WithSize(this Rectangle rect, int width, int height) {
            rect.Width = width;
            rect.Height = height;
            return rect;
        }

        internal static Rectangle WithSize(this Rectangle rect, Size size) { return rect.WithSize(size.Width, size.Height); }

        internal static Rectangle OffsetBy(this Rectangle rect, int x, int y) {
            rect.Offset(x, y);
            return rect;
        }

        internal static Rectangle OffsetBy(this Rectangle rect, Point point) { return rect.OffsetBy(point.X, point.Y); }

        internal static Rectangle OffsetX(this Rectangle rect, int x) {
            rect.X += x;
            return rect;
        }

        internal static Rectangle OffsetY(this Rectangle rect, int y) {
            rect.Y += y;
            return rect;
        }

        /// <summary>
        /// Same as the float Expand: Expand(1, 2, 3, 4) on (10,10,20,20) gives (9,8,24,26).
        /// </summary>
        internal static Rectangle Expand(this Rectangle rect, int left, int top, int right, int bottom) {
            rect.X -= left;
            rect.Y -= top;
            rect.Width += left + right;
            rect.Height += top + bottom;
            return rect;
        }

        internal static Rectangle Expand(this Rectangle rect, int value) { return Expand(rect, value, value, value, value); }
        internal static Rectangle Expand(this Rectangle rect, Padding value) { return Expand(rect, value.Left, value.Top, value.Right, value.Bottom); }
        internal static Rectangle ExpandHorizontal(this Rectangle rect, int left, int right) { return rect.Expand(left, 0, right, 0); }
        internal static Rectangle ExpandHorizontal(this Rectangle rect, int value) { return rect.Expand(value, 0, value, 0); }
        internal static Rectangle ExpandVertical(this Rectangle rect, int top, int bottom) { return rect.Expand(0, top, 0, bottom); }
        internal static Rectangle ExpandVertical(this Rectangle rect, int value) { return rect.Expand(0, value, 0, value); }

        internal static Rectangle Shrink(this Rectangle rect, int left, int top, int right, int bottom) {
            rect.X += left;
            rect.Y += top;
            rect.Width -= left + right;
            rect.Height -= top + bottom;
            return rect;
        }

        internal static Rectangle Shrink(this Rectangle rect, int value) { return Shrink(rect, value, value, value, value); }
        internal static Rectangle Shrink(this Rectangle rect, Padding value) { return Shrink(rect, value.Left, value.Top, value.Right, value.Bottom); }
        internal static Rectangle ShrinkHorizontal(this Rectangle rect, int left, int right) { return rect.Shrink(left, 0, right, 0); }
        internal static Rectangle ShrinkHorizontal(this Rectangle rect, int value) { return rect.Shrink(value, 0, value, 0); }
        internal static Rectangle ShrinkVertical(this Rectangle rect, int top, int bottom) { return rect.Shrink(0, top, 0, bottom); }
        internal static Rectangle ShrinkVertical(this Rectangle rect, int value) { return rect.Shrink(0, value, 0, value); }

        /// <summary>
        /// Uses the same arithmetic as Shrink on RectangleF: each side moves inward by its own
        /// amount.
        /// </summary>
        internal static RectangleF Deflate(this RectangleF rect, float left, float top, float right, float bottom) {
            rect.X += left;
            rect.Y += top;
            rect.Width -= left + right;
            rect.Height -= top + bottom;
            return rect;
        }

        internal static RectangleF Deflate(this RectangleF rect, float value) { return Deflate(rect, value, value, value, value); }
        internal static RectangleF Deflate(this RectangleF rect, Padding value) { return Deflate(rect, value.Left, value.Top, value.Right, value.Bottom); }
        internal static RectangleF DeflateHorizontal(this RectangleF rect, float left, float right) { return rect.Deflate(left, 0, right, 0); }
        internal static RectangleF DeflateHorizontal(this RectangleF rect, float value) { return rect.Deflate(value, 0, value, 0); }
        internal static RectangleF DeflateVertical(this RectangleF rect, float top, float bottom) { return rect.Deflate(0, top, 0, bottom); }
        internal static RectangleF DeflateVertical(this RectangleF rect, float value) { return rect.Deflate(0, value, 0, value); }

        /// <summary>
        /// Integer division halves each value separately. Height 11 with an item of 4 gives 5 - 2 =
        /// 3 above, leaving 4 below. Height 10 with an item of 5 also gives 3 above, leaving 2
        /// below.
        /// </summary>
        internal static int CenterY(this Rectangle rect, int height) { return rect.Y + (rect.Height / 2 - height / 2); }
        internal static int CenterX(this Rectangle rect, int width) { return rect.X + (rect.Width / 2 - width / 2); }
        internal static int RightX(this Rectangle rect, int width) { return rect.X + (rect.Width - width); }
        internal static int BottomY(this Rectangle rect, int height) { return rect.Y + (rect.Height - height); }

        /// <summary>
        /// Only the returned point carries the centered position; the caller's rectangle is
        /// untouched.
        /// </summary>
        internal static Point CenterLocation(this Rectangle rect, int width, int height) {
            rect.X = rect.CenterX(width);
            rect.Y = rect.CenterY(height);
            return rect.Location;
        }

        internal static Rectangle Align(this Rectangle rect, Size size, ContentAlignment alignment) { return rect.Align(size.Width, size.Height, alignment); }

        /// <summary>
        /// Int version of Align. Positions use the original bounds before the size is replaced,
        /// with the integer rounding of CenterX and CenterY.
        /// </summary>
        internal static Rectangle Align(this Rectangle rect, int width, int height, ContentAlignment alignment) {
            if (alignment == ContentAlignment.TopCenter) {
                rect.X = rect.CenterX(width);
            } else if (alignment == ContentAlignment.TopRight) {
                rect.X = rect.RightX(width);
            } else if (alignment == ContentAlignment.MiddleLeft) {
                rect.Y = rect.CenterY(height);
            } else if (alignment == ContentAlignment.MiddleCenter) {
                rect.X = rect.CenterX(width);
                rect.Y = rect.CenterY(height);
            } else if (alignment == ContentAlignment.MiddleRight) {
                rect.X = rect.RightX(width);
                rect.Y = rect.CenterY(height);
            } else if (alignment == ContentAlignment.BottomLeft) {
                rect.Y = rect.BottomY(height);
            } else if (alignment == ContentAlignment.BottomCenter) {
                rect.X = rect.CenterX(width);
                rect.Y = rect.BottomY(height);
            } else if (alignment == ContentAlignment.BottomRight) {
                rect.X = rect.RightX(width);
                rect.Y = rect.BottomY(height);
            }
            rect.Width = width;
            rect.Height = height;
            return rect;
        }

        internal static RectangleF AlignWithin(this RectangleF rect, SizeF size, ContentAlignment alignment) { return rect.AlignWithin(size.Width, size.Height, alignment); }

        /// <summary>
        /// Same placement as Align for RectangleF: it positions the box by the alignment from
        /// rect's original bounds, then applies the given size.
        /// </summary>
        internal static RectangleF AlignWithin(this RectangleF rect, float width, float height, ContentAlignment alignment) {
            if (alignment == ContentAlignment.TopCenter) {
                rect.X = rect.CenterX(width);
            } else if (alignment == ContentAlignment.TopRight) {
                rect.X = rect.RightX(width);
            } else if (alignment == ContentAlignment.MiddleLeft) {
                rect.Y = rect.CenterY(height);
            } else if (alignment == ContentAlignment.MiddleCenter) {
                rect.X = rect.CenterX(width);
                rect.Y = rect.CenterY(height);
            } else if (alignment == ContentAlignment.MiddleRight) {
                rect.X = rect.RightX(width);
                rect.Y = rect.CenterY(height);
            } else if (alignment == ContentAlignment.BottomLeft) {
                rect.Y = rect.BottomY(height);
            } else if (alignment == ContentAlignment.BottomCenter) {
                rect.X = rect.CenterX(width);
                rect.Y = rect.BottomY(height);
            } else if (alignment == ContentAlignment.BottomRight) {
                rect.X = rect.RightX(width);
                rect.Y = rect.BottomY(height);
            }
            rect.Width = width;
            rect.Height = height;
            return rect;
        }

        /// <summary>
        /// These tests use exact comparisons, so a value with several bits set matches none of them
        /// and is treated as neither row nor column in LayoutTextAndImage.
        /// </summary>
        internal static bool IsCenterAligned(this ContentAlignment alignment) { return alignment == ContentAlignment.TopCenter || alignment == ContentAlignment.BottomCenter || alignment == ContentAlignment.MiddleCenter; }
        internal static bool IsLeftAligned(this ContentAlignment alignment) { return alignment == ContentAlignment.TopLeft || alignment == ContentAlignment.MiddleLeft || alignment == ContentAlignment.BottomLeft; }
        internal static bool IsRightAligned(this ContentAlignment alignment) { return alignment == ContentAlignment.TopRight || alignment == ContentAlignment.MiddleRight || alignment == ContentAlignment.BottomRight; }
        internal static bool IsTopAligned(this ContentAlignment alignment) { return alignment == ContentAlignment.TopLeft || alignment == ContentAlignment.TopCenter || alignment == ContentAlignment.TopRight; }
        internal static bool IsBottomAligned(this ContentAlignment alignment) { return alignment == ContentAlignment.BottomLeft || alignment == ContentAlignment.BottomCenter || alignment == ContentAlignment.BottomRight; }
        internal static bool IsMiddleAligned(this ContentAlignment alignment) { return alignment == ContentAlignment.MiddleLeft || alignment == ContentAlignment.MiddleCenter || alignment == ContentAlignment.MiddleRight; }

        /// <summary>
        /// Computes separate text and image rectangles inside bounds for a relation and an
        /// alignment. Text that does not fit is shrunk; the image never is. Each piece is aligned
        /// on its own, then one is shifted along the relation's axis. Overlay, or an alignment
        /// matching no branch, leaves the two independently aligned.
        /// </summary>
        internal static RectangleHelper.TextImageLayout LayoutTextAndImage(Rectangle bounds, Size textSize, Size imageSize, int gap, TextImageRelation relation, ContentAlignment alignment) {
            int overflow = 0;
            // Text larger than bounds is cut to the bounds on each axis before the pieces are
            // combined.
            if (textSize.Width > bounds.Width) {
                overflow = textSize.Width - bounds.Width;
                textSize = new Size(textSize.Width - overflow, textSize.Height);
            }
            if (textSize.Height > bounds.Height) {
                overflow = textSize.Height - bounds.Height;
                textSize = new Size(textSize.Width, textSize.Height - overflow);
            }
            // The combined block adds text, image and gap along both axes whatever the relation,
            // then is placed by the alignment. For bounds (0,0,100,40), text 50x10, image 16x16,
            // gap 4 and MiddleCenter, the block is 70x30 at (15,5).
            var combined = Align(bounds, textSize + imageSize + new Size(gap, gap), alignment);
            // Overflow comes out of the text only, and only along the axis the relation stacks on.
            // For other relations the block stays oversized.
            if (combined.Width > bounds.Width) {
                overflow = combined.Width - bounds.Width;
                if (relation == TextImageRelation.ImageBeforeText || relation == TextImageRelation.TextBeforeImage) {
                    textSize = new Size(textSize.Width - overflow, textSize.Height);
                    combined = Align(bounds, textSize + imageSize + new Size(gap, gap), alignment);
                }
            }
            if (combined.Height > bounds.Height) {
                overflow = combined.Height - bounds.Height;
                if (relation == TextImageRelation.ImageAboveText || relation == TextImageRelation.TextAboveImage) {
                    textSize = new Size(textSize.Width, textSize.Height - overflow);
                    combined = Align(bounds, textSize + imageSize + new Size(gap, gap), alignment);
                }
            }
            // Each piece is first aligned alone; the branches below then move one of them. With
            // the sample values, the image sits at (42,12) and the text at (25,15).
            var imageRectangle = Align(bounds, imageSize, alignment);
            var textRectangle = Align(bounds, textSize, alignment);
            if (IsCenterAligned(alignment)) {
                // When centered, the leading piece starts at the block's left edge and the other
                // follows after the gap. ImageBeforeText with the sample values gives image X 15
                // and text X 35, ending at 85, the block's right edge. Only X changes; each Y
                // stays from its own alignment.
                if (relation == TextImageRelation.ImageBeforeText) {
                    imageRectangle.X = combined.Left;
                    textRectangle.X = imageRectangle.Right + gap;
                    return new TextImageLayout(textRectangle, imageRectangle);
                }
                if (relation == TextImageRelation.TextBeforeImage) {
                    textRectangle.X = combined.Left;
                    imageRectangle.X = textRectangle.Right + gap;
                    return new TextImageLayout(textRectangle, imageRectangle);
                }
            } else if (IsLeftAligned(alignment)) {
                // When left aligned, both pieces already start at the left of bounds, so only the
                // trailing piece moves past the leading one plus the gap.
                if (relation == TextImageRelation.ImageBeforeText) {
                    textRectangle.X = imageRectangle.Right + gap;
                    return new TextImageLayout(textRectangle, imageRectangle);
                }
                if (relation == TextImageRelation.TextBeforeImage) {
                    imageRectangle.X = textRectangle.Right + gap;
                    return new TextImageLayout(textRectangle, imageRectangle);
                }
            } else if (IsRightAligned(alignment)) {
                // When right aligned, both pieces end at the right of bounds, so the leading piece
                // moves left by the trailing one's width plus the gap. Width 100, text 50, image
                // 16 and gap 4 put the text at 50 and move the image from 84 to 30.
                if (relation == TextImageRelation.ImageBeforeText) {
                    imageRectangle.X -= textRectangle.Width + gap;
                    return new TextImageLayout(textRectangle, imageRectangle);
                }
                if (relation == TextImageRelation.TextBeforeImage) {
                    textRectangle.X -= imageRectangle.Width + gap;
                    return new TextImageLayout(textRectangle, imageRectangle);
                }
            }
            // This is reached only when no horizontal branch returned, which covers vertical
            // relations and Overlay. The top, middle and bottom rows mirror the left, center and
            // right logic along Y, with middle using the block's top.
            if (IsTopAligned(alignment)) {
                if (relation == TextImageRelation.ImageAboveText) {
                    textRectangle.Y = imageRectangle.Bottom + gap;
                    return new TextImageLayout(textRectangle, imageRectangle);
                }
                if (relation == TextImageRelation.TextAboveImage) {
                    imageRectangle.Y = textRectangle.Bottom + gap;
                    return new TextImageLayout(textRectangle, imageRectangle);
                }
            } else if (IsMiddleAligned(alignment)) {
                if (relation == TextImageRelation.ImageAboveText) {
                    imageRectangle.Y = combined.Top;
                    textRectangle.Y = imageRectangle.Bottom + gap;
                    return new TextImageLayout(textRectangle, imageRectangle);
                }
                if (relation == TextImageRelation.TextAboveImage) {
                    textRectangle.Y = combined.Top;
                    imageRectangle.Y = textRectangle.Bottom + gap;
                    return new TextImageLayout(textRectangle, imageRectangle);
                }
            } else if (IsBottomAligned(alignment)) {
                if (relation == TextImageRelation.ImageAboveText) {
                    imageRectangle.Y -= textRectangle.Height + gap;
                    return new TextImageLayout(textRectangle, imageRectangle);
                }
                if (relation == TextImageRelation.TextAboveImage) {
                    textRectangle.Y -= imageRectangle.Height + gap;
                    return new TextImageLayout(textRectangle, imageRectangle);
                }
            }
            // Overlay, or any case with no matching branch, returns both pieces aligned on their
            // own and possibly overlapping.
            return new TextImageLayout(textRectangle, imageRectangle);
        }

        /// <summary>
        /// Sizes and places a rectangle against bounds by dock style. Bounds (10,10,200,100) with
        /// size 30x20 docked Right gives (180,10,30,100); docked Top gives (10,10,200,20).
        /// </summary>
        internal static Rectangle DockTo(this Size size, Rectangle bounds, DockStyle dock) {
            if (dock == DockStyle.Fill) return bounds;
            // None ignores the location of bounds and returns the size at the origin.
            if (dock == DockStyle.None) return new Rectangle(Point.Empty, size);
            var result = bounds;
            result.Size = size;
            if (dock == DockStyle.Left || dock == DockStyle.Right) {
                result.Height = bounds.Height;
                if (dock == DockStyle.Right) result.X = RightX(bounds, result.Width);
            } else {
                result.Width = bounds.Width;
                if (dock == DockStyle.Bottom) result.Y = BottomY(bounds, result.Height);
            }
            return result;
        }

        /// <summary>
        /// In right-to-left layout only the two before relations swap; the above relations and
        /// Overlay pass through unchanged.
        /// </summary>
        internal static TextImageRelation RtlTranslateRelation(this TextImageRelation relation, RightToLeft rightToLeft) {
            if (rightToLeft == RightToLeft.Yes) {
                if (relation == TextImageRelation.ImageBeforeText) return TextImageRelation.TextBeforeImage;
                if (relation == TextImageRelation.TextBeforeImage) return TextImageRelation.ImageBeforeText;
            }
            return relation;
        }

        /// <summary>
        /// Mirrors the left and right columns within the same row when rightToLeft is Yes. Center
        /// values and combined flags come back unchanged, and RightToLeft.Inherit is treated like
        /// No.
        /// </summary>
        internal static ContentAlignment RtlTranslateAlignment(this ContentAlignment alignment, RightToLeft rightToLeft) {
            if (rightToLeft == RightToLeft.Yes) {
                if ((alignment & AnyTopAlign) != 0) {
                    if (alignment == ContentAlignment.TopLeft) return ContentAlignment.TopRight;
                    if (alignment == ContentAlignment.TopRight) return ContentAlignment.TopLeft;
                }
                if ((alignment & AnyMiddleAlign) != 0) {
                    if (alignment == ContentAlignment.MiddleLeft) return ContentAlignment.MiddleRight;
                    if (alignment == ContentAlignment.MiddleRight) return ContentAlignment.MiddleLeft;
                }
                if ((alignment & AnyBottomAlign) != 0) {
                    if (alignment == ContentAlignment.BottomLeft) return ContentAlignment.BottomRight;
                    if (alignment == ContentAlignment.BottomRight) return ContentAlignment.BottomLeft;
                }
            }
            return alignment;
        }

        /// <summary>
        /// Holds the pair of rectangles returned by LayoutTextAndImage. As a struct it is copied on
        /// assignment, and Empty holds two empty rectangles.
        /// </summary>
        internal struct TextImageLayout {
            internal static readonly TextImageLayout Empty = new TextImageLayout(Rectangle.Empty, Rectangle.Empty);
            internal Rectangle TextRectangle { get; set; }
            internal Rectangle ImageRectangle { get; set; }

            internal TextImageLayout(Rectangle textRectangle, Rectangle imageRectangle) {
                TextRectangle = textRectangle;
                ImageRectangle = imageRectangle;
            }
        }
    }

    /// <summary>
    /// How corner radii are read: Default in pixels, Percentage as a share of the side.
    /// </summary>
    internal enum ThemeResources {
        Default,
        /// <summary>
        /// In CreateRoundPath a Percentage value is clamped to 0..100 and taken of the rect's
        /// shorter side before the usual pixel clamps apply.
        /// </summary>
        Percentage
    }
}
