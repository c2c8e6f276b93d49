using System;
using System.Drawing;
using System.Windows.Forms;
using Guna.UI2.WinForms;

namespace CheckedListBoxScrolling
{
    /// <summary>
    /// Binds a scroll bar to a scrollable container (Panel, FlowLayoutPanel, UserControl), in the
    /// manner of TextBoxScrollSyncBase: the bar's range and value follow the container's
    /// VerticalScroll or HorizontalScroll, moving the bar scrolls the container, and unless told
    /// not to the bar lies over the container's right (vertical) or bottom (horizontal) edge.
    /// </summary>
    internal class ScrollSyncBase : IDisposable, IScrollHelper
    {
        private ScrollableControl scrollControl;
        private Control scrollBar;
        private ScrollOrientation orientation;
        private bool fixedLocation;
        private bool isDesignMode;
        private bool disposed;

        protected void BindScrollBar(ScrollableControl control, Control bar, ScrollOrientation scrollOrientation, bool isFixedLocation = true)
        {
            if (control == null || bar == null)
                return;
            // The handle is created first, so the container's scroll state exists when read.
            _ = control.Handle;
            scrollControl = control;
            scrollBar = bar;
            orientation = scrollOrientation;
            fixedLocation = isFixedLocation;
            isDesignMode = Guna.UI2.Licensing.DesignModeExtensions.IsInDesignMode(control);
            HookEvents(attach: true);
            UpdateScrollBar();
        }

        private ScrollProperties Properties => orientation == ScrollOrientation.VerticalScroll ? (ScrollProperties)scrollControl.VerticalScroll : scrollControl.HorizontalScroll;

        private void HookEvents(bool attach)
        {
            if (attach)
            {
                scrollControl.Resize += OnControlChanged;
                scrollControl.LocationChanged += OnControlChanged;
                scrollControl.ControlAdded += OnControlChanged;
                scrollControl.ControlRemoved += OnControlChanged;
                scrollControl.MouseWheel += OnControlChanged;
                scrollControl.Scroll += OnControlChanged;
            }
            else
            {
                scrollControl.Resize -= OnControlChanged;
                scrollControl.LocationChanged -= OnControlChanged;
                scrollControl.ControlAdded -= OnControlChanged;
                scrollControl.ControlRemoved -= OnControlChanged;
                scrollControl.MouseWheel -= OnControlChanged;
                scrollControl.Scroll -= OnControlChanged;
            }
            // Each bar type is hooked through its own Scroll event.
            if (scrollBar is ScrollBar standardBar)
            {
                if (attach) standardBar.Scroll += OnScrollBarScroll; else standardBar.Scroll -= OnScrollBarScroll;
            }
            else if (scrollBar is Guna2ScrollBarBase styledBar)
            {
                if (attach) styledBar.Scroll += OnScrollBarScroll; else styledBar.Scroll -= OnScrollBarScroll;
            }
        }

        /// <summary>
        /// Lays the bar over the container's edge: thickness at least 18, inset 1 px and 2 px
        /// shorter when the container has a border.
        /// </summary>
        private void PlaceScrollBar(bool visible)
        {
            if (!fixedLocation)
                return;
            BorderStyle border = scrollControl is Panel panel ? panel.BorderStyle : scrollControl is UserControl userControl ? userControl.BorderStyle : BorderStyle.None;
            int offset = border != BorderStyle.None ? 1 : 0;
            int shrink = offset * 2;
            if (orientation == ScrollOrientation.VerticalScroll)
            {
                scrollBar.Width = Math.Max(18, SystemInformation.VerticalScrollBarWidth);
                scrollBar.Height = scrollControl.Height - shrink;
                scrollBar.Location = new Point(scrollControl.Location.X + scrollControl.Width - scrollBar.Width - offset, scrollControl.Location.Y + offset);
            }
            else
            {
                scrollBar.Height = Math.Max(18, SystemInformation.HorizontalScrollBarHeight);
                scrollBar.Width = scrollControl.Width - shrink;
                scrollBar.Location = new Point(scrollControl.Location.X + offset, scrollControl.Location.Y + scrollControl.Height - scrollBar.Height - offset);
            }
            scrollBar.BringToFront();
            if (!isDesignMode)
                scrollBar.Visible = visible;
        }

        /// <summary>
        /// Copies the container's scroll range and position to the bar: steps, then range, then
        /// value, so the value lands inside the new range.
        /// </summary>
        public void UpdateScrollBar()
        {
            if (disposed || scrollControl == null)
                return;
            ScrollProperties properties = Properties;
            PlaceScrollBar(properties.Visible);
            SetBarValue("SmallChange", properties.SmallChange);
            SetBarValue("LargeChange", properties.LargeChange);
            SetBarValue("Minimum", properties.Minimum);
            SetBarValue("Maximum", properties.Maximum);
            SetBarValue("Value", Math.Min(Math.Max(properties.Value, properties.Minimum), properties.Maximum));
        }

        private void SetBarValue(string name, int value)
        {
            if ((int)ReflectionHelper.GetProperty(scrollBar, name) != value)
                ReflectionHelper.SetProperty(scrollBar, name, value);
        }

        /// <summary>
        /// AutoScrollPosition reads back negative but is set with positive offsets, so the kept
        /// axis is negated.
        /// </summary>
        private void OnScrollBarScroll(object sender, ScrollEventArgs e)
        {
            if (orientation == ScrollOrientation.VerticalScroll)
                scrollControl.AutoScrollPosition = new Point(-scrollControl.AutoScrollPosition.X, e.NewValue);
            else
                scrollControl.AutoScrollPosition = new Point(e.NewValue, -scrollControl.AutoScrollPosition.Y);
        }

        private void OnControlChanged(object sender, EventArgs e)
        {
            UpdateScrollBar();
        }

        public void Dispose()
        {
            if (disposed)
                return;
            if (scrollControl != null)
                HookEvents(attach: false);
            disposed = true;
        }
    }
}
