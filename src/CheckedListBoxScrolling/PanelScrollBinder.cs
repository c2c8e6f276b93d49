/*
 * Ties a Panel to one horizontal or vertical scroll bar, standard or Guna2, through the inherited
 * BindScrollBar. Each constructor only forwards the panel, the bar and the flag, adding the
 * orientation that matches the bar's type.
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
    internal class PanelScrollBinder : ScrollSyncBase
    {
        /// <summary>
        /// Every overload defaults fixedLocation to true, so a caller who wants false must pass it
        /// explicitly.
        /// </summary>
        public PanelScrollBinder(Panel panel, HScrollBar hScrollBar, bool fixedLocation = true)
        {
            BindScrollBar(panel, hScrollBar, ScrollOrientation.HorizontalScroll, fixedLocation);
        }

        public PanelScrollBinder(Panel panel, VScrollBar vScrollBar, bool fixedLocation = true)
        {
            BindScrollBar(panel, vScrollBar, ScrollOrientation.VerticalScroll, fixedLocation);
        }

        public PanelScrollBinder(Panel panel, Guna2HScrollBar guna2HScrollBar, bool fixedLocation = true)
        {
            BindScrollBar(panel, guna2HScrollBar, ScrollOrientation.HorizontalScroll, fixedLocation);
        }

        public PanelScrollBinder(Panel panel, Guna2VScrollBar guna2VScrollBar, bool fixedLocation = true)
        {
            BindScrollBar(panel, guna2VScrollBar, ScrollOrientation.VerticalScroll, fixedLocation);
        }
    }
}
