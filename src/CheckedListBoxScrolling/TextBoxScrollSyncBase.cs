/*
 * Keeps a separate scroll bar control in step with a TextBox, a RichTextBox, or the Owner control
 * of a HintTextControls.HintTextBox. AttachTo records the pair, subscribes to the text control's
 * mouse, key, text, font, size and location events and to the bar's Scroll event, then calls
 * RefreshScrollBar, which the text-side handlers call again. RefreshScrollBar may move the bar
 * onto an edge of the text control. It takes range and page values either from ScrollBarHelper or
 * from GDI+ text measurement in the nested metric classes, and copies them onto the bar. Moving
 * the bar runs the other way through ScrollValue, which scrolls the text control, and
 * Dispose(true) removes the subscriptions.
 */
using ControlResizing;
using Guna.UI2.WinForms;
using System;
using System.Drawing;
using System.Windows.Forms;
using CheckedListBoxScrolling;

namespace CheckedListBoxScrolling
{
	internal class TextBoxScrollSyncBase : IDisposable, IScrollHelper
	{
		/// <summary>
		/// Computes horizontal scroll values by measuring the control's text. RefreshScrollBar
		/// calls Measure and then reads the four properties, so they stay 0 until the first
		/// Measure.
		/// </summary>
		private class HorizontalMetrics
		{
			private int maximum;

			private int minimum;

			private int smallChange;

			private int largeChange;

			public int Maximum
			{
				get
				{
					return maximum;
				}
				private set
				{
					maximum = value;
				}
			}

			public int Minimum
			{
				get
				{
					return minimum;
				}
				private set
				{
					minimum = value;
				}
			}

			public int SmallChange
			{
				get
				{
					return smallChange;
				}
				private set
				{
					smallChange = value;
				}
			}

			public int LargeChange
			{
				get
				{
					return largeChange;
				}
				private set
				{
					largeChange = value;
				}
			}

			/// <summary>
			/// Uses the height of "A" in the control's font as one line, truncated to whole pixels;
			/// for example, 15.6 becomes 15.
			/// </summary>
			private int MeasureLineHeight(Control control)
			{
				using (Graphics graphics = control.CreateGraphics())
				{
					return (int)graphics.MeasureString("A", control.Font).Height;
				}
			}

			/// <summary>
			/// Sends message 276 with 4 in the low word and the position in the high word. For
			/// example, 10 gives 4 + 10 * 65536 = 655364. Positions above 32767 wrap into the sign
			/// bit, which leaves the same high word.
			/// </summary>
			public void ScrollTo(Control control, int value)
			{
				ScrollBarHelper.SendMessage(control.Handle, 276, unchecked(4 + value * 65536), 0);
			}

			/// <summary>
			/// Sets Maximum to the pixel width of the widest text line and uses one line height as
			/// the small step.
			/// </summary>
			public void Measure(Control control)
			{
				int charactersFitted = 0;
				int linesFilled = 0;
				// Controls other than TextBox and RichTextBox keep false and are measured with
				// NoWrap.
				bool wordwarp = false;
				if (control is TextBox textBox)
				{
					wordwarp = textBox.WordWrap;
				}
				if (control is RichTextBox richTextBox)
				{
					wordwarp = richTextBox.WordWrap;
				}
				int MaxRange;
				using (StringFormat format = new StringFormat(wordwarp ? StringFormatFlags.LineLimit : StringFormatFlags.NoWrap))
				using (Graphics graphics = control.CreateGraphics())
				{
					// A layout size of 0 leaves width and height unbounded, so the result is the
					// widest of all lines in pixels.
					MaxRange = (int)graphics.MeasureString(control.Text, control.Font, new SizeF(0f, 0f), format, out charactersFitted, out linesFilled).Width;
				}
				SmallChange = MeasureLineHeight(control);
				// The page step is the control width plus one line; for example, width 200 and
				// line height 15 give 215.
				LargeChange = control.Width + SmallChange;
				Minimum = 0;
				Maximum = MaxRange;
			}
		}

		/// <summary>
		/// Computes vertical scroll values from the measured height of the text. The positions it
		/// sends are in pixels, except for a TextBox, where they are converted to lines.
		/// </summary>
		private class VerticalMetrics
		{
			private int maximum;

			private int minimum;

			private int smallChange;

			private int largeChange;

			public int Maximum
			{
				get
				{
					return maximum;
				}
				private set
				{
					maximum = value;
				}
			}

			public int Minimum
			{
				get
				{
					return minimum;
				}
				private set
				{
					minimum = value;
				}
			}

			public int SmallChange
			{
				get
				{
					return smallChange;
				}
				private set
				{
					smallChange = value;
				}
			}

			public int LargeChange
			{
				get
				{
					return largeChange;
				}
				private set
				{
					largeChange = value;
				}
			}

			/// <summary>
			/// Sends message 277 with 4 in the low word and the position in the high word.
			/// </summary>
			public void ScrollTo(Control control, int value)
			{
				if (control is TextBox)
				{
					// Pixels become whole lines by integer division; for example, 47 with a
					// 15-pixel line gives 3, so the parameter is 4 + 3 * 65536 = 196612.
					ScrollBarHelper.SendMessage(control.Handle, 277, unchecked(4 + value / MeasureLineHeight(control) * 65536), 0);
				}
				else
				{
					ScrollBarHelper.SendMessage(control.Handle, 277, unchecked(4 + value * 65536), 0);
				}
			}

			/// <summary>
			/// Sets Maximum to the total height of the text laid out at the control's width, with
			/// one line height as the small step.
			/// </summary>
			public void Measure(Control control)
			{
				int charactersFitted = 0;
				int linesFilled = 0;
				bool wordwarp = false;
				if (control is TextBox textBox)
				{
					wordwarp = textBox.WordWrap;
				}
				if (control is RichTextBox richTextBox)
				{
					wordwarp = richTextBox.WordWrap;
				}
				int MaxRange;
				using (StringFormat format = new StringFormat(wordwarp ? StringFormatFlags.LineLimit : StringFormatFlags.NoWrap))
				using (Graphics graphics = control.CreateGraphics())
				{
					// The width is bounded by the control and the height is unbounded, so wrapped
					// text reports its full height across all lines.
					MaxRange = (int)graphics.MeasureString(control.Text, control.Font, new SizeF(control.Width, 0f), format, out charactersFitted, out linesFilled).Height;
				}
				SmallChange = MeasureLineHeight(control);
				// The page step is the control height minus one line; for example, height 100 and
				// line height 15 give 85.
				LargeChange = control.Height - SmallChange;
				Minimum = 0;
				Maximum = MaxRange;
			}

			private int MeasureLineHeight(Control control)
			{
				using (Graphics graphics = control.CreateGraphics())
				{
					return (int)graphics.MeasureString("A", control.Font).Height;
				}
			}
		}

		private ScrollOrientation orientation;

		private HorizontalMetrics horizontalMetrics = new HorizontalMetrics();

		private VerticalMetrics verticalMetrics = new VerticalMetrics();

		/// <summary>
		/// Range and step values from the last RefreshScrollBar, copied onto the bar; the
		/// ScrollValue setter checks positions against Minimum and Maximum.
		/// </summary>
		private int maximum;

		private int minimum;

		private int smallChange;

		private int largeChange;

		private Control scrollBar;

		/// <summary>
		/// The control that is measured, scrolled and watched for events; for a
		/// HintTextControls.HintTextBox this is its Owner.
		/// </summary>
		private Control textControl;

		/// <summary>
		/// Starts true, so visibility is left alone until AttachTo reads the real design-mode
		/// state.
		/// </summary>
		private bool isDesignMode = true;

		/// <summary>
		/// When false, the bar is never moved or resized, and a text control without its own scroll
		/// bars switches to measured scrolling.
		/// </summary>
		private bool fixedLocation;

		/// <summary>
		/// Last position sent in measured mode, kept because the getter returns it instead of
		/// querying the control.
		/// </summary>
		private int measuredValue;

		/// <summary>
		/// Makes Dispose(bool) act once; later calls do nothing.
		/// </summary>
		private bool disposed;

		public ScrollOrientation Orientation
		{
			get
			{
				return orientation;
			}
			private set
			{
				orientation = value;
			}
		}

		private int Maximum
		{
			get
			{
				return maximum;
			}
			set
			{
				maximum = value;
			}
		}

		private int Minimum
		{
			get
			{
				return minimum;
			}
			set
			{
				minimum = value;
			}
		}

		private int SmallChange
		{
			get
			{
				return smallChange;
			}
			set
			{
				smallChange = value;
			}
		}

		private int LargeChange
		{
			get
			{
				return largeChange;
			}
			set
			{
				largeChange = value;
			}
		}

		/// <summary>
		/// Reads the position from ScrollBarHelper in native mode and from measuredValue in
		/// measured mode; writes go to the matching scroll path.
		/// </summary>
		private int ScrollValue
		{
			get
			{
				if (UsesMeasuredScrolling())
				{
					return measuredValue;
				}
				return ScrollBarHelper.GetScrollPosition(textControl, Orientation);
			}
			set
			{
				// A value outside Minimum..Maximum is ignored, so the control neither scrolls nor
				// records the position.
				if (value >= Minimum && value <= Maximum)
				{
					if (UsesMeasuredScrolling())
					{
						if (Orientation == ScrollOrientation.HorizontalScroll)
						{
							horizontalMetrics.ScrollTo(textControl, value);
						}
						else
						{
							verticalMetrics.ScrollTo(textControl, value);
						}
						// Stored after sending, so the getter reports the position the bar asked
						// for.
						measuredValue = value;
					}
					else
					{
						ScrollBarHelper.ScrollTo(textControl, value, Orientation);
					}
				}
			}
		}

		/// <summary>
		/// Leaves every field at its default. AttachTo must run before RefreshScrollBar, which
		/// reads textControl.Text.
		/// </summary>
		internal TextBoxScrollSyncBase()
		{
		}

		/// <summary>
		/// Each public constructor pairs a text control with one bar type, and the bar type fixes
		/// the orientation: H bars give horizontal, V bars give vertical.
		/// </summary>
		public TextBoxScrollSyncBase(TextBox textBox, HScrollBar hScrollBar, bool fixedLocation = true)
		{
			AttachTo(textBox, hScrollBar, ScrollOrientation.HorizontalScroll, fixedLocation);
		}

		public TextBoxScrollSyncBase(TextBox textBox, VScrollBar vScrollBar, bool fixedLocation = true)
		{
			AttachTo(textBox, vScrollBar, ScrollOrientation.VerticalScroll, fixedLocation);
		}

		public TextBoxScrollSyncBase(TextBox textBox, Guna2HScrollBar guna2HScrollBar, bool fixedLocation = true)
		{
			AttachTo(textBox, guna2HScrollBar, ScrollOrientation.HorizontalScroll, fixedLocation);
		}

		public TextBoxScrollSyncBase(TextBox textBox, Guna2VScrollBar guna2VScrollBar, bool fixedLocation = true)
		{
			AttachTo(textBox, guna2VScrollBar, ScrollOrientation.VerticalScroll, fixedLocation);
		}

		public TextBoxScrollSyncBase(HintTextControls.HintTextBox textBox, HScrollBar hScrollBar, bool fixedLocation = true)
		{
			AttachTo(textBox, hScrollBar, ScrollOrientation.HorizontalScroll, fixedLocation);
		}

		public TextBoxScrollSyncBase(HintTextControls.HintTextBox textBox, VScrollBar vScrollBar, bool fixedLocation = true)
		{
			AttachTo(textBox, vScrollBar, ScrollOrientation.VerticalScroll, fixedLocation);
		}

		public TextBoxScrollSyncBase(HintTextControls.HintTextBox textBox, Guna2HScrollBar guna2HScrollBar, bool fixedLocation = true)
		{
			AttachTo(textBox, guna2HScrollBar, ScrollOrientation.HorizontalScroll, fixedLocation);
		}

		public TextBoxScrollSyncBase(HintTextControls.HintTextBox textBox, Guna2VScrollBar guna2VScrollBar, bool fixedLocation = true)
		{
			AttachTo(textBox, guna2VScrollBar, ScrollOrientation.VerticalScroll, fixedLocation);
		}

		/// <summary>
		/// Does nothing when either argument is null, leaving the instance unattached and the bar
		/// untouched.
		/// </summary>
		internal void AttachTo(Control control, Control bar, ScrollOrientation scrollOrientation, bool isFixedLocation = true)
		{
			HintTextControls.HintTextBox gunaTextBox = default(HintTextControls.HintTextBox);
			if (control != null && bar != null)
			{
				Orientation = scrollOrientation;
				// For a HintTextControls.HintTextBox, events, measuring and placement use the control returned by
				// Owner, not the HintTextControls.HintTextBox itself.
				gunaTextBox = control as HintTextControls.HintTextBox;
				textControl = control;
				if (gunaTextBox != null)
				{
					textControl = gunaTextBox.Owner;
				}
				scrollBar = bar;
				isDesignMode = Guna.UI2.Licensing.DesignModeExtensions.IsInDesignMode(textControl);
				fixedLocation = isFixedLocation;
				// Orientation, textControl and fixedLocation are assigned first because
				// RefreshScrollBar reads them all.
				HookEvents(attach: true);
				RefreshScrollBar();
			}
		}

		/// <summary>
		/// Adds or removes the same set of handlers. The detach branch mirrors the attach branch,
		/// so Dispose(true) undoes exactly what AttachTo added.
		/// </summary>
		private void HookEvents(bool attach)
		{
			Guna2VScrollBar guna2VScrollBar = default(Guna2VScrollBar);
			HScrollBar hScrollBar = default(HScrollBar);
			VScrollBar vScrollBar = default(VScrollBar);
			Guna2HScrollBar guna2HScrollBar = default(Guna2HScrollBar);
			if (textControl != null)
			{
				if (attach)
				{
					textControl.MouseDown += OnTextMouseDown;
					textControl.MouseMove += OnTextMouseMove;
					textControl.MouseUp += OnTextMouseUp;
					textControl.TextChanged += OnTextChanged;
					textControl.FontChanged += OnFontChanged;
					textControl.MouseWheel += OnTextMouseWheel;
					textControl.KeyDown += OnTextKeyDown;
					textControl.KeyUp += OnTextKeyUp;
					textControl.Resize += OnTextResize;
					textControl.LocationChanged += OnTextLocationChanged;
					// Scroll is declared separately on each bar class, so each type is tested; a
					// bar matching none of the four gets no Scroll handler.
					if (scrollBar != null)
					{
						guna2VScrollBar = scrollBar as Guna2VScrollBar;
						if (guna2VScrollBar != null)
						{
							guna2VScrollBar.Scroll += OnScrollBarScroll;
						}
						hScrollBar = scrollBar as HScrollBar;
						if (hScrollBar != null)
						{
							hScrollBar.Scroll += OnScrollBarScroll;
						}
						vScrollBar = scrollBar as VScrollBar;
						if (vScrollBar != null)
						{
							vScrollBar.Scroll += OnScrollBarScroll;
						}
						guna2HScrollBar = scrollBar as Guna2HScrollBar;
						if (guna2HScrollBar != null)
						{
							guna2HScrollBar.Scroll += OnScrollBarScroll;
						}
					}
					return;
				}
				textControl.MouseDown -= OnTextMouseDown;
				textControl.MouseMove -= OnTextMouseMove;
				textControl.MouseUp -= OnTextMouseUp;
				textControl.TextChanged -= OnTextChanged;
				textControl.FontChanged -= OnFontChanged;
				textControl.MouseWheel -= OnTextMouseWheel;
				textControl.KeyDown -= OnTextKeyDown;
				textControl.KeyUp -= OnTextKeyUp;
				textControl.Resize -= OnTextResize;
				textControl.LocationChanged -= OnTextLocationChanged;
				if (scrollBar != null)
				{
					guna2VScrollBar = scrollBar as Guna2VScrollBar;
					if (guna2VScrollBar != null)
					{
						guna2VScrollBar.Scroll -= OnScrollBarScroll;
					}
					hScrollBar = scrollBar as HScrollBar;
					if (hScrollBar != null)
					{
						hScrollBar.Scroll -= OnScrollBarScroll;
					}
					vScrollBar = scrollBar as VScrollBar;
					if (vScrollBar != null)
					{
						vScrollBar.Scroll -= OnScrollBarScroll;
					}
					guna2HScrollBar = scrollBar as Guna2HScrollBar;
					if (guna2HScrollBar != null)
					{
						guna2HScrollBar.Scroll -= OnScrollBarScroll;
					}
				}
			}
		}

		/// <summary>
		/// Lays the bar along the bottom edge of textControl, full width minus any corner space, at
		/// least 18 pixels tall.
		/// </summary>
		private void PlaceHorizontalScrollBar(bool visible)
		{
			int offset = 0;
			int shrink = 0;
			HintTextControls.HintTextBox parentTextBox;
			TextBox textBox;
			// With an unfixed location the bar keeps its size, position and visibility.
			if (!fixedLocation)
			{
				return;
			}
			// The bar sits beside a HintTextControls.HintTextBox in its container, so the parent's location is
			// added to the inner control's. In this branch shrink and offset stay 0.
			parentTextBox = (textControl.Parent as HintTextControls.HintTextBox);
			if (parentTextBox != null)
			{
				// When both scroll bars are shown, the width stops short by one vertical bar's
				// width.
				if (ScrollBarHelper.GetVisibleScrollBars(textControl) == ScrollBars.Both)
				{
					scrollBar.Width = textControl.Width - Math.Max(18, SystemInformation.VerticalScrollBarWidth) - shrink;
				}
				else
				{
					scrollBar.Width = textControl.Width - shrink;
				}
				scrollBar.Height = Math.Max(18, SystemInformation.HorizontalScrollBarHeight);
				scrollBar.Location = new Point(parentTextBox.Location.X + textControl.Location.X + offset, textControl.Location.Y + parentTextBox.Location.Y + textControl.Height - scrollBar.Height - offset);
				scrollBar.BringToFront();
				if (!isDesignMode)
				{
					scrollBar.Visible = visible;
				}
				return;
			}
			// A bordered TextBox or RichTextBox pulls the bar 1 pixel inside the border on each
			// side, so shrink is 2 and offset is 1.
			textBox = (textControl as TextBox);
			if (textBox != null)
			{
				if (textBox.BorderStyle != BorderStyle.None)
				{
					shrink = 2;
					offset = 1;
				}
			}
			else
			{
				RichTextBox richTextBox = textControl as RichTextBox;
				// Any other control type, not inside a HintTextControls.HintTextBox, is left
				// unplaced.
				if (richTextBox == null)
				{
					return;
				}
				if (richTextBox.BorderStyle != BorderStyle.None)
				{
					shrink = 2;
					offset = 1;
				}
			}
			if (ScrollBarHelper.GetVisibleScrollBars(textControl) == ScrollBars.Both)
			{
				scrollBar.Width = textControl.Width - Math.Max(18, SystemInformation.VerticalScrollBarWidth) - shrink;
			}
			else
			{
				scrollBar.Width = textControl.Width - shrink;
			}
			scrollBar.Height = Math.Max(18, SystemInformation.HorizontalScrollBarHeight);
			// For example, a bordered box at (10, 20) sized 200x100 with an 18-pixel bar gives
			// width 198 and location (11, 101).
			scrollBar.Location = new Point(textControl.Location.X + offset, textControl.Location.Y + textControl.Height - scrollBar.Height - offset);
			scrollBar.BringToFront();
			if (!isDesignMode)
			{
				scrollBar.Visible = visible;
			}
		}

		/// <summary>
		/// Lays the bar along the right edge of textControl, full height minus the border shrink,
		/// at least 18 pixels wide.
		/// </summary>
		private void PlaceVerticalScrollBar(bool visible)
		{
			int offset = 0;
			int shrink = 0;
			HintTextControls.HintTextBox parentTextBox;
			TextBox textBox;
			if (!fixedLocation)
			{
				return;
			}
			parentTextBox = (textControl.Parent as HintTextControls.HintTextBox);
			if (parentTextBox != null)
			{
				scrollBar.Height = textControl.Height - shrink;
				scrollBar.Width = Math.Max(18, SystemInformation.VerticalScrollBarWidth);
				// The checked sum throws OverflowException instead of wrapping if the coordinates
				// overflow.
				scrollBar.Location = new Point(checked(parentTextBox.Location.X + textControl.Location.X + textControl.Width - scrollBar.Width) - offset, parentTextBox.Location.Y + textControl.Location.Y + offset);
				scrollBar.BringToFront();
				if (!isDesignMode)
				{
					scrollBar.Visible = visible;
				}
				return;
			}
			textBox = (textControl as TextBox);
			if (textBox != null)
			{
				if (textBox.BorderStyle != BorderStyle.None)
				{
					shrink = 2;
					offset = 1;
				}
			}
			else
			{
				RichTextBox richTextBox = textControl as RichTextBox;
				if (richTextBox == null)
				{
					return;
				}
				if (richTextBox.BorderStyle != BorderStyle.None)
				{
					shrink = 2;
					offset = 1;
				}
			}
			scrollBar.Height = textControl.Height - shrink;
			scrollBar.Width = Math.Max(18, SystemInformation.VerticalScrollBarWidth);
			// For example, a bordered box at (10, 20) sized 200x100 with an 18-pixel bar gives
			// height 98 and location (191, 21).
			scrollBar.Location = new Point(checked(textControl.Location.X + textControl.Width - scrollBar.Width) - offset, textControl.Location.Y + offset);
			scrollBar.BringToFront();
			if (!isDesignMode)
			{
				scrollBar.Visible = visible;
			}
		}

		/// <summary>
		/// Does nothing when either the bar or the text control is missing, and chooses an edge by
		/// Orientation.
		/// </summary>
		private void PlaceScrollBar(ScrollBars scrollBars, bool visible)
		{
			if ((scrollBar != null) & (textControl != null))
			{
				if (Orientation == ScrollOrientation.HorizontalScroll)
				{
					PlaceHorizontalScrollBar(visible);
				}
				else
				{
					PlaceVerticalScrollBar(visible);
				}
			}
		}

		/// <summary>
		/// Shows the bar when the visible scroll bars include this orientation; for example, Both
		/// shows either orientation, while Horizontal hides a vertical bar.
		/// </summary>
		private bool ShouldShowScrollBar(ScrollBars scrollBars)
		{
			checked
			{
				if (Orientation == ScrollOrientation.VerticalScroll)
				{
					if (scrollBars == ScrollBars.Vertical || scrollBars == ScrollBars.Both)
					{
						return true;
					}
					return false;
				}
				if (scrollBars == ScrollBars.Horizontal || scrollBars == ScrollBars.Both)
				{
					return true;
				}
				return false;
			}
		}

		/// <summary>
		/// True only for a TextBox or RichTextBox whose own ScrollBars setting is None while
		/// fixedLocation is false; every other case reads scroll state through ScrollBarHelper.
		/// </summary>
		private bool UsesMeasuredScrolling()
		{
			RichTextBox richTextBox = default(RichTextBox);
			TextBox textBox = textControl as TextBox;
			if (textBox != null)
			{
				if (textBox.ScrollBars == ScrollBars.None)
				{
					return !fixedLocation;
				}
				return false;
			}
			richTextBox = (textControl as RichTextBox);
			if (richTextBox != null)
			{
				if (richTextBox.ScrollBars == RichTextBoxScrollBars.None)
				{
					return !fixedLocation;
				}
				return false;
			}
			return false;
		}

		/// <summary>
		/// Places the bar and chooses native or measured values. It then writes SmallChange,
		/// LargeChange, Minimum and Maximum to the bar, and finally Value, so the range is set
		/// before the position.
		/// </summary>
		private void RefreshScrollBar()
		{
			// The snapshot is read on every call but used only in native mode.
			ScrollBarHelper.ScrollBarState snapshot = ScrollBarHelper.GetScrollInfo(textControl, Orientation);
			ScrollBars scrollBars = ScrollBarHelper.GetVisibleScrollBars(textControl);
			bool visible = ShouldShowScrollBar(scrollBars);
			bool measured = UsesMeasuredScrolling();
			PlaceScrollBar(scrollBars, visible);
			if (!measured)
			{
				// In native mode one bar step is one unit and a page is the page size
				// ScrollBarHelper reports.
				SmallChange = 1;
				LargeChange = snapshot.PageSize;
				Minimum = snapshot.Minimum;
				Maximum = snapshot.Maximum;
			}
			else if (Orientation == ScrollOrientation.HorizontalScroll)
			{
				horizontalMetrics.Measure(textControl);
				SmallChange = horizontalMetrics.SmallChange;
				LargeChange = horizontalMetrics.LargeChange;
				Minimum = horizontalMetrics.Minimum;
				Maximum = horizontalMetrics.Maximum;
			}
			else
			{
				verticalMetrics.Measure(textControl);
				SmallChange = verticalMetrics.SmallChange;
				LargeChange = verticalMetrics.LargeChange;
				Minimum = verticalMetrics.Minimum;
				Maximum = verticalMetrics.Maximum;
			}
			// Empty text gets a range equal to one page; for example, LargeChange 85 makes Maximum
			// 85.
			if (textControl.Text == "")
			{
				Maximum = LargeChange;
			}
			// The bar is matched against the four types in this order, and the first match
			// returns; each property is written only when it differs from the bar's current value.
			Guna2VScrollBar guna2VScrollBar = scrollBar as Guna2VScrollBar;
			if (guna2VScrollBar != null)
			{
				if (SmallChange != guna2VScrollBar.SmallChange)
				{
					guna2VScrollBar.SmallChange = SmallChange;
				}
				if (guna2VScrollBar.LargeChange != LargeChange)
				{
					guna2VScrollBar.LargeChange = LargeChange;
				}
				if (Minimum != guna2VScrollBar.Minimum)
				{
					guna2VScrollBar.Minimum = Minimum;
				}
				if (Maximum != guna2VScrollBar.Maximum)
				{
					guna2VScrollBar.Maximum = Maximum;
				}
				// In measured mode the bar's own Value is left as the user set it, since
				// measuredValue came from that bar.
				if (!measured)
				{
					if (ScrollValue != guna2VScrollBar.Value)
					{
						guna2VScrollBar.Value = ScrollValue;
					}
				}
				return;
			}
			VScrollBar vScrollBar = scrollBar as VScrollBar;
			if (vScrollBar != null)
			{
				if (SmallChange != vScrollBar.SmallChange)
				{
					vScrollBar.SmallChange = SmallChange;
				}
				if (vScrollBar.LargeChange != LargeChange)
				{
					vScrollBar.LargeChange = LargeChange;
				}
				if (Minimum != vScrollBar.Minimum)
				{
					vScrollBar.Minimum = Minimum;
				}
				if (Maximum != vScrollBar.Maximum)
				{
					vScrollBar.Maximum = Maximum;
				}
				if (!measured)
				{
					if (ScrollValue != vScrollBar.Value)
					{
						vScrollBar.Value = ScrollValue;
					}
				}
				return;
			}
			Guna2HScrollBar guna2HScrollBar = scrollBar as Guna2HScrollBar;
			if (guna2HScrollBar != null)
			{
				if (SmallChange != guna2HScrollBar.SmallChange)
				{
					guna2HScrollBar.SmallChange = SmallChange;
				}
				if (guna2HScrollBar.LargeChange != LargeChange)
				{
					guna2HScrollBar.LargeChange = LargeChange;
				}
				if (Minimum != guna2HScrollBar.Minimum)
				{
					guna2HScrollBar.Minimum = Minimum;
				}
				if (Maximum != guna2HScrollBar.Maximum)
				{
					guna2HScrollBar.Maximum = Maximum;
				}
				if (!measured)
				{
					if (ScrollValue != guna2HScrollBar.Value)
					{
						guna2HScrollBar.Value = ScrollValue;
					}
				}
				return;
			}
			HScrollBar hScrollBar = scrollBar as HScrollBar;
			if (hScrollBar != null)
			{
				if (SmallChange != hScrollBar.SmallChange)
				{
					hScrollBar.SmallChange = SmallChange;
				}
				if (hScrollBar.LargeChange != LargeChange)
				{
					hScrollBar.LargeChange = LargeChange;
				}
				if (Minimum != hScrollBar.Minimum)
				{
					hScrollBar.Minimum = Minimum;
				}
				if (Maximum != hScrollBar.Maximum)
				{
					hScrollBar.Maximum = Maximum;
				}
				if (!measured)
				{
					if (ScrollValue != hScrollBar.Value)
					{
						hScrollBar.Value = ScrollValue;
					}
				}
			}
		}

		/// <summary>
		/// Passes the new bar position to the text control through the range-checked ScrollValue
		/// setter.
		/// </summary>
		private void OnScrollBarScroll(object sender, ScrollEventArgs e)
		{
			ScrollValue = e.NewValue;
		}

		private void OnTextLocationChanged(object sender, EventArgs e)
		{
			RefreshScrollBar();
		}

		private void OnTextKeyDown(object sender, KeyEventArgs e)
		{
			RefreshScrollBar();
		}

		private void OnTextKeyUp(object sender, KeyEventArgs e)
		{
			RefreshScrollBar();
		}

		private void OnTextResize(object sender, EventArgs e)
		{
			RefreshScrollBar();
		}

		private void OnTextMouseDown(object sender, MouseEventArgs e)
		{
			RefreshScrollBar();
		}

		private void OnTextMouseUp(object sender, MouseEventArgs e)
		{
			RefreshScrollBar();
		}

		private void OnTextMouseMove(object sender, MouseEventArgs e)
		{
			// Refreshes only while a button is held, so dragging a selection updates the bar but
			// plain hovering does not.
			if (e.Button != MouseButtons.None)
			{
				RefreshScrollBar();
			}
		}

		private void OnTextChanged(object sender, EventArgs e)
		{
			RefreshScrollBar();
		}

		private void OnFontChanged(object sender, EventArgs e)
		{
			RefreshScrollBar();
		}

		private void OnTextMouseWheel(object sender, MouseEventArgs e)
		{
			RefreshScrollBar();
		}

		/// <summary>
		/// Lets callers force a refresh after changes that none of the hooked events report.
		/// </summary>
		public void UpdateScrollBar()
		{
			RefreshScrollBar();
		}

		/// <summary>
		/// Runs Dispose(false), which only marks the instance disposed and leaves event
		/// subscriptions untouched.
		/// </summary>
		~TextBoxScrollSyncBase()
		{
			Dispose(disposing: false);
		}

		public void Dispose()
		{
			Dispose(disposing: true);
			GC.SuppressFinalize(this);
		}

		/// <summary>
		/// Only the disposing path unhooks events; disposed is set either way, so a second call
		/// does nothing.
		/// </summary>
		protected virtual void Dispose(bool disposing)
		{
			if (!disposed)
			{
				if (disposing)
				{
					HookEvents(attach: false);
				}
				disposed = true;
			}
		}
	}
}
