/*
 * Binds a FlowLayoutPanel to a standard or Guna2 scroll bar by handing both to the inherited
 * BindScrollBar. Each call also passes an orientation chosen by the bar's type and the caller's
 * fixedLocation flag. C# picks the constructor from the compile-time type of the bar argument, so
 * a horizontal bar always gets HorizontalScroll and a vertical bar VerticalScroll.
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
    internal class FlowLayoutScrollBinder : ScrollSyncBase
    {
        public FlowLayoutScrollBinder(FlowLayoutPanel flowLayoutPanel, HScrollBar hScrollBar, bool fixedLocation = true)
        {
            BindScrollBar(flowLayoutPanel, hScrollBar, ScrollOrientation.HorizontalScroll, fixedLocation);
        }

        public FlowLayoutScrollBinder(FlowLayoutPanel flowLayoutPanel, VScrollBar vScrollBar, bool fixedLocation = true)
        {
            BindScrollBar(flowLayoutPanel, vScrollBar, ScrollOrientation.VerticalScroll, fixedLocation);
        }

        /// <summary>
        /// Guna2 bars take the same path as the standard bars above, with the orientation fixed by
        /// the overload rather than read from the bar.
        /// </summary>
        public FlowLayoutScrollBinder(FlowLayoutPanel flowLayoutPanel, Guna2HScrollBar guna2HScrollBar, bool fixedLocation = true)
        {
            BindScrollBar(flowLayoutPanel, guna2HScrollBar, ScrollOrientation.HorizontalScroll, fixedLocation);
        }

        public FlowLayoutScrollBinder(FlowLayoutPanel flowLayoutPanel, Guna2VScrollBar guna2VScrollBar, bool fixedLocation = true)
        {
            BindScrollBar(flowLayoutPanel, guna2VScrollBar, ScrollOrientation.VerticalScroll, fixedLocation);
        }
    }
}
