/*
 * Scrolls a ScrollableControl from a separate painted scroll bar control, with the control's own
 * scroll bars hidden. AssignHandle turns on AutoScroll and refreshes the painted bar whenever
 * child controls are added or removed. When the painted bar's Value changes, it is copied into
 * AutoScrollPosition on the bar's axis. UpdateScrollBar reads the control's native scroll info and
 * reapplies the range only when minimum, maximum or page size differ from the values cached in
 * lastInfo.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Guna.UI2.WinForms
{
    internal class GunaScrollPainter : Guna.UI2.Native.WinApi.Win32_NativeWindowExtensions, IDisposable
    {
        private ScrollableControl sc;
        private Control scrollBar;
        private NativeScrolling.NativeScrollApi.ScrollInfo lastInfo;

        public override void AssignHandle(Control ctrl, Control scCtrl, ScrollOrientation location)
        {
            sc = (ScrollableControl)scCtrl;
            scrollBar = ctrl;

            sc.AutoScroll = true;
            sc.ControlAdded += AssociatedControl_SizeChanged;
            sc.ControlRemoved += AssociatedControl_SizeChanged;

            base.AssignHandle(ctrl, scCtrl, location);
            // The base timer is started with a 300 interval.
            StartValueChangedTimer(true, 300);
        }

        public override void Dispose()
        {
            base.Dispose();
            sc.ControlAdded -= AssociatedControl_SizeChanged;
            sc.ControlRemoved -= AssociatedControl_SizeChanged;
        }

        protected override bool ShowNativeScrollBars => false;

        protected override void OnScrollingControlValueChanged(EventArgs e)
        {
            base.OnScrollingControlValueChanged(e);
            int value = GetPropertyValue(scrollBar, "Value");
            // The AutoScrollPosition getter returns negated offsets, while the setter takes
            // positive ones. The other axis is negated to keep its place: a horizontal offset of
            // 40 reads back as -40 and is passed in as 40.
            if (Orientation == ScrollOrientation.VerticalScroll)
                sc.AutoScrollPosition = new Point(-sc.AutoScrollPosition.X, value);
            else
                sc.AutoScrollPosition = new Point(value, -sc.AutoScrollPosition.Y);
        }

        public override void UpdateScrollBar()
        {
            base.UpdateScrollBar();

            NativeScrolling.NativeScrollApi.ScrollInfo info = GetScrollProperties();

            // lastInfo starts as all zeros, so the first call applies as soon as any of these
            // fields is nonzero. A change in position alone does not reach this block.
            if (info.Minimum != lastInfo.Minimum || info.Maximum != lastInfo.Maximum || info.Page != lastInfo.Page)
            {
                SetScrollMaximum(info.Maximum);
                SetScrollMinimum(info.Minimum);
                // Horizontal bars step by the control's font height, and vertical bars step by 1.
                SetScrollSmallChange(Orientation == ScrollOrientation.HorizontalScroll ? sc.Font.Height : 1);
                SetScrollLargeChange(info.Page);
                SetScrollValue(info.Position);
                lastInfo = info;
            }

            // The bar is disabled when there is no page, when the page is larger than the range,
            // or when there are no child controls. For example, a page of 200 with a maximum of
            // 150 disables it.
            scrollBar.Enabled = info.Page != 0 && info.Page <= info.Maximum && sc.Controls.Count != 0;
        }
    }
}
