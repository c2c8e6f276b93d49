/*
 * Links a user control to a separate scroll bar: each constructor accepts a standard WinForms or a
 * Guna horizontal or vertical bar and passes it, with the user control, to the inherited
 * BindScrollBar. The orientation is fixed by the bar's type, and fixedLocation is forwarded
 * unchanged, defaulting to true.
 */
namespace CheckedListBoxScrolling
{
    internal class ScrollBarLinker : ScrollSyncBase
    {
        public ScrollBarLinker(System.Windows.Forms.UserControl userControl, System.Windows.Forms.HScrollBar hScrollBar, bool fixedLocation = true)
        {
            BindScrollBar(userControl, hScrollBar, System.Windows.Forms.ScrollOrientation.HorizontalScroll, fixedLocation);
        }

        public ScrollBarLinker(System.Windows.Forms.UserControl userControl, System.Windows.Forms.VScrollBar vScrollBar, bool fixedLocation = true)
        {
            BindScrollBar(userControl, vScrollBar, System.Windows.Forms.ScrollOrientation.VerticalScroll, fixedLocation);
        }

        /// <summary>
        /// Guna bars are distinct types from HScrollBar and VScrollBar, so each needs its own
        /// overload.
        /// </summary>
        public ScrollBarLinker(System.Windows.Forms.UserControl userControl, Guna.UI2.WinForms.Guna2HScrollBar guna2HScrollBar, bool fixedLocation = true)
        {
            BindScrollBar(userControl, guna2HScrollBar, System.Windows.Forms.ScrollOrientation.HorizontalScroll, fixedLocation);
        }

        public ScrollBarLinker(System.Windows.Forms.UserControl userControl, Guna.UI2.WinForms.Guna2VScrollBar guna2VScrollBar, bool fixedLocation = true)
        {
            BindScrollBar(userControl, guna2VScrollBar, System.Windows.Forms.ScrollOrientation.VerticalScroll, fixedLocation);
        }
    }
}
