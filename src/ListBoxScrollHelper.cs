/*
 * Mirrors a ListBox's native scroll state onto a separate scroll bar control, and scrolls the list
 * when that bar moves. AssignHandle must run first, because it stores the list and bar that the
 * other overrides read. UpdateScrollBar copies range, page and position from the list to the bar.
 * OnScrollingControlScroll sends the bar's Value back to the list.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Runtime.CompilerServices;
using System.Runtime.Versioning;

internal class ListBoxScrollHelper : Guna.UI2.Native.WinApi.Win32_NativeWindowExtensions, IDisposable
{
    private ListBox listBox;
    private Control scrollBar;
    /// <summary>
    /// Last scroll state pushed to the bar. It starts with every field zero, so a list whose state
    /// is also all zero pushes nothing on its first update.
    /// </summary>
    private NativeScrolling.NativeScrollApi.ScrollInfo lastInfo;

    public override void AssignHandle(Control scrollBar, Control target, ScrollOrientation orientation)
    {
        listBox = (ListBox)target;
        this.scrollBar = scrollBar;
        if (orientation == ScrollOrientation.HorizontalScroll)
        {
            // A horizontal bar needs the list's own horizontal scrolling turned on before the
            // handle is taken.
            listBox.HorizontalScrollbar = true;
        }
        base.AssignHandle(scrollBar, target, orientation);
        StartValueChangedTimer(true, 300);
    }

    protected override bool ShowNativeScrollBars => false;

    protected override void OnScrollingControlScroll(ScrollEventArgs e)
    {
        base.OnScrollingControlScroll(e);
        // The bar has already moved, so its Value is the position the list must scroll to.
        int value = GetPropertyValue(scrollBar, "Value");
        SetScrollPosition(value);
    }

    public override void UpdateScrollBar()
    {
        base.UpdateScrollBar();
        NativeScrolling.NativeScrollApi.ScrollInfo info = GetScrollProperties();
        // Only pushes settings when range, page or position changes, so the bar is not reset on
        // every update but follows the list's own scrolling.
        if (info.Minimum != lastInfo.Minimum || info.Maximum != lastInfo.Maximum || info.Page != lastInfo.Page || info.Position != lastInfo.Position)
        {
            SetScrollMaximum(info.Maximum);
            SetScrollMinimum(info.Minimum);
            // Horizontal steps use the font height in pixels, while vertical steps move one item
            // at a time.
            SetScrollSmallChange(Orientation == ScrollOrientation.HorizontalScroll ? listBox.Font.Height : 1);
            SetScrollLargeChange(info.Page);
            SetScrollValue(info.Position);
            // The bar is usable only when the page is non-zero and fits in the range. For example,
            // Page 10 with Maximum 50 enables it, and Page 0 disables it.
            scrollBar.Enabled = info.Page != 0 && info.Page <= info.Maximum;
            lastInfo = info;
        }
    }

    public ListBoxScrollHelper()
    {
    }
}
