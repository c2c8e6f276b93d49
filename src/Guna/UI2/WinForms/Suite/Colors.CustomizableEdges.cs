using System;
using System.ComponentModel;
using System.Globalization;

namespace Guna.UI2.WinForms.Suite
{
    /// <summary>
    /// Lets the designer turn typed text into a CustomizableEdges value while still showing its
    /// members as expandable sub-properties.
    /// </summary>
    internal class CustomizableEdgesConverter : ExpandableObjectConverter
    {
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
            var lmao = value as string;
            if (lmao != null)
            {
                CustomizableEdges owo;

                // When TryParse returns null the string falls through to the base converter, which
                // handles or rejects it as the base class defines.
                if ((owo = CustomizableEdges.TryParse(lmao)) != null)
                {
                    return owo;
                }
            }

            return base.ConvertFrom(context, culture, value);
        }
    }
}
