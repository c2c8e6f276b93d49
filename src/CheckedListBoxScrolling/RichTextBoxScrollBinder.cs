/*
 * Links a RichTextBox to a standard or Guna2 scroll bar through the text-box base class's
 * AttachTo, rather than the BindScrollBar that the panel binders use. Each of the four
 * constructors forwards its arguments with the orientation that matches its bar type.
 */
using System.Windows.Forms.Design;
using System.Windows.Forms.Design.Behavior;
using System.Windows.Forms;
using Guna.UI2.WinForms;
using Guna.UI2.WinForms.Suite;
using Guna.UI2.WinForms.Enums;
using Guna.UI2.WinForms.Helpers;
using System.ComponentModel.Design;

namespace CheckedListBoxScrolling
{
    internal class RichTextBoxScrollBinder : TextBoxScrollSyncBase
    {
        public RichTextBoxScrollBinder(RichTextBox richTextBox, HScrollBar hScrollBar, bool fixedLocation = true)
        {
            AttachTo(richTextBox, hScrollBar, ScrollOrientation.HorizontalScroll, fixedLocation);
        }

        /// <summary>
        /// A vertical bar always reaches this overload or the Guna2 one, because overloads are
        /// chosen by the bar's compile-time type, so it is paired with VerticalScroll.
        /// </summary>
        public RichTextBoxScrollBinder(RichTextBox richTextBox, VScrollBar vScrollBar, bool fixedLocation = true)
        {
            AttachTo(richTextBox, vScrollBar, ScrollOrientation.VerticalScroll, fixedLocation);
        }

        public RichTextBoxScrollBinder(RichTextBox richTextBox, Guna2HScrollBar guna2HScrollBar, bool fixedLocation = true)
        {
            AttachTo(richTextBox, guna2HScrollBar, ScrollOrientation.HorizontalScroll, fixedLocation);
        }

        public RichTextBoxScrollBinder(RichTextBox richTextBox, Guna2VScrollBar guna2VScrollBar, bool fixedLocation = true)
        {
            AttachTo(richTextBox, guna2VScrollBar, ScrollOrientation.VerticalScroll, fixedLocation);
        }
    }
}
