/*
 * Draws a spin-button control with a custom border and two arrows, and turns left mouse presses
 * into up or down steps on an attached NumericUpDown. OnPaint paints a border bitmap from
 * CreateBackgroundImage, then an up arrow and a down arrow made by CreateArrowImage. A press in
 * the top half of the control steps up and a press in the bottom half steps down, right away, then
 * again on a WinForms timer whose interval shrinks on each tick. Releasing the left button stops
 * the repeat. Each step calls UpButton or DownButton on Spinner when it is set and raises
 * UpButtonChanged or DownButtonChanged even when it is not.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Windows.Forms;

namespace App.Controls.NumericEdges
{
    internal class EdgedNumericUpDown : ShadowPanel
    {
        private Guna.UI2.WinForms.Suite.CustomizableEdges customizableEdges;
        private Color borderColor;
        /// <summary>
        /// The button being held, read by each timer tick so a held press keeps stepping the same
        /// way; None when no press is active.
        /// </summary>
        private EdgedNumericUpDown.SpinButton currentButton;
        private System.Windows.Forms.Timer spinTimer;
        /// <summary>
        /// Set once a press lands on a button; a tick that finds it false stops the repeat.
        /// </summary>
        private bool isSpinning;
        /// <summary>
        /// Current repeat delay in milliseconds: reset to 500 on each press and cut by the tick
        /// handler down to a floor of 1.
        /// </summary>
        private int spinInterval;
        private System.Windows.Forms.NumericUpDown spinner;
        /// <summary>
        /// Set by a left-button press whose click count is 2, so the next left release raises the
        /// click and double-click events.
        /// </summary>
        private bool isDoubleClicked;
        private Size buttonSize = new Size(20, 20);

        public EdgedNumericUpDown()
        {
            base.SetStyle(ControlStyles.UserPaint | ControlStyles.ResizeRedraw | ControlStyles.Selectable | ControlStyles.UserMouse | ControlStyles.SupportsTransparentBackColor | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer, true);
            customizableEdges = new Guna.UI2.WinForms.Suite.CustomizableEdges();
            DoubleBuffered = true;
        }

        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        [Description("Style the control's border sides.")]
        public virtual Guna.UI2.WinForms.Suite.CustomizableEdges BorderEdges
        {
            get
            {
                return customizableEdges;
            }
            set
            {
                // The owner is set and the control repainted only when a different instance is
                // assigned; null is stored but gets no owner.
                if (customizableEdges != value)
                {
                    customizableEdges = value;
                    if (customizableEdges != null)
                    {
                        customizableEdges.Parent = this;
                    }
                    base.Invalidate();
                }
            }
        }

        [Browsable(true)]
        [DefaultValue(typeof(Color), "")]
        public Color BorderColor
        {
            get
            {
                return borderColor;
            }
            set
            {
                borderColor = value;
                base.Invalidate();
            }
        }

        public event EventHandler DownButtonChanged;

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        protected virtual void OnDownButtonChanged(EventArgs e)
        {
            if (DownButtonChanged != null)
            {
                DownButtonChanged(this, EventArgs.Empty);
            }
        }

        public event EventHandler UpButtonChanged;

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        protected virtual void OnUpButtonChanged(EventArgs e)
        {
            if (UpButtonChanged != null)
            {
                UpButtonChanged(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Returns a new bitmap that the caller must dispose, Height + Width wide and Height tall,
        /// filled and outlined by the border settings. With BorderRadius above 0 a rounded shape is
        /// filled with BorderColor and outlined in EdgeColor; with no radius, no BackgroundImage
        /// and zero thickness it is a plain BorderColor fill; otherwise only a square outline is
        /// drawn.
        /// </summary>
        private System.Drawing.Image CreateBackgroundImage()
        {
            System.Drawing.Graphics graphics = null;
            Rectangle rect = default(Rectangle);
            System.Drawing.Drawing2D.GraphicsPath gp = null;
            System.Drawing.Bitmap bitmap = new System.Drawing.Bitmap(base.Height + base.Width, base.Height);
            graphics = System.Drawing.Graphics.FromImage(bitmap);
            graphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;
            rect = new System.Drawing.Rectangle(0, 0, bitmap.Width, bitmap.Height);
            if (BorderRadius > 0)
            {
                gp = Guna.UI2.WinForms.Helpers.GraphicsHelper.GetRoundedRectPath(Guna.UI2.WinForms.Helpers.GraphicsHelper.ExpandRectangleFToPan(rect), BorderRadius * 2, BorderEdges);
                using (System.Drawing.SolidBrush fill = new System.Drawing.SolidBrush(this.BorderColor))
                    graphics.FillPath(fill, gp);
                gp.Dispose();
                graphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
                using (System.Drawing.SolidBrush edge = new System.Drawing.SolidBrush(EdgeColor))
                    Guna.UI2.WinForms.Helpers.GraphicsHelper.DrawRoundedRectangle(graphics, edge, rect, BorderRadius, BorderThickness, BorderDashStyle, BorderEdges);
            }
            else if (BackgroundImage == null && BorderThickness == 0)
            {
                using (System.Drawing.SolidBrush fill = new System.Drawing.SolidBrush(BorderColor))
                    graphics.FillRectangle(fill, rect);
            }
            else
            {
                using (System.Drawing.SolidBrush edge = new System.Drawing.SolidBrush(EdgeColor))
                    Guna.UI2.WinForms.Helpers.GraphicsHelper.DrawRoundedRectangle(graphics, edge, rect, BorderThickness, BorderDashStyle);
            }
            graphics.Dispose();
            return bitmap;
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            // The bitmap is drawn starting Height pixels left of the control, so its left part,
            // with the left corners of any rounded shape, falls outside. For Width 40 and Height
            // 30 the bitmap is 70 wide, covers x = -30 to 40, and only its right 40 columns show.
            PaintEventArgs paintEventArgs = e;
            Graphics graphics = paintEventArgs.Graphics;
            using (System.Drawing.Image background = CreateBackgroundImage())
                graphics.DrawImage(background, new Rectangle(-base.Height, 0, base.Width + base.Height, base.Height));
            graphics.PixelOffsetMode = PixelOffsetMode.HighQuality;
            System.Drawing.Image image = CreateArrowImage(ForeColor);
            // The arrow bitmap holds a downward triangle, so flipping it vertically gives the up
            // arrow.
            image.RotateFlip(RotateFlipType.RotateNoneFlipY);
            // Both arrows are scaled from 20x20 to 15x15 and shifted left as the radius grows: for
            // Width 40 and BorderRadius 20, x = 20 - (4 + 2) = 14. The up arrow starts 10 pixels
            // above the middle and the down arrow 4 pixels above it.
            graphics.DrawImage(image, new Rectangle(base.Width / 2 - (4 + BorderRadius / 10), base.Height / 2 - 10, 15, 15));
            image.Dispose();
            using (System.Drawing.Image down = CreateArrowImage(ForeColor))
                graphics.DrawImage(down, new Rectangle(base.Width / 2 - (4 + BorderRadius / 10), base.Height / 2 - 4, 15, 15));
            base.OnPaint(e);
        }

        /// <summary>
        /// On a 20x20 bitmap the triangle's corners are (0, 8), (11, 8) and (5, 14), so it points
        /// down. The caller owns the returned bitmap.
        /// </summary>
        private Bitmap CreateArrowImage(Color color)
        {
            Bitmap bitmap = new Bitmap(20, 20);
            using (System.Drawing.Graphics graphics = System.Drawing.Graphics.FromImage(bitmap))
            using (SolidBrush brush = new SolidBrush(color))
            graphics.FillPolygon(brush, new Point[3]
            {
                new Point(bitmap.Width - 20, bitmap.Height / 2 - 2),
                new Point(bitmap.Width - 9, bitmap.Height / 2 - 2),
                new Point(bitmap.Width - 15, bitmap.Height / 2 + 4)
            });
            return bitmap;
        }

        public event EventHandler CustomGotFocusChanged;

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        protected virtual void OnCustomGotFocusChanged(EventArgs e)
        {
            if (CustomGotFocusChanged != null)
            {
                CustomGotFocusChanged(this, EventArgs.Empty);
            }
        }

        protected override void OnGotFocus(EventArgs e)
        {
            // Handlers of CustomGotFocusChanged run before the base focus handling.
            OnCustomGotFocusChanged(e);
            base.OnGotFocus(e);
        }

        private void StartTimer()
        {
            // The timer is built on first use and again after each StopTimer. Every start resets
            // the delay to 500 ms, so each press begins slow.
            if (spinTimer == null)
            {
                spinTimer = new System.Windows.Forms.Timer();
                spinTimer.Tick += new System.EventHandler(OnSpinTimerTick);
            }
            spinInterval = 500;
            spinTimer.Interval = spinInterval;
            spinTimer.Start();
        }

        private void StopTimer()
        {
            if (spinTimer != null)
            {
                spinTimer.Stop();
                // The timer is disposed and cleared rather than only stopped; StartTimer then
                // creates and subscribes a new one.
                spinTimer.Dispose();
                spinTimer = null;
            }
        }

        internal System.Windows.Forms.NumericUpDown Spinner
        {
            get
            {
                return spinner;
            }
            set
            {
                spinner = value;
            }
        }

        internal void PerformSpin(EdgedNumericUpDown.SpinButton button)
        {
            // Up and Down each step the spinner once when one is attached and raise their event
            // either way; None does nothing.
            if (button != EdgedNumericUpDown.SpinButton.Up)
            {
                if (button == EdgedNumericUpDown.SpinButton.Down)
                {
                    System.Windows.Forms.UpDownBase upDownBase = Spinner;
                    if (upDownBase != null)
                    {
                        upDownBase.DownButton();
                    }
                    OnDownButtonChanged(EventArgs.Empty);
                    return;
                }
                return;
            }
            System.Windows.Forms.UpDownBase upDownBase2 = Spinner;
            if (upDownBase2 != null)
            {
                upDownBase2.UpButton();
            }
            OnUpButtonChanged(EventArgs.Empty);
        }

        private void BeginSpin(MouseEventArgs e)
        {
            // The top half, Height / 2 rows tall, is the up area. The down area is made from it by
            // passing its Bottom as the Y value, so for Height 31 rows 0 to 14 step up. A press in
            // neither area sets None and starts no timer.
            Rectangle left = new Rectangle(0, 0, base.Width, base.Height / 2);
            Rectangle bottom = HintTextControls.RectangleHelper.WithY(left, left.Bottom);
            if (left.Contains(e.Location))
            {
                currentButton = EdgedNumericUpDown.SpinButton.Up;
                PerformSpin(currentButton);
                isSpinning = true;
                StartTimer();
            }
            else
            {
                if (!bottom.Contains(e.Location))
                {
                    currentButton = EdgedNumericUpDown.SpinButton.None;
                    return;
                }
                currentButton = EdgedNumericUpDown.SpinButton.Down;
                PerformSpin(currentButton);
                isSpinning = true;
                StartTimer();
            }
        }

        private void StopSpinning()
        {
            currentButton = EdgedNumericUpDown.SpinButton.None;
            StopTimer();
            isSpinning = false;
        }

        private void OnSpinTimerTick(object sender, System.EventArgs e)
        {
            // A tick after the press ended stops and disposes the timer instead of stepping.
            if (!isSpinning)
            {
                StopSpinning();
                return;
            }
            PerformSpin(currentButton);
            if (spinTimer != null)
            {
                // Each tick keeps 70 percent of the delay with integer division: 500, 350, 245,
                // 171, 119 and so on down to 4, 2, 1, then 1 * 7 / 10 = 0. The clamp keeps it at
                // 1, since a WinForms Timer does not accept an interval of 0 or less.
                spinInterval *= 7;
                spinInterval /= 10;
                if (spinInterval < 1)
                {
                    spinInterval = 1;
                }
                spinTimer.Interval = spinInterval;
            }
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            if (e.Button == MouseButtons.Left)
            {
                // The second press of a double-click also begins a spin, so a double-click steps
                // the value as well as marking the flag.
                if (e.Clicks == 2)
                {
                    isDoubleClicked = true;
                }
                BeginSpin(e);
            }
        }

        protected override void OnMouseUp(MouseEventArgs mevent)
        {
            if (mevent.Button == MouseButtons.Left)
            {
                base.PointToScreen(new Point(mevent.X, mevent.Y));
                // The click events run before the double-click events, and the flag is cleared
                // first, so those handlers already see it as false.
                if (isDoubleClicked)
                {
                    OnMouseClick(mevent);
                    OnClick(mevent);
                    isDoubleClicked = false;
                    OnDoubleClick(mevent);
                    OnMouseDoubleClick(mevent);
                }
                // Every left-button release ends the repeat, whether or not the press started one.
                StopSpinning();
            }
            base.OnMouseUp(mevent);
        }

        /// <summary>
        /// The spin direction that PerformSpin acts on; None stands for a press outside both halves
        /// or no press at all.
        /// </summary>
        internal enum SpinButton
        {
            None,
            Up,
            Down
        }
    }
}
