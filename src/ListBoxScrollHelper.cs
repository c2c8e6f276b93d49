using System;
using System.Drawing;
using System.Windows.Forms;
using System.Runtime.CompilerServices;
using System.Runtime.Versioning;

/// <summary>
/// Mirrors a ListBox's native scroll range onto a custom scroll bar and scrolls the list to match
/// when the bar moves.
/// </summary>
internal class ListBoxScrollHelper : ScrollHelper, IDisposable
{
    private ListBox listBox;
    private Control scrollBar;
    private NativeMethods.ScrollInfo lastInfo;

    public override void Attach(Control scrollBar, Control target, ScrollOrientation orientation)
    {
        listBox = (ListBox)target;
        this.scrollBar = scrollBar;
        if (orientation == ScrollOrientation.HorizontalScroll)
        {
            listBox.HorizontalScrollbar = true;
        }
        base.Attach(scrollBar, target, orientation);
        SetTimer(true, 300);
    }

    protected override bool UsesMessageHook => false;

    protected override void OnScrollBarScroll(EventArgs e)
    {
        base.OnScrollBarScroll(e);
        int value = ScrollHelper.GetIntValue(scrollBar, "Value");
        ScrollTo(value);
    }

    public override void UpdateScrollBar()
    {
        base.UpdateScrollBar();
        NativeMethods.ScrollInfo info = GetScrollInfo();
        // Only pushes settings when range or page changes, so the bar is not reset on every
        // update.
        if (info.Minimum != lastInfo.Minimum || info.Maximum != lastInfo.Maximum || info.Page != lastInfo.Page)
        {
            SetMaximum(info.Maximum);
            SetMinimum(info.Minimum);
            SetSmallChange(Orientation == ScrollOrientation.HorizontalScroll ? listBox.Font.Height : 1);
            SetLargeChange(info.Page);
            SetValue(info.Position);
            // Enabled only when a page fits inside the range, i.e. the content overflows; a zero
            // page means nothing is scrollable.
            scrollBar.Enabled = info.Page != 0 && info.Page <= info.Maximum;
            lastInfo = info;
        }
    }

    public ListBoxScrollHelper()
    {
    }
}
