using System;
using System.Windows.Forms;
using System.Drawing;

internal class TextBoxScrollHelper : Guna.UI2.Native.WinApi.Win32_NativeWindowExtensions, IDisposable {
    private TextBox textBox;
    private Control scrollBar;
    protected override bool ShowNativeScrollBars
    {
        get
        {
            return false;
        }
    }
    public static readonly Size MaxMeasureSize = new Size(2147483647, 2147483647);
    public override void AssignHandle(Control scrollBarControl, Control target, ScrollOrientation orientation)
    {
        textBox = (TextBox)target;
        scrollBar = scrollBarControl;
        // The native bars are turned off so that only the attached bar scrolls the text.
        textBox.ScrollBars = ScrollBars.None;
        textBox.TextChanged += AssociatedControl_SizeChanged;
        if (orientation == ScrollOrientation.HorizontalScroll)
        {
            // Horizontal scrolling needs unwrapped lines, or the text never grows wider than the
            // box.
            textBox.WordWrap = false;
        }
        base.AssignHandle(scrollBarControl, target, orientation);
    }
    public override void Dispose()
    {
        base.Dispose();
        if (textBox != null)
        {
            // Checked for null because Dispose can run before Attach has set the text box.
            textBox.TextChanged -= AssociatedControl_SizeChanged;
        }
    }
    private NativeScrolling.NativeScrollApi.ScrollBarState GetScrollInfo()
    {
        NativeScrolling.NativeScrollApi.ScrollBarState b = default(NativeScrolling.NativeScrollApi.ScrollBarState);
        b.Maximum = 100;
        b.Minimum = 0;
        b.LargeChange = 0;
        b.SmallChange = 1;
        b.Enabled = true;
        b.Visible = true;
        NativeScrolling.NativeScrollApi.ScrollBarState a = b;
        if (Orientation == ScrollOrientation.VerticalScroll)
        {
            if (!textBox.Multiline)
            {
                a.Enabled = false;
            }
            else if (textBox.WordWrap)
            {
                Size e = TextRenderer.MeasureText(textBox.Text, textBox.Font, new Size(textBox.Width, int.MaxValue), TextFormatFlags.TextBoxControl | TextFormatFlags.WordBreak);
                int num = e.Height;
                int num2 = textBox.Font.Height;
                int num3 = 0;
                // Counts lines by stepping down the measured height one font height at a time, so
                // a partial last line still counts. Example: height 50 with font height 16 gives
                // 4, then one spare line makes 5.
                while (num > 0)
                {
                    num -= num2;
                    num3++;
                }
                num3++;
                // Enables scrolling only when the line count plus one more line overflows the box.
                // With 5 lines at 16 pixels, 96 pixels must exceed the box height.
                if (num2 * num3 + num2 > textBox.Height)
                {
                    a.Maximum = num3;
                    a.LargeChange = GetTrackLength(textBox.Height, num3, num2 * num3);
                    a.SmallChange = 1;
                    a.Minimum = 0;
                }
                else
                {
                    a.Enabled = false;
                }
            }
            else
            {
                // Without word wrap each logical line is one visual line, so the line array sets
                // the range, plus one spare line.
                int num4 = textBox.Lines.Length + 1;
                int num5 = textBox.Font.Height;
                if (num5 * num4 + num5 > textBox.Height)
                {
                    a.Maximum = num4;
                    a.LargeChange = GetTrackLength(textBox.Height, num4, num5 * num4);
                    a.SmallChange = 1;
                    a.Minimum = 0;
                }
                else
                {
                    a.Enabled = false;
                }
            }
        }
        else
        {
            // Measured without a width limit, so the width is that of the longest unwrapped line.
            Size size = TextRenderer.MeasureText(textBox.Text, textBox.Font);
            int num6 = size.Width;
            if (textBox.WordWrap)
            {
                // Wrapped text never runs past the box width, so horizontal scrolling stays off.
                a.Enabled = false;
            }
            else if (num6 > textBox.Width)
            {
                a.Minimum = 0;
                a.Maximum = num6;
                // The page step is the visible width, capped at the text width so it never exceeds
                // the range.
                a.LargeChange = Math.Min(num6, textBox.Width);
                a.SmallChange = textBox.Font.Height;
            }
            else
            {
                a.Enabled = false;
            }
        }
        return a;
    }
    protected override void OnScrollingControlValueChanged(EventArgs a)
    {
        base.OnScrollingControlValueChanged(a);
        int num = GetPropertyValue(scrollBar, "Value");
        SetScrollPosition(num);
    }
    public override void EnableScreenImage()
    {
        NativeScrolling.NativeScrollApi.ScrollBarState a = default(NativeScrolling.NativeScrollApi.ScrollBarState);
        base.EnableScreenImage();
        a = GetScrollInfo();
        scrollBar.Enabled = a.Enabled;
        SetScrollMaximum(a.Maximum);
        SetScrollMinimum(a.Minimum);
        SetScrollSmallChange(a.SmallChange);
        SetScrollLargeChange(a.LargeChange);
    }
}
