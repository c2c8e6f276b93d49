using System;
using System.Windows.Forms;
using System.Runtime.CompilerServices;
using System.Runtime.Versioning;
using System.Security.Permissions;

[PermissionSet(SecurityAction.Demand, Name = "FullTrust")]
internal class ListViewScrollEvent : Guna.UI2.Native.WinApi.Win32_NativeWindowExtensions, IDisposable
{
    private const uint WM_HSCROLL = 0x0114;
    private const int SB_LINELEFT = 0;
    private const int SB_LINERIGHT = 1;
    private const int SB_LEFT = 6;
    private const int SB_RIGHT = 7;

    private ListView listView;
    private Control scrollBar;
    private NativeScrolling.NativeScrollApi.ScrollInfo lastInfo;
    private int lastValue = -1;

    protected override bool ShowNativeScrollBars => false;

    public override void AssignHandle(Control scrollBar, Control target, ScrollOrientation orientation)
    {
        listView = (ListView)target;
        this.scrollBar = scrollBar;
        listView.ColumnWidthChanged += AssociatedControl_SizeChanged;
        base.AssignHandle(scrollBar, target, orientation);
    }

    public override void Dispose()
    {
        base.Dispose();
        if (listView != null)
        {
            listView.ColumnWidthChanged -= AssociatedControl_SizeChanged;
        }
    }

    protected override void OnScrollingControlScroll(ScrollEventArgs e)
    {
        base.OnScrollingControlScroll(e);
        try
        {
            int value = GetPropertyValue(scrollBar, "Value");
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
                NativeScrolling.NativeScrollApi.SendMessage(listView.Handle, WM_HSCROLL, (IntPtr)SB_LEFT, IntPtr.Zero);
            }
            else if (value < lastInfo.Maximum - lastInfo.Page)
            {
                // Between the edges only the direction matters: one line step left or right per
                // change, not the distance moved.
                if (value != lastValue)
                {
                    if (value < lastValue)
                    {
                        NativeScrolling.NativeScrollApi.SendMessage(listView.Handle, WM_HSCROLL, (IntPtr)SB_LINELEFT, IntPtr.Zero);
                    }
                    else if (value > lastValue)
                    {
                        NativeScrolling.NativeScrollApi.SendMessage(listView.Handle, WM_HSCROLL, (IntPtr)SB_LINERIGHT, IntPtr.Zero);
                    }
                }
            }
            else
            {
                // At or past Maximum minus Page the view is at its right end, so jump there
                // directly.
                NativeScrolling.NativeScrollApi.SendMessage(listView.Handle, WM_HSCROLL, (IntPtr)SB_RIGHT, IntPtr.Zero);
            }
            lastValue = value;
        }
        catch
        {
        }
    }

    public override void UpdateScrollBar()
    {
        NativeScrolling.NativeScrollApi.ScrollInfo info = default(NativeScrolling.NativeScrollApi.ScrollInfo);
        base.UpdateScrollBar();
        info = GetScrollProperties();
        if (info.Minimum != lastInfo.Minimum || info.Maximum != lastInfo.Maximum || info.Page != lastInfo.Page)
        {
            SetScrollMaximum(info.Maximum);
            SetScrollMinimum(info.Minimum);
            SetScrollSmallChange(1);
            SetScrollLargeChange(info.Page);
            SetScrollValue(info.Position);
            // -1 marks that no value was recorded yet, so the first comparison starts from the
            // bar's current value.
            if (lastValue == -1)
            {
                lastValue = GetPropertyValue(scrollBar, "Value");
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

    public ListViewScrollEvent()
    {
    }
}
