/*
 * Base WinForms control that paints itself double-buffered, keeps border, corner-radius and shadow
 * settings, tracks a mouse state, and can imitate transparency by drawing the siblings it overlaps
 * behind its own content. Every visual property setter stores its value and calls Invalidate, so
 * the change shows on the next paint. The mouse and focus overrides update mouseState, but they
 * only request a repaint when the internal isAnimated or isFocusedLook flags are set. For
 * painting, OnPaintBackground runs the base background first and then PaintTransparentBackground.
 */
using ControlStyling;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Windows.Forms;

namespace App.Controls.NumericEdges
{
    /// <summary>
    /// Provides functionality for Transparent Controls that inherits Control instead of UserControl
    /// </summary>
    [ToolboxItem(false)]
    internal class ShadowPanel : Control, Guna.UI2.WinForms.Interfaces.IControl
    {
        /// <summary>
        /// Creates the shadow decoration bound to this control and sets a default Segoe UI 9 font
        /// with white text before applying control styles.
        /// </summary>
        public ShadowPanel()
        {           
            //Double Buffer
            DoubleBuffered = true;
            //Shadows
            shadow = new Guna.UI2.WinForms.Suite.ShadowDecoration(this);

            //Default Property Values
            this.Font = new System.Drawing.Font("Segoe UI", 9);
            this.ForeColor = Color.White;

            // SupportsTransparentBackColor is required before PaintTransparentBackground assigns
            // Color.Transparent to BackColor, because WinForms rejects that value otherwise.
            SetStyle(ControlStyles.UserPaint | ControlStyles.SupportsTransparentBackColor |
                ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw |
                ControlStyles.AllPaintingInWmPaint | ControlStyles.UserMouse | ControlStyles.Selectable, true);
        }

        #region  CalledFromControls Methods and Env

        protected override void OnHandleCreated(EventArgs e)
        {
            // Runs the shared styler before base.OnHandleCreated, so handlers of the HandleCreated
            // event already see the styled control.
            ControlStyler.Apply(this);
            base.OnHandleCreated(e);
        }
        #endregion

        #region CalledFromUser Props (ShapeDecorators)

        private int borderThickness = 0;
        /// <summary>
        /// Gets or sets the border thickness of the control.
        /// </summary>
        [Browsable(true), DefaultValue(0)]
        public int BorderThickness
        {
            get { return borderThickness; }
            set
            {
                // Negative values are clamped, so -3 is stored as 0.
                borderThickness = value < 0 ? 0 : value;
                this.Invalidate();
            }
        }

        private DashStyle borderStyle = DashStyle.Solid;

        /// <summary>
        /// Gets or sets the pattern of dashes and gaps used to draw the border.
        /// </summary>
        [Browsable(true), DefaultValue(DashStyle.Solid)]
        public DashStyle BorderDashStyle
        {
            get { return borderStyle; }
            set { borderStyle = value; this.Invalidate(); }
        }

        private Color borderColor = Color.Black;

        /// <summary>
        /// Gets or sets the color used to draw the border.
        /// </summary>
        [Browsable(true), DefaultValue(typeof(Color), "Black")]
        public Color BorderColor
        {
            get { return borderColor; }
            set { borderColor = value; this.Invalidate(); }
        }

        /// <summary>
        /// The border colour under the name derived controls use when their own BorderColor is a
        /// fill.
        /// </summary>
        [Browsable(false)]
        public Color EdgeColor
        {
            get { return borderColor; }
            // Writes through BorderColor so the repaint still happens, and both names always refer
            // to the same field.
            set { BorderColor = value; }
        }

        private int borderRadius = 0;
        /// <summary>
        /// Gets or sets the radius of the control's curved corners.
        /// </summary>
        [Browsable(true), DefaultValue(0)]
        public int BorderRadius
        {
            get { return borderRadius; }
            set { borderRadius = value; this.Invalidate(); }
        }

        #endregion

        #region Shadows

        private Guna.UI2.WinForms.Suite.ShadowDecoration shadow;

        /// <summary>
        /// Gets or sets properties for Shadows.
        /// </summary>
        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        [Description("Shadow property of the control.")]
        public virtual Guna.UI2.WinForms.Suite.ShadowDecoration Shadow
        {
            get { return shadow; }
            set
            {
                // Assigning the same instance again does nothing; null is accepted and leaves the
                // control without a shadow.
                if (shadow != value)
                {
                    shadow = value;
                    // A new decoration is re-parented to this control so it applies here.
                    if (shadow != null)
                        shadow.Parent = this;
                }
            }
        }

        #endregion

        #region Events(Mouse,KeyBoard)

        private bool isMouseOver;
        protected override void OnMouseDown(MouseEventArgs e)
        {
            // A press counts as the pointer being over the control, even if no enter event arrived
            // first.
            this.isMouseOver = true;
            this.mouseState = Guna.UI2.WinForms.Enums.MouseState.DOWN;
            if (this.isAnimated)
                this.Invalidate();
            base.OnMouseDown(e);
        }
        protected override void OnMouseUp(MouseEventArgs e)
        {
            // If OnMouseLeave ran before the release, isMouseOver is false and the state becomes
            // OUT instead of HOVER.
            this.mouseState = this.isMouseOver ? Guna.UI2.WinForms.Enums.MouseState.HOVER : Guna.UI2.WinForms.Enums.MouseState.OUT;
            if (this.isAnimated)
                this.Invalidate();
            base.OnMouseUp(e);
        }
        protected override void OnMouseEnter(EventArgs e)
        {
            this.isMouseOver = true;
            this.mouseState = Guna.UI2.WinForms.Enums.MouseState.HOVER;
            if (this.isAnimated)
                this.Invalidate();
            base.OnMouseEnter(e);
        }
        protected override void OnMouseLeave(EventArgs e)
        {
            this.isMouseOver = false;
            this.mouseState = Guna.UI2.WinForms.Enums.MouseState.OUT;
            if (this.isAnimated)
                this.Invalidate();
            base.OnMouseLeave(e);
        }
        protected override void OnLostFocus(EventArgs e)
        {
            // Losing focus resets the state to OUT even when the pointer is still over the
            // control.
            this.isMouseOver = false;
            this.mouseState = Guna.UI2.WinForms.Enums.MouseState.OUT;
            if (this.isFocusedLook)
                this.Invalidate();
            base.OnLostFocus(e);
        }
        /// <summary>
        /// Shared state written by the mouse and focus handlers; it starts as OUT.
        /// </summary>
        internal Guna.UI2.WinForms.Enums.MouseState mouseState = Guna.UI2.WinForms.Enums.MouseState.OUT;


        /// <summary>
        /// When these flags are false, state changes are recorded but nothing is repainted.
        /// </summary>
        internal bool isAnimated = false;
        internal bool isFocusedLook = false;
        #endregion
        #region Transparency Mode Methods
        private bool transparentBackground;
        /// <summary>
        /// Set the use of transfarant backgroud on this control.
        /// </summary>
        [Browsable(true), DefaultValue(false), Description("Set the use of transfarant backgroud on this control.")]
        public bool TransparentBackground
        {
            get { return transparentBackground; }
            set { transparentBackground = value; this.Invalidate(); }
        }
        /// <summary>
        /// Gets a value that indicates whether the Component is currently in design mode.
        /// </summary>
        [Browsable(false), Description("Gets a value that indicates whether the Component is currently in design mode.")]
        public bool IsDesignMode
        {
            get { return DesignMode; }
        }
        /// <summary>
        /// Does nothing unless TransparentBackground is true and the control has a parent.
        /// </summary>
        private void PaintTransparentBackground(Graphics graphics)
        {
            if (transparentBackground)
            {
                if (Parent != null)
                {
                    // In a Controls collection, a higher index lies further back in the z-order,
                    // so every index above ownIndex is behind this control.
                    int ownIndex = Parent.Controls.GetChildIndex(this);
                    // The loop walks from the back-most sibling forward, so nearer siblings are
                    // drawn last and end up on top.
                    for (int i = Parent.Controls.Count - 1; i > ownIndex; i--)
                    {
                        Control sibling = Parent.Controls[i];

                        // Only visible siblings whose bounds overlap this control are copied.
                        if (sibling.Bounds.IntersectsWith(Bounds) && sibling.Visible)
                        {
                            // Checking before assigning avoids setting BackColor again on every
                            // paint, since a BackColor change triggers another invalidation.
                            if (BackColor != Color.Transparent)
                                BackColor = Color.Transparent;

                            // The bitmap matches the sibling's size and is created with the
                            // resolution of the target graphics.
                            using (Bitmap bitmap = new Bitmap(sibling.Width, sibling.Height, graphics))
                            {
                                // Moves the origin to the sibling's position relative to this
                                // control; with the sibling at Left 50 and this control at Left
                                // 80, the image is drawn 30 px to the left.
                                graphics.TranslateTransform(sibling.Left - this.Left, sibling.Top - this.Top);

                                graphics.SmoothingMode = SmoothingMode.AntiAlias;
                                graphics.CompositingQuality = CompositingQuality.GammaCorrected;
                                graphics.PixelOffsetMode = PixelOffsetMode.HighQuality;
                                sibling.DrawToBitmap(bitmap, sibling.ClientRectangle);

                                graphics.DrawImageUnscaled(bitmap, Point.Empty);
                                // Undoes the translation so the next sibling and any later drawing
                                // use the original origin, although the quality settings stay
                                // changed.
                                graphics.TranslateTransform(-(sibling.Left - this.Left), -(sibling.Top - this.Top));
                            }
                        }
                    }
                }
            }
        }


        #endregion
        #region Overriden Handlers
        protected override void OnPaintBackground(PaintEventArgs e)
        {
            // The base call fills the normal background first, and the sibling images are then
            // drawn over it.
            base.OnPaintBackground(e);
            this.PaintTransparentBackground(e.Graphics);
        }


        protected override void OnResize(EventArgs e)
        {
            // Repaints the whole surface at the new size before resize handlers run.
            this.Invalidate();
            base.OnResize(e);
        }
        #endregion
    }
}
