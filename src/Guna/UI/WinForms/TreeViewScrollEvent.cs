using System;
using System.Windows.Forms;

namespace Guna.UI.WinForms
{
    class TreeViewScrollEvent : ControlScrollEvent, IDisposable
    {
        TreeView tv;
        Control origin;
        ScrollHelper.ScrollInfo lastInfo;

        public override void SetValue(Control origin, Control ctrl, ScrollOrientation o)
        {
            tv = (TreeView)ctrl;
            this.origin = origin;

            // Expanding, collapsing or adding child controls changes the tree's scroll range, so
            // each of these refreshes the bar.
            tv.ControlAdded += SetScrollvalue;
            tv.ControlRemoved += SetScrollvalue;
            tv.AfterCollapse += SetScrollvalue;
            tv.AfterExpand += SetScrollvalue;

            base.SetValue(origin, ctrl, o);
            MessageIncoming(true, 300);
        }
        public override void Dispose()
        {
            // Every handler added in SetValue is removed here; a handler left attached would keep
            // this object alive with the tree.
            base.Dispose();
            tv.ControlAdded -= SetScrollvalue;
            tv.ControlRemoved -= SetScrollvalue;
            tv.AfterCollapse -= SetScrollvalue;
            tv.AfterExpand -= SetScrollvalue;
        }
        protected override bool OpInvisolate => false;

        protected override void SelectedValue(EventArgs e)
        {
            base.SelectedValue(e);
            try
            {
                int val = GetPropertyValue(origin, "Value");
                if (Direction == ScrollOrientation.HorizontalScroll)
                    ScrollHelper.SetScrollPos(tv, val, Direction);
                else
                    tv.TopNode = tv.Nodes[val];
            }
            catch { }
        }
        public override void LeaveOperation()
        {
            base.LeaveOperation();

            var info = GetScrollInfo();

            // The bar is only rewritten when value, maximum or page size changed, so repeated
            // calls do not reset it.
            if (info.Value != lastInfo.Value || info.Maximum != lastInfo.Maximum || info.LargeChange != lastInfo.LargeChange)
            {
                SetMaximum(info.Maximum);
                SetScrollValue(info.Value);
                // Horizontal steps move one font line height; vertical steps move one node.
                SetSmallChange(Direction == ScrollOrientation.HorizontalScroll ? tv.Font.Height : 1);
                SetLargeChange(info.LargeChange);
                SetMinimum(info.Minimum);
                lastInfo = info;
            }

            // A page size of zero or larger than the range, or an empty tree, means there is
            // nothing to scroll, so the bar is disabled.
            if (info.LargeChange == 0 || info.LargeChange > info.Maximum || tv.Nodes.Count == 0)
            {
                origin.Enabled = false;
                return;
            }
            origin.Enabled = true;
        }
    }
}
