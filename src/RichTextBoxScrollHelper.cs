/*
 * Drives a separate scroll-bar control for a RichTextBox whose own bars are switched off, sizing
 * the bar's range from measured text. AssignHandle stores the box and bar and hooks TextChanged to
 * AssociatedControl_SizeChanged. UpdateScrollBar asks GetScrollInfo for a range and pushes it into
 * the bar, and a change in the bar's Value is sent back as the scroll position. Dispose unhooks
 * the handler.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
internal class RichTextBoxScrollHelper : Guna.UI2.Native.WinApi.Win32_NativeWindowExtensions, IDisposable
{
	private RichTextBox richTextBox;
	private Control scrollBar;
	protected override bool ShowNativeScrollBars => false;
	public override void AssignHandle(Control scrollBarControl, Control target, ScrollOrientation orientation)
	{
		richTextBox = (RichTextBox)target;
		scrollBar = scrollBarControl;
		richTextBox.ScrollBars = RichTextBoxScrollBars.None;
		richTextBox.TextChanged += AssociatedControl_SizeChanged;
		if (orientation == ScrollOrientation.HorizontalScroll)
		{
			// Horizontal scrolling needs unwrapped text: with WordWrap on, GetScrollInfo disables
			// the horizontal bar.
			richTextBox.WordWrap = false;
		}
		base.AssignHandle(scrollBarControl, target, orientation);
	}
	public override void Dispose()
	{
		base.Dispose();
		// The field is still null if Dispose runs before AssignHandle.
		if (richTextBox != null)
		{
			richTextBox.TextChanged -= AssociatedControl_SizeChanged;
		}
	}
	private NativeScrolling.NativeScrollApi.ScrollBarState GetScrollInfo()
	{
		// Starts from an enabled 0..100 default; each branch below either disables it or replaces
		// the range. The horizontal range is in pixels and the vertical range is in lines.
		NativeScrolling.NativeScrollApi.ScrollBarState info = default(NativeScrolling.NativeScrollApi.ScrollBarState);
		info.Maximum = 100;
		info.Minimum = 0;
		info.LargeChange = 0;
		info.SmallChange = 1;
		info.Enabled = true;
		info.Visible = true;
		NativeScrolling.NativeScrollApi.ScrollBarState result = info;
		if (Orientation != ScrollOrientation.VerticalScroll)
		{
			Size textSize = TextRenderer.MeasureText(richTextBox.Text, richTextBox.Font);
			int textWidth = textSize.Width;
			if (richTextBox.WordWrap)
			{
				result.Enabled = false;
			}
			else if (textWidth > richTextBox.Width)
			{
				result.Minimum = 0;
				result.Maximum = textWidth;
				// This branch is reached only when the text is wider than the box, so this is the
				// box width; e.g. text 500 px wide in a 200 px box gives Maximum 500 and
				// LargeChange 200.
				result.LargeChange = Math.Min(textWidth, richTextBox.Width);
				result.SmallChange = richTextBox.Font.Height;
			}
			else
			{
				result.Enabled = false;
			}
		}
		else if (!richTextBox.Multiline)
		{
			result.Enabled = false;
		}
		else if (richTextBox.WordWrap)
		{
			Size wrappedSize = TextRenderer.MeasureText(richTextBox.Text, richTextBox.Font, new Size(richTextBox.Width, int.MaxValue), TextFormatFlags.TextBoxControl | TextFormatFlags.WordBreak);
			int lineHeight = richTextBox.Font.Height;
			int lineCount = 0;
			int remaining = wrappedSize.Height;
			// Rounds the wrapped height up to whole lines: a height of 45 with 15 px lines gives
			// 3, and the extra line below makes 4.
			while (remaining > 0)
			{
				remaining -= lineHeight;
				lineCount++;
			}
			lineCount++;
			// With 4 lines of 15 px, 4*15+15 = 75 exceeds a 60 px box, so the bar is enabled.
			if (lineHeight * lineCount + lineHeight > richTextBox.Height)
			{
				result.Minimum = 0;
				result.Maximum = lineCount;
				result.LargeChange = GetTrackLength(richTextBox.Height, lineCount, lineHeight * lineCount);
				result.SmallChange = 1;
			}
			else
			{
				result.Enabled = false;
			}
		}
		else
		{
			// Counts the text's lines plus one spare, then applies the same height test as the
			// wrapped case.
			int lineCount = richTextBox.Lines.Length + 1;
			int lineHeight = richTextBox.Font.Height;
			if (lineHeight * lineCount + lineHeight <= richTextBox.Height)
			{
				result.Enabled = false;
			}
			else
			{
				result.Minimum = 0;
				result.Maximum = lineCount;
				result.LargeChange = GetTrackLength(richTextBox.Height, lineCount, lineHeight * lineCount);
				result.SmallChange = 1;
			}
		}
		return result;
	}
	protected override void OnScrollingControlValueChanged(EventArgs e)
	{
		// scrollBar is typed only as Control, so its Value is read by property name.
		SetScrollPosition(GetPropertyValue(scrollBar, "Value"));
		base.OnScrollingControlValueChanged(e);
	}
	public override void UpdateScrollBar()
	{
		base.UpdateScrollBar();
		NativeScrolling.NativeScrollApi.ScrollBarState info = GetScrollInfo();
		SetScrollMaximum(info.Maximum);
		SetScrollMinimum(info.Minimum);
		SetScrollLargeChange(info.LargeChange);
		SetScrollSmallChange(info.SmallChange);
		// Enabled is set last, so a bar that GetScrollInfo disabled still receives the default
		// range above.
		scrollBar.Enabled = info.Enabled;
	}
}
