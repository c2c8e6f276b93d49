/*
 * Drives a custom scroll bar from a RichTextBox's contents by hiding the box's own scroll bars and
 * computing range, step sizes and enabled state itself. Initialize wires the box and bar together
 * and must run before Update or GetScrollInfo, which read the cast field. Update asks
 * GetScrollInfo for a fresh state and pushes it into the bar. The bar's value flows back through
 * OnValueChanged into ScaleRichTextOffset. Vertical bars count lines, while horizontal bars work
 * in pixels of measured text width.
 */
namespace BorderPainting {
    internal class RichTextScrollAdapter : ScrollBarWindow, System.IDisposable {
        private System.Windows.Forms.RichTextBox richTextBox;
        private System.Windows.Forms.Control scrollBar;

        protected override bool IsBorderPainted => false;

        /// <summary>
        /// The container cast throws if it is not a RichTextBox. Word wrap is turned off for
        /// horizontal bars because GetScrollInfo disables the horizontal bar whenever WordWrap is
        /// on. The base call comes last, so the box is already configured when the base runs.
        /// </summary>
        public override void Initialize(System.Windows.Forms.Control scrollBar, System.Windows.Forms.Control container, System.Windows.Forms.ScrollOrientation orientation) {
            richTextBox = (System.Windows.Forms.RichTextBox)container;
            this.scrollBar = scrollBar;
            richTextBox.ScrollBars = System.Windows.Forms.RichTextBoxScrollBars.None;
            richTextBox.TextChanged += OnHostLayoutChanged;
            if (orientation == System.Windows.Forms.ScrollOrientation.HorizontalScroll) {
                richTextBox.WordWrap = false;
            }
            base.Initialize(scrollBar, container, orientation);
        }

        /// <summary>
        /// The null check covers Dispose being called without Initialize having run.
        /// </summary>
        public override void Dispose() {
            base.Dispose();
            if (richTextBox != null) {
                richTextBox.TextChanged -= OnHostLayoutChanged;
            }
        }

        /// <summary>
        /// Unless a branch overrides them, the defaults stand: range 0 to 100, large step 0, small
        /// step 1, enabled and visible. Every disabled path keeps these defaults and only clears
        /// IsEnabled.
        /// </summary>
        private NativeScrolling.NativeScrollApi.ScrollBarState GetScrollInfo() {
            NativeScrolling.NativeScrollApi.ScrollBarState state = default(NativeScrolling.NativeScrollApi.ScrollBarState);
            state.Maximum = 100;
            state.Minimum = 0;
            state.LargeChange = 0;
            state.SmallChange = 1;
            state.IsEnabled = true;
            state.IsVisible = true;

            NativeScrolling.NativeScrollApi.ScrollBarState result = state;

            if (Orientation == System.Windows.Forms.ScrollOrientation.VerticalScroll) {
                if (!richTextBox.Multiline) {
                    result.IsEnabled = false;
                } else if (richTextBox.WordWrap) {
                    System.Drawing.Size textSize = System.Windows.Forms.TextRenderer.MeasureText(richTextBox.Text, richTextBox.Font, new System.Drawing.Size(richTextBox.Width, int.MaxValue), System.Windows.Forms.TextFormatFlags.TextBoxControl | System.Windows.Forms.TextFormatFlags.WordBreak);
                    int lineCount = 0;
                    int lineHeight = richTextBox.Font.Height;
                    int remaining = textSize.Height;
                    // This is a ceiling division plus one extra line. For example, a text height
                    // of 40 with a line height of 16 gives 3 after the loop and 4 after the
                    // increment.
                    while (remaining > 0) {
                        remaining -= lineHeight;
                        lineCount++;
                    }
                    lineCount++;

                    // The check adds one extra line of slack. With 4 lines at 16 pixels, the bar
                    // is enabled only when the box is under 80 pixels tall.
                    if (lineHeight * lineCount + lineHeight > richTextBox.Height) {
                        result.Minimum = 0;
                        result.Maximum = lineCount;
                        result.LargeChange = ScaleToRange(richTextBox.Height, lineCount, lineHeight * lineCount);
                        result.SmallChange = 1;
                    } else {
                        result.IsEnabled = false;
                    }
                } else {
                    // Without wrapping, each entry in Lines is one visual line. One is added, as
                    // in the wrapped branch.
                    int lines = richTextBox.Lines.Length + 1;
                    int lineHeight = richTextBox.Font.Height;

                    if (lineHeight * lines + lineHeight <= richTextBox.Height) {
                        result.IsEnabled = false;
                    } else {
                        result.Minimum = 0;
                        result.Maximum = lines;
                        result.LargeChange = ScaleToRange(richTextBox.Height, lines, lineHeight * lines);
                        result.SmallChange = 1;
                    }
                }
            } else {
                System.Drawing.Size textSize = System.Windows.Forms.TextRenderer.MeasureText(richTextBox.Text, richTextBox.Font);
                int textWidth = textSize.Width;

                if (richTextBox.WordWrap) {
                    result.IsEnabled = false;
                } else if (textWidth <= richTextBox.Width) {
                    result.IsEnabled = false;
                } else {
                    result.Minimum = 0;
                    result.Maximum = textWidth;
                    result.LargeChange = System.Math.Min(textWidth, richTextBox.Width);
                    result.SmallChange = richTextBox.Font.Height;
                }
            }

            return result;
        }

        protected override void OnValueChanged(System.EventArgs e) {
            // Reads a property of the scroll bar by a name produced by the Module call, and hands
            // its value to ScaleRichTextOffset before the base raises the change.
            ScaleRichTextOffset(ScrollBarWindow.GetPropertyValue(scrollBar, Module.ED8H7J6D9F6D5F7X8V9("66535E405E", "1020593324")));
            base.OnValueChanged(e);
        }

        /// <summary>
        /// The setters receive, in order, the minimum, maximum, small step and large step. The
        /// bar's Enabled state then mirrors IsEnabled.
        /// </summary>
        public override void Update() {
            base.Update();
            NativeScrolling.NativeScrollApi.ScrollBarState scrollInfo = GetScrollInfo();
            SetFirstScrollValue(scrollInfo.Minimum);
            SetSecondScrollValue(scrollInfo.Maximum);
            SetThirdScrollValue(scrollInfo.SmallChange);
            SetFourthScrollValue(scrollInfo.LargeChange);
            scrollBar.Enabled = scrollInfo.IsEnabled;
        }
    }
}
