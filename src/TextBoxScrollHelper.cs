/*
 * Drives a separate scroll bar control for a TextBox. AssignHandle stores both controls, turns off
 * the box's own scroll bars and hooks text changes. UpdateScrollBar measures the text and pushes
 * the enabled state, maximum, minimum, small change and large change to the bar. When the bar's
 * value changes, that Value is passed on through SetScrollPosition. AssignHandle must run before
 * the other members, since they use the stored textBox and scrollBar.
 */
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
    public static readonly Size MaxMeasureSize = new Size(int.MaxValue, int.MaxValue);
    public override void AssignHandle(Control scrollBarControl, Control target, ScrollOrientation orientation)
    {
        textBox = (TextBox)target;
        scrollBar = scrollBarControl;
        // Native bars are switched off so that only the external control scrolls the text.
        textBox.ScrollBars = ScrollBars.None;
        // Text edits also call AssociatedControl_SizeChanged, so typing goes through the same path
        // as a resize.
        textBox.TextChanged += AssociatedControl_SizeChanged;
        if (orientation == ScrollOrientation.HorizontalScroll)
        {
            // Wrapped text never exceeds the box width, and GetScrollInfo disables the horizontal
            // bar whenever WordWrap is on.
            textBox.WordWrap = false;
        }
        base.AssignHandle(scrollBarControl, target, orientation);
    }
    public override void Dispose()
    {
        base.Dispose();
        // This check covers Dispose being called before AssignHandle, while textBox is still null.
        if (textBox != null)
        {
            textBox.TextChanged -= AssociatedControl_SizeChanged;
        }
    }
    private NativeScrolling.NativeScrollApi.ScrollBarState GetScrollInfo()
    {
        NativeScrolling.NativeScrollApi.ScrollBarState defaults = default(NativeScrolling.NativeScrollApi.ScrollBarState);
        defaults.Maximum = 100;
        defaults.Minimum = 0;
        defaults.LargeChange = 0;
        defaults.SmallChange = 1;
        defaults.Enabled = true;
        defaults.Visible = true;
        // Starts from a range of 0 to 100 that is enabled and visible; each branch below overrides
        // only what it needs.
        NativeScrolling.NativeScrollApi.ScrollBarState info = defaults;
        if (Orientation == ScrollOrientation.VerticalScroll)
        {
            if (!textBox.Multiline)
            {
                info.Enabled = false;
            }
            else if (textBox.WordWrap)
            {
                Size measured = TextRenderer.MeasureText(textBox.Text, textBox.Font, new Size(textBox.Width, int.MaxValue), TextFormatFlags.TextBoxControl | TextFormatFlags.WordBreak);
                int remaining = measured.Height;
                int lineHeight = textBox.Font.Height;
                int lineCount = 0;
                // The measured height is rounded up to whole lines. For example, a height of 40
                // with lineHeight 15 takes three passes (40, 25, 10), and the extra line makes
                // lineCount 4.
                while (remaining > 0)
                {
                    remaining -= lineHeight;
                    lineCount++;
                }
                lineCount++;
                // Scrolling is enabled only when the lines plus one spare line exceed the box
                // height. For example, 4 lines of 15 px give 75, which is more than a 60 px box,
                // so Maximum becomes 4.
                if (lineHeight * lineCount + lineHeight > textBox.Height)
                {
                    info.Maximum = lineCount;
                    info.LargeChange = GetTrackLength(textBox.Height, lineCount, lineHeight * lineCount);
                    info.SmallChange = 1;
                    info.Minimum = 0;
                }
                else
                {
                    info.Enabled = false;
                }
            }
            else
            {
                // Without wrapping, each entry in Lines counts as one row, plus one extra row.
                int lineCount = textBox.Lines.Length + 1;
                int lineHeight = textBox.Font.Height;
                if (lineHeight * lineCount + lineHeight > textBox.Height)
                {
                    info.Maximum = lineCount;
                    info.LargeChange = GetTrackLength(textBox.Height, lineCount, lineHeight * lineCount);
                    info.SmallChange = 1;
                    info.Minimum = 0;
                }
                else
                {
                    info.Enabled = false;
                }
            }
        }
        else
        {
            // The horizontal range is in pixels, not lines. For example, text 500 px wide in a 200
            // px box gives Maximum 500, LargeChange 200 and SmallChange equal to the font height.
            Size size = TextRenderer.MeasureText(textBox.Text, textBox.Font);
            int textWidth = size.Width;
            if (textBox.WordWrap)
            {
                info.Enabled = false;
            }
            else if (textWidth > textBox.Width)
            {
                info.Minimum = 0;
                info.Maximum = textWidth;
                info.LargeChange = Math.Min(textWidth, textBox.Width);
                info.SmallChange = textBox.Font.Height;
            }
            else
            {
                info.Enabled = false;
            }
        }
        return info;
    }
    protected override void OnScrollingControlValueChanged(EventArgs e)
    {
        base.OnScrollingControlValueChanged(e);
        // scrollBar is typed as Control, so its Value is read by property name.
        int value = GetPropertyValue(scrollBar, "Value");
        SetScrollPosition(value);
    }
    public override void UpdateScrollBar()
    {
        NativeScrolling.NativeScrollApi.ScrollBarState info = default(NativeScrolling.NativeScrollApi.ScrollBarState);
        base.UpdateScrollBar();
        // The state is rebuilt every time from the current text, font and size, after the base
        // update has run.
        info = GetScrollInfo();
        scrollBar.Enabled = info.Enabled;
        SetScrollMaximum(info.Maximum);
        SetScrollMinimum(info.Minimum);
        SetScrollSmallChange(info.SmallChange);
        SetScrollLargeChange(info.LargeChange);
    }
}
