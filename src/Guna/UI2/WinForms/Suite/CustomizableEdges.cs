/*
 * Holds an on/off flag for each of the four rounded border corners and lets designer text set
 * them. Every flag starts true and, only when its value actually changes, asks the control in
 * Parent to repaint; RoundCorners sets all four at once. CustomizableEdgesConverter turns a string
 * of four comma-separated booleans into a new instance through TryParse and otherwise defers to
 * its base converter.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Windows.Forms;

namespace Guna.UI2.WinForms.Suite
{
    internal class CustomizableEdgesConverter : ExpandableObjectConverter
    {
        /// <summary>
        /// Accepting string here, on top of what the base accepts, is what routes typed text to
        /// ConvertFrom.
        /// </summary>
        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            if (sourceType != typeof(string))
            {
                return base.CanConvertFrom(context, sourceType);
            }

            return true;
        }
        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            var text = value as string;
            if (text != null)
            {
                CustomizableEdges edges;

                if ((edges = CustomizableEdges.TryParse(text)) != null)
                {
                    return edges;
                }
            }

            // Reached for non-string values and for rejected text such as "true,false"; the base
            // TypeConverter throws NotSupportedException for a string it cannot convert.
            return base.ConvertFrom(context, culture, value);
        }
    }

    [TypeConverter(typeof(ExpandableObjectConverter))]
    [Description("You can choose which edges will be included when styling the border radius")]
    internal class CustomizableEdges
    {
        /// <summary>
        /// While null, setters only store the flag, as for instances built by TryParse.
        /// </summary>
        internal Control Parent;

        private bool radiusTopLeft = true;
        private bool radiusTopRight = true;
        private bool radiusBottomLeft = true;
        private bool radiusBottomRight = true;

        private void InvalidateParent()
        {
            if (Parent != null)
                Parent.Invalidate();
        }

        /// <summary>
        /// The collapsed property row shows no summary text.
        /// </summary>
        public override string ToString()
        {
            return string.Empty;
        }

        [DefaultValue(true)]
        public bool RadiusTopLeft
        {
            get { return radiusTopLeft; }
            set
            {
                if (radiusTopLeft != value)
                {
                    radiusTopLeft = value;
                    InvalidateParent();
                }
            }
        }

        [DefaultValue(true)]
        public bool RadiusTopRight
        {
            get { return radiusTopRight; }
            set
            {
                if (radiusTopRight != value)
                {
                    radiusTopRight = value;
                    InvalidateParent();
                }
            }
        }

        [DefaultValue(true)]
        public bool RadiusBottomLeft
        {
            get { return radiusBottomLeft; }
            set
            {
                if (radiusBottomLeft != value)
                {
                    radiusBottomLeft = value;
                    InvalidateParent();
                }
            }
        }

        [DefaultValue(true)]
        public bool RadiusBottomRight
        {
            get { return radiusBottomRight; }
            set
            {
                if (radiusBottomRight != value)
                {
                    radiusBottomRight = value;
                    InvalidateParent();
                }
            }
        }

        /// <summary>
        /// Four comma-separated booleans in corner order (top-left, top-right, bottom-left,
        /// bottom-right); null when the text is not that.
        /// </summary>
        internal static CustomizableEdges TryParse(string text)
        {
            // Split keeps empty entries, so "true,,false,true" has four parts and fails in
            // bool.TryParse instead of on the count; null text would throw here.
            var parts = text.Split(',');
            var corners = new bool[4];
            if (parts.Length != 4)
                return null;
            // bool.TryParse ignores case, so " True, false ,TRUE,false" gives true, false, true,
            // false; any other word returns null.
            for (int i = 0; i < 4; i++)
                if (!bool.TryParse(parts[i].Trim(), out corners[i]))
                    return null;
            return new CustomizableEdges { RadiusTopLeft = corners[0], RadiusTopRight = corners[1], RadiusBottomLeft = corners[2], RadiusBottomRight = corners[3] };
        }

        /// <summary>
        /// Sets all four corners at once.
        /// </summary>
        public bool RoundCorners
        {
            // The chained assignment sets RadiusBottomRight first and RadiusTopLeft last, so
            // Parent may be invalidated once per corner that changes, up to four times.
            set { RadiusTopLeft = RadiusTopRight = RadiusBottomLeft = RadiusBottomRight = value; }
        }
    }
}
