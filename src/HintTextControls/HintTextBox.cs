/*
 * A rounded-frame text input whose inner borderless TextBox shows grey hint text while it is
 * empty. The outer control lays out the editor, paints the frame and border colour, and forwards
 * the editor's hover and focus events to its own handlers so that the frame reacts to them too. A
 * nested NativeWindow subclasses the editor's handle and draws the hint over the editor after each
 * message 15 has been handled. That NativeWindow also invalidates the editor on typing and mouse
 * activity. It detaches when the editor's handle is destroyed and reattaches when the handle is
 * created again.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Drawing.Design;
using System.Security.Permissions;
using System.Windows.Forms;

namespace HintTextControls
{
    /// <summary>
    /// A UserControl that hosts one borderless TextBox and paints its own rounded frame around it.
    /// </summary>
    [ToolboxItem(false)]
    internal class HintTextBox : UserControl
    {
        /// <summary>
        /// Listens to the editor's window messages by taking over its handle, so the hint can be
        /// drawn on top of the edit control's own painting.
        /// </summary>
        [PermissionSet(SecurityAction.Demand, Name = "FullTrust")]
        private class HintTextWindow : NativeWindow
        {
            private TextBox textBox;

            private string hintText = "";

            private Color hintColor = SystemColors.GrayText;

            /// <summary>
            /// Reading textBox.Handle creates the edit handle if it does not exist yet, so the
            /// handle can be assigned here even before the box is shown.
            /// </summary>
            public HintTextWindow(TextBox textBox)
            {
                this.textBox = textBox;
                AssignHandle(this.textBox.Handle);
                textBox.TextChanged += new EventHandler(TextBox_TextChanged);
                textBox.MouseDown += new MouseEventHandler(TextBox_MouseDown);
                textBox.MouseUp += new MouseEventHandler(TextBox_MouseUp);
                textBox.MouseLeave += new EventHandler(TextBox_MouseLeave);
                textBox.HandleDestroyed += new EventHandler(TextBox_HandleDestroyed);
                textBox.HandleCreated += new EventHandler(TextBox_HandleCreated);
            }

            /// <summary>
            /// A recreated edit handle is subclassed again, so the hint keeps being drawn.
            /// </summary>
            private void TextBox_HandleCreated(object sender, EventArgs e)
            {
                AssignHandle(textBox.Handle);
            }

            /// <summary>
            /// Asks for a repaint of the editor, and through WndProc a redraw of the hint; a null
            /// editor is skipped.
            /// </summary>
            private void InvalidateTextBox()
            {
                if (textBox != null)
                {
                    textBox.Invalidate();
                }
            }

            public string HintText
            {
                get { return hintText; }
                set
                {
                    // Equal values return early, so the editor is not repainted needlessly.
                    if (hintText != value)
                    {
                        hintText = value;
                        InvalidateTextBox();
                    }
                }
            }

            public Color HintColor
            {
                get { return hintColor; }
                set
                {
                    if (hintColor != value)
                    {
                        hintColor = value;
                        InvalidateTextBox();
                    }
                }
            }

            /// <summary>
            /// True only for an empty editor with a non-empty hint: Text "" with hint "Search"
            /// gives true, while Text "a", or an empty hint, gives false.
            /// </summary>
            public bool ShouldDrawHint
            {
                get
                {
                    if (textBox == null)
                    {
                        return false;
                    }

                    return string.IsNullOrEmpty(textBox.Text) && !string.IsNullOrEmpty(hintText);
                }
            }

            public void DrawHint()
            {
                if (ShouldDrawHint)
                {
                    TextFormatFlags flags = TextFormatFlags.Default;
                    // Under right-to-left, Left and Right swap so the hint sits where typed text
                    // would start; Center is left as it is.
                    HorizontalAlignment horizontalAlignment = textBox.TextAlign;
                    if (textBox.RightToLeft == RightToLeft.Yes)
                    {
                        if (horizontalAlignment == HorizontalAlignment.Left)
                        {
                            horizontalAlignment = HorizontalAlignment.Right;
                        }
                        else if (horizontalAlignment == HorizontalAlignment.Right)
                        {
                            horizontalAlignment = HorizontalAlignment.Left;
                        }
                    }

                    if (horizontalAlignment == HorizontalAlignment.Left)
                    {
                        flags = TextFormatFlags.Default;
                    }

                    if (horizontalAlignment == HorizontalAlignment.Right)
                    {
                        flags = TextFormatFlags.Right;
                    }

                    if (horizontalAlignment == HorizontalAlignment.Center)
                    {
                        flags = TextFormatFlags.HorizontalCenter;
                    }

                    // An unfocused editor draws the hint without TextRenderer padding, while a
                    // focused one keeps the default padding.
                    flags |= !textBox.Focused ? TextFormatFlags.NoPadding : TextFormatFlags.Default;
                    // The drawing goes straight onto the editor's client area, outside any paint
                    // event, so it has to follow the base painting or the edit control would paint
                    // over it.
                    using (Graphics graphics = textBox.CreateGraphics())
                    {
                        TextRenderer.DrawText(graphics, hintText, textBox.Font, textBox.ClientRectangle,
                            hintColor, textBox.BackColor, flags);
                    }
                }
            }

            /// <summary>
            /// The base procedure runs first so the edit control finishes painting; only then is
            /// the hint drawn over it for message 15.
            /// </summary>
            protected override void WndProc(ref Message m)
            {
                base.WndProc(ref m);
                if (m.Msg == 15)
                {
                    DrawHint();
                }
            }

            /// <summary>
            /// Each of these handlers invalidates the editor so that a paint message follows. For
            /// example, typing the first character repaints the editor without the hint, and
            /// deleting the last character brings the hint back.
            /// </summary>
            private void TextBox_TextChanged(object sender, EventArgs e)
            {
                textBox.Invalidate();
            }

            private void TextBox_MouseDown(object sender, MouseEventArgs e)
            {
                textBox.Invalidate();
            }

            private void TextBox_MouseUp(object sender, MouseEventArgs e)
            {
                textBox.Invalidate();
            }

            private void TextBox_MouseLeave(object sender, EventArgs e)
            {
                textBox.Invalidate();
            }

            /// <summary>
            /// Stops listening to the dying handle. TextBox_HandleCreated later assigns the new
            /// one, and any exception from DestroyHandle is swallowed.
            /// </summary>
            private void TextBox_HandleDestroyed(object sender, EventArgs e)
            {
                ReleaseHandle();
                try
                {
                    DestroyHandle();
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// Owns the hint text and colour; HintText and HintColor on this control only forward to
        /// it.
        /// </summary>
        private HintTextWindow hintWindow;

        /// <summary>
        /// Set on mouse enter and cleared on leave, for this control or the inner editor alike, and
        /// read by OnPaint to choose the border colour.
        /// </summary>
        private bool mouseHovered;

        private IContainer components;

        private TextBox textBox;

        /// <summary>
        /// The inner editor, which scroll binders measure and scroll; its Parent is this box.
        /// </summary>
        internal TextBox InnerTextBox => textBox;

        /// <summary>
        /// Returns the same inner TextBox as InnerTextBox.
        /// </summary>
        internal TextBox Owner => textBox;

        /// <summary>
        /// Content serialization makes the designer write out the properties of this fixed settings
        /// object instead of replacing the object; the same holds for FocusedState and HoverState.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public TextBoxColorSettings DisabledState { get; } = new TextBoxColorSettings();

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public TextBoxColorSettings FocusedState { get; } = new TextBoxColorSettings();

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public TextBoxColorSettings HoverState { get; } = new TextBoxColorSettings();

        /// <summary>
        /// Width of the frame's pen.
        /// </summary>
        [DefaultValue(1)]
        public int LineThickness { get; set; } = 1;

        /// <summary>
        /// Passes straight through to the inner editor, so masking is handled entirely by the
        /// TextBox.
        /// </summary>
        public char PasswordChar
        {
            get { return textBox.PasswordChar; }
            set { textBox.PasswordChar = value; }
        }

        public string LabelText { get; set; } = string.Empty;

        private Color borderColor = SystemColors.ActiveBorder;

        private Color focusBorderColor = SystemColors.ActiveBorder;

        /// <summary>
        /// InitializeComponent must run before the hint window is built, because it is what creates
        /// textBox.
        /// </summary>
        public HintTextBox()
        {
            DoubleBuffered = true;
            InitializeComponent();
            hintWindow = new HintTextWindow(textBox);
            // The colour settings repaint this box when one of their colours changes.
            DisabledState.Control = FocusedState.Control = HoverState.Control = this;
            textBox.MouseEnter += new EventHandler(TextBox_MouseEnter);
            textBox.MouseLeave += new EventHandler(TextBox_MouseLeave);
            textBox.GotFocus += new EventHandler(TextBox_GotFocus);
            textBox.LostFocus += new EventHandler(TextBox_LostFocus);
            // Replaces the designer's placeholder position and size for the editor with ones
            // derived from InnerPadding.
            UpdateTextBoxLayout();
        }

        /// <summary>
        /// A double-click on the frame around the editor selects all of the editor's text.
        /// </summary>
        protected override void OnDoubleClick(EventArgs e)
        {
            textBox.SelectAll();
            base.OnDoubleClick(e);
        }

        /// <summary>
        /// The outer height always follows the editor's height plus the vertical padding, and the
        /// editor is centred vertically with integer division. For example, an editor height of 13
        /// with padding 10,5,10,5 gives Height 23, Left 10, Width equal to Width - 20, and Top 23/2
        /// - 13/2 = 11 - 6 = 5.
        /// </summary>
        private void UpdateTextBoxLayout()
        {
            Height = textBox.Height + InnerPadding.Vertical;
            textBox.Left = InnerPadding.Left;
            textBox.Width = Width - InnerPadding.Horizontal;
            textBox.Top = Height / 2 - textBox.Height / 2;
        }

        protected override void OnResize(EventArgs e)
        {
            UpdateTextBoxLayout();
            base.OnResize(e);
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            mouseHovered = false;
            Invalidate();
            base.OnMouseLeave(e);
        }

        protected override void OnMouseEnter(EventArgs e)
        {
            mouseHovered = true;
            Invalidate();
            base.OnMouseEnter(e);
        }

        protected override void OnGotFocus(EventArgs e)
        {
            Invalidate();
            base.OnGotFocus(e);
        }

        protected override void OnLostFocus(EventArgs e)
        {
            Invalidate();
            base.OnLostFocus(e);
        }

        /// <summary>
        /// The editor's colours are copied from this control on every paint. The background is
        /// cleared to the parent's colour, when there is a parent, so the area outside the rounded
        /// frame blends into it.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            int radius = 7;
            Graphics graphics = e.Graphics;
            textBox.BackColor = BackColor;
            textBox.ForeColor = ForeColor;
            graphics.Clear(Parent != null ? Parent.BackColor : BackColor);

            // Hover or focus on the inner editor also counts, because its enter, leave and focus
            // events are forwarded to this control's handlers.
            // A border colour set in FocusedState or HoverState takes the place of FocusBorderColor.
            Color focusColor = textBox.Focused && FocusedState.BorderColor != Color.Empty ? FocusedState.BorderColor : mouseHovered && HoverState.BorderColor != Color.Empty ? HoverState.BorderColor : FocusBorderColor;
            // For example, a hovered but unfocused box with an empty HoverState.BorderColor uses
            // FocusBorderColor, while a box that is neither hovered nor focused uses BorderColor.
            Color color = mouseHovered || textBox.Focused ? focusColor : BorderColor;
            // The chosen colour goes through RectangleHelper.BlendColors with Color.Black before
            // it becomes the pen. The brush fills the frame with BackColor.
            using (Pen pen = new Pen(RectangleHelper.BlendColors(color, Color.Black, 5.0, true), LineThickness))
            using (SolidBrush brush = new SolidBrush(BackColor))
            {
                RectangleHelper.DrawButtonFrame(graphics, brush, pen, radius,
                    ThemeResources.Default, ClientRectangle);
            }

            // Enabled is copied to the editor during painting. When the control is disabled, its
            // Text is drawn in ForeColor inside the editor's bounds.
            textBox.Enabled = Enabled;
            if (!Enabled)
            {
                // The editor's horizontal alignment is turned into a top-row ContentAlignment; any
                // other value keeps TopLeft.
                HorizontalAlignment textAlign = textBox.TextAlign;
                ContentAlignment contentAlignment = ContentAlignment.TopLeft;
                if (textAlign == HorizontalAlignment.Left)
                {
                    contentAlignment = ContentAlignment.TopLeft;
                }
                else if (textAlign == HorizontalAlignment.Right)
                {
                    contentAlignment = ContentAlignment.TopRight;
                }
                else if (textAlign == HorizontalAlignment.Center)
                {
                    contentAlignment = ContentAlignment.TopCenter;
                }

                TextRenderer.DrawText(graphics, Text, Font, textBox.Bounds, ForeColor, BackColor,
                    RectangleHelper.CreateTextFormatFlags(contentAlignment, RightToLeft, false, false, true));
            }

            base.OnPaint(e);
        }

        [DefaultValue(typeof(Color), "Window")]
        public override Color BackColor
        {
            get { return base.BackColor; }
            set { base.BackColor = value; }
        }

        /// <summary>
        /// The text lives only in the inner editor; this control keeps no copy of it.
        /// </summary>
        public override string Text
        {
            get { return textBox.Text; }
            set { textBox.Text = value; }
        }

        /// <summary>
        /// Exposes Text in the designer under the name "Text", with a multi-line string editor, and
        /// marks it for localization.
        /// </summary>
        [Localizable(true)]
        [DisplayName("Text")]
        [Editor(typeof(MultilineStringEditor), typeof(UITypeEditor))]
        public string EditorText
        {
            get { return Text; }
            set { Text = value; }
        }

        /// <summary>
        /// The inner editor sets no font of its own, so it takes this font and may change its
        /// height; the layout is therefore recomputed.
        /// </summary>
        public override Font Font
        {
            get { return base.Font; }
            set
            {
                if (base.Font == value)
                {
                    return;
                }

                base.Font = value;
                UpdateTextBoxLayout();
            }
        }

        /// <summary>
        /// Stored as the base Padding. Any change moves and resizes the editor and resets this
        /// control's height.
        /// </summary>
        public Padding InnerPadding
        {
            get { return base.Padding; }
            set
            {
                if (base.Padding == value)
                {
                    return;
                }

                base.Padding = value;
                UpdateTextBoxLayout();
            }
        }

        [DefaultValue(typeof(Color), "ActiveBorder")]
        public Color BorderColor
        {
            get { return borderColor; }
            set
            {
                if (borderColor == value)
                {
                    return;
                }

                borderColor = value;
                Invalidate();
            }
        }

        [DefaultValue(typeof(Color), "ActiveBorder")]
        public Color FocusBorderColor
        {
            get { return focusBorderColor; }
            set
            {
                if (focusBorderColor == value)
                {
                    return;
                }

                focusBorderColor = value;
                Invalidate();
            }
        }

        /// <summary>
        /// The hint window compares the value as well and repaints the editor only on a real
        /// change.
        /// </summary>
        [DefaultValue(typeof(Color), "GrayText")]
        public Color HintColor
        {
            get { return hintWindow.HintColor; }
            set
            {
                if (hintWindow.HintColor == value)
                {
                    return;
                }

                hintWindow.HintColor = value;
            }
        }

        [DefaultValue("")]
        public string HintText
        {
            get { return hintWindow.HintText; }
            set
            {
                if (hintWindow.HintText == value)
                {
                    return;
                }

                hintWindow.HintText = value;
            }
        }

        /// <summary>
        /// Only the designer container is disposed here; the child TextBox is owned through
        /// Controls.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// The location and size set here for the editor are overwritten by UpdateTextBoxLayout
        /// once the constructor runs.
        /// </summary>
        private void InitializeComponent()
        {
            textBox = new TextBox();
            SuspendLayout();
            textBox.BorderStyle = BorderStyle.None;
            textBox.Location = new Point(20, 13);
            textBox.Name = "textBox";
            textBox.Size = new Size(100, 13);
            textBox.TabIndex = 0;
            AutoScaleMode = AutoScaleMode.Inherit;
            BackColor = SystemColors.Window;
            Controls.Add(textBox);
            Name = "HintTextBox";
            Size = new Size(139, 38);
            ResumeLayout(false);
            PerformLayout();
        }

        /// <summary>
        /// The editor covers most of this control, so its enter, leave and focus events are passed
        /// on to keep mouseHovered and the frame up to date.
        /// </summary>
        private void TextBox_MouseEnter(object sender, EventArgs e)
        {
            OnMouseEnter(e);
        }

        private void TextBox_MouseLeave(object sender, EventArgs e)
        {
            OnMouseLeave(e);
        }

        private void TextBox_GotFocus(object sender, EventArgs e)
        {
            OnGotFocus(e);
        }

        private void TextBox_LostFocus(object sender, EventArgs e)
        {
            OnLostFocus(e);
        }
    }
}
