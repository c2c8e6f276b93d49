using System;
using System.Drawing;
using System.Windows.Forms;

namespace Guna.UI2.WinForms
{
    /// <summary>
    /// Drives a drawn scroll bar from a ScrollableControl's native scroll info and scrolls the
    /// container when the bar moves.
    /// </summary>
    internal class GunaScrollPainter : GunaScrollPainterBase, IDisposable
    {
        private ScrollableControl sc;
        private Control scrollBar;
        private NativeMethods.SCROLLINFO lastInfo;

        public override void Paint(Control ctrl, Control scCtrl, ScrollOrientation location)
        {
            sc = (ScrollableControl)scCtrl;
            scrollBar = ctrl;

            // AutoScroll must be on so the container keeps native scroll info for Refresh to read.
            sc.AutoScroll = true;
            sc.ControlAdded += ControlAddedOrRemoved;
            sc.ControlRemoved += ControlAddedOrRemoved;

            base.Paint(ctrl, scCtrl, location);
            SetRefreshTimer(true, 300);
        }

        public override void Dispose()
        {
            base.Dispose();
            sc.ControlAdded -= ControlAddedOrRemoved;
            sc.ControlRemoved -= ControlAddedOrRemoved;
        }

        protected override bool OverrideBarInitialValue => false;

        protected override void OnSucceededEventHandling(EventArgs e)
        {
            base.OnSucceededEventHandling(e);
            int value = GetPropertyValue(scrollBar, "Value");
            // AutoScrollPosition reads back negative but is set with positive offsets, so the kept
            // axis is negated.
            if (barLocation == ScrollOrientation.VerticalScroll)
                sc.AutoScrollPosition = new Point(-sc.AutoScrollPosition.X, value);
            else
                sc.AutoScrollPosition = new Point(value, -sc.AutoScrollPosition.Y);
        }

        public override void Refresh()
        {
            base.Refresh();

            NativeMethods.SCROLLINFO info = GetScrollInfo();

            // Range, page and position are pushed only when min, max or page change, so a refresh
            // does not reset the bar while the user drags it.
            if (info.nMin != lastInfo.nMin || info.nMax != lastInfo.nMax || info.nPage != lastInfo.nPage)
            {
                SetMaximum(info.nMax);
                SetMinimum(info.nMin);
                SetSmallChange(barLocation == ScrollOrientation.HorizontalScroll ? sc.Font.Height : 1);
                SetLargeChange(info.nPage);
                SetValue(info.nPos);
                lastInfo = info;
            }

            // Disabled when the page is zero, the page exceeds the maximum, or the container has
            // no child controls.
            scrollBar.Enabled = info.nPage != 0 && info.nPage <= info.nMax && sc.Controls.Count != 0;
        }
    }
}
