/*
 * Drives a custom scrollbar from a TreeView and scrolls the tree when that scrollbar moves. When
 * nodes are added, removed, expanded or collapsed, a shared handler runs. Each UpdateScrollBar
 * call reads the tree's scroll info, copies it to the scrollbar only when it changed, and enables
 * the scrollbar only when there is something to scroll.
 */
using System;
using System.Windows.Forms;

namespace Guna.UI.WinForms
{
    class TreeViewScrollEvent : Guna.UI2.Native.WinApi.Win32_NativeWindowExtensions, IDisposable
    {
        TreeView tv;
        Control origin;
        ScrollBarHelper.ScrollBarState lastInfo;

        /// <summary>
        /// The tree and origin fields must be set before the base call, because both are used in
        /// the later callbacks.
        /// </summary>
        public override void AssignHandle(Control origin, Control ctrl, ScrollOrientation o)
        {
            tv = (TreeView)ctrl;
            this.origin = origin;

            tv.ControlAdded += AssociatedControl_SizeChanged;
            tv.ControlRemoved += AssociatedControl_SizeChanged;
            tv.AfterCollapse += AssociatedControl_SizeChanged;
            tv.AfterExpand += AssociatedControl_SizeChanged;

            base.AssignHandle(origin, ctrl, o);
            StartValueChangedTimer(true, 300);
        }
        /// <summary>
        /// This expects AssignHandle to have run first, since it unsubscribes from tv.
        /// </summary>
        public override void Dispose()
        {
            base.Dispose();
            tv.ControlAdded -= AssociatedControl_SizeChanged;
            tv.ControlRemoved -= AssociatedControl_SizeChanged;
            tv.AfterCollapse -= AssociatedControl_SizeChanged;
            tv.AfterExpand -= AssociatedControl_SizeChanged;
        }
        protected override bool ShowNativeScrollBars => false;

        protected override void OnScrollingControlValueChanged(EventArgs e)
        {
            base.OnScrollingControlValueChanged(e);
            try
            {
                // The origin's Value is read by property name, so any origin that exposes an
                // integer Value works. A tree with no nodes makes tv.Nodes[0] throw, and the empty
                // catch swallows that.
                int val = GetPropertyValue(origin, "Value");
                if (Orientation == ScrollOrientation.HorizontalScroll)
                    ScrollBarHelper.ScrollTreeViewTo(tv, val, Orientation);
                else
                {
                    // The value counts visible rows from the first root node, expanded children
                    // included.
                    TreeNode top = tv.Nodes[0];
                    // For example, val 3 makes the fourth visible row the top one. A val past the
                    // end stops at the last visible node.
                    for (int i = 0; i < val && top.NextVisibleNode != null; i++) top = top.NextVisibleNode;
                    tv.TopNode = top;
                }
            }
            catch { }
        }
        public override void UpdateScrollBar()
        {
            base.UpdateScrollBar();

            var info = ScrollBarHelper.GetScrollInfo(tv, Orientation);

            // lastInfo starts with all zeros, so the first call with any nonzero value pushes the
            // settings. A change only to Minimum is not detected.
            if (info.Value != lastInfo.Value || info.Maximum != lastInfo.Maximum || info.LargeChange != lastInfo.LargeChange)
            {
                SetScrollMaximum(info.Maximum);
                SetScrollValue(info.Value);
                // Horizontal steps move one font height, while vertical steps move one row.
                SetScrollSmallChange(Orientation == ScrollOrientation.HorizontalScroll ? tv.Font.Height : 1);
                SetScrollLargeChange(info.LargeChange);
                SetScrollMinimum(info.Minimum);
                lastInfo = info;
            }

            // The scrollbar is disabled when the page covers the whole range. For example,
            // LargeChange 12 with Maximum 10 disables it, as does a page of zero or an empty tree.
            if (info.LargeChange == 0 || info.LargeChange > info.Maximum || tv.Nodes.Count == 0)
            {
                origin.Enabled = false;
                return;
            }
            origin.Enabled = true;
        }
    }
}
