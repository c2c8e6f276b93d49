using System;
using System.Windows.Forms;
using System.Runtime.CompilerServices;
using System.Runtime.Versioning;
using System.Security.Permissions;

[PermissionSet(SecurityAction.Demand, Name = "FullTrust")]
internal class ListViewScrollHelper : ScrollHelper, IDisposable
{
    private const uint WM_HSCROLL = 0x0114;
    private const int SB_LINELEFT = 0;
    private const int SB_LINERIGHT = 1;
    private const int SB_LEFT = 6;
    private const int SB_RIGHT = 7;

    private ListView listView;
    private Control scrollBar;
    private NativeMethods.ScrollInfo lastInfo;
    private int lastValue = -1;

    protected override bool UsesMessageHook => false;

    public override void Attach(Control scrollBar, Control target, ScrollOrientation orientation)
    {
        listView = (ListView)target;
        this.scrollBar = scrollBar;
        listView.ColumnWidthChanged += OnColumnWidthChanged;
        base.Attach(scrollBar, target, orientation);
    }

    public override void Dispose()
    {
        if (listView != null)
        {
            listView.ColumnWidthChanged -= OnColumnWidthChanged;
        }
    }

    protected override void OnScrollBarScroll(EventArgs e)
    {
        base.OnScrollBarScroll(e);
        try
        {
            int value = ScrollHelper.GetIntValue(scrollBar, "Value");
            if (Orientation != ScrollOrientation.HorizontalScroll)
            {
                // Vertical scrolling maps the bar value straight to an item index; an out-of-range
                // index throws and is swallowed below.
                listView.TopItem = listView.Items[value];
                return;
            }
            // At the minimum, jump to the left edge so repeated line steps cannot leave a leftover
            // offset.
            if (value == lastInfo.Minimum)
            {
                NativeMethods.SendMessage(listView.Handle, WM_HSCROLL, (IntPtr)SB_LEFT, IntPtr.Zero);
            }
            else if (value < lastInfo.Maximum - lastInfo.Page)
            {
                // Between the edges only the direction matters: one line step left or right per
                // change, not the distance moved.
                if (value != lastValue)
                {
                    if (value < lastValue)
                    {
                        NativeMethods.SendMessage(listView.Handle, WM_HSCROLL, (IntPtr)SB_LINELEFT, IntPtr.Zero);
                    }
                    else if (value > lastValue)
                    {
                        NativeMethods.SendMessage(listView.Handle, WM_HSCROLL, (IntPtr)SB_LINERIGHT, IntPtr.Zero);
                    }
                }
            }
            else
            {
                // At or past Maximum minus Page the view is at its right end, so jump there
                // directly.
                NativeMethods.SendMessage(listView.Handle, WM_HSCROLL, (IntPtr)SB_RIGHT, IntPtr.Zero);
            }
            lastValue = value;
        }
        catch
        {
        }
    }

    public override void UpdateScrollBar()
    {
        NativeMethods.ScrollInfo info = default(NativeMethods.ScrollInfo);
        base.UpdateScrollBar();
        info = GetScrollInfo();
        if (info.Minimum != lastInfo.Minimum || info.Maximum != lastInfo.Maximum || info.Page != lastInfo.Page)
        {
            SetMaximum(info.Maximum);
            SetMinimum(info.Minimum);
            SetSmallChange(1);
            SetLargeChange(info.Page);
            SetValue(info.Position);
            // -1 marks that no value was recorded yet, so the first comparison starts from the
            // bar's current value.
            if (lastValue == -1)
            {
                lastValue = ScrollHelper.GetIntValue(scrollBar, "Value");
            }
            lastInfo = info;
        }
        // Checked on every update, not only on range changes, so the enabled state follows the
        // current page.
        if (info.Page == 0 || info.Page > info.Maximum)
        {
            scrollBar.Enabled = false;
            return;
        }
        scrollBar.Enabled = true;
    }

    public ListViewScrollHelper()
    {
    }
}
