/*
 * Lets a borderless window or a single control be moved by pressing and dragging on a target
 * control, and can snap the window to halves, quarters or the whole of the primary screen's
 * working area. Assigning the target hooks its mouse events and starts a 300 ms timer that polls
 * until the target's form can be found, then hooks that form's Resize event and stops. A left
 * press records the cursor's offset from the dragged control, each move repositions it along the
 * allowed axes, and the release ends the drag. While docking is on, moves update a translucent
 * indicator window for the edge zone under the cursor. The release then resizes the form to that
 * indicator or back to its saved undocked size.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Guna.UI2
{
    /// <summary>
    /// One drag state (dragControl, offsets, isDragging) and one dock state are shared by all the
    /// event handlers, so each instance tracks a single drag at a time.
    /// </summary>
    [System.ComponentModel.ToolboxItem(true)]
    [System.Diagnostics.DebuggerStepThrough]
    [System.ComponentModel.Description("The component that is used to drag a borderless winform.")]
    internal class Guna2DragControl : System.ComponentModel.Component
    {
        #region Field Declarations

        /// <summary>
        /// Size to restore when the form leaves a dock zone; form_Resize keeps it current only
        /// while undocked, and DockForm overwrites it just before docking.
        /// </summary>
        private Size _normalSize;
        /// <summary>
        /// Polls for the target's form, because a control may not be parented to a form yet at the
        /// moment it is assigned.
        /// </summary>
        private System.Windows.Forms.Timer formTimer;
        /// <summary>
        /// Null until the timer resolves it; the mouse handlers ignore presses and releases while
        /// it is null.
        /// </summary>
        private Form parentForm;
        private System.ComponentModel.IContainer components;
        private ContainerControl parentContainer;
        private Control parentControl;
        private DragMode dragMode;
        private bool useTransparency;
        private bool allowDock = false;
        /// <summary>
        /// Set by MoveForm and cleared by StopDrag; MoveControl moves nothing while it is false.
        /// </summary>
        private bool isDragging;
        /// <summary>
        /// Cursor-to-control distance captured at the press, so the control keeps the same grip
        /// point under the cursor while it moves.
        /// </summary>
        private int offsetX = 0;
        private int offsetY = 0;
        /// <summary>
        /// Either parentForm or the target control itself, depending on Mode at the moment of the
        /// press.
        /// </summary>
        private Control dragControl;
        /// <summary>
        /// Dock zone the cursor was last seen in; comparing against it keeps the indicator from
        /// being re-shown on every mouse move inside the same zone.
        /// </summary>
        private DockState dockState;
        private DragAxis axis = DragAxis.Both;

        private double customOpacity = 0.9;
        private double dragOpacity = 1;
        private double dockingOpacity = 0.2;
        private Color indicatorsColor = Color.White;

        /// <summary>
        /// A single indicator window is created with the component and reused for every zone.
        /// </summary>
        private DockIndicator indicator = new DockIndicator();

        #endregion

        public Guna2DragControl()
        {
            InitializeComponent();
        }

        public Guna2DragControl(Control control)
        {
            InitializeComponent();
            TargetControl = control;
        }

        public Guna2DragControl(System.ComponentModel.IContainer container)
        {
            // Registering with the container lets the container dispose this component together
            // with the rest of its contents.
            container.Add(this);
            InitializeComponent();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                // Detaching is wrapped so that a failure here cannot stop components, and with it
                // the timer, from being disposed.
                try
                {
                    if (parentForm != null)
                    {
                        parentForm.Load -= new EventHandler(form_Load);
                        parentForm.Resize -= new EventHandler(form_Resize);
                    }
                    if (parentControl != null)
                    {
                        parentControl.MouseDown -= new MouseEventHandler(control_MouseDown);
                    }
                }
                catch { }
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The timer belongs to components, so disposing components also disposes the timer; the
        /// 300 ms interval means the form is found up to about that long after the target is
        /// assigned.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.formTimer = new System.Windows.Forms.Timer(this.components);
            this.formTimer.Interval = 300;
            this.formTimer.Tick += new EventHandler(formTimer_Tick);
        }

        [Browsable(false)]
        [Description("Gets a value that indicates whether the Component is currently in design mode.")]
        public bool IsDesignMode
        {
            // True while the license manager reports a design-time context, as it does inside a
            // designer.
            get { return System.ComponentModel.LicenseManager.UsageMode == System.ComponentModel.LicenseUsageMode.Designtime; }
        }

        [Browsable(false)]
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        [System.ComponentModel.DefaultValue(typeof(ContainerControl), "")]
        public ContainerControl TargetForm
        {
            get { return parentContainer; }
            set { parentContainer = value; }
        }

        [System.ComponentModel.Description("The target control or form to apply drag.")]
        [System.ComponentModel.DefaultValue(typeof(Control), "")]
        public Control TargetControl
        {
            get { return parentControl; }
            set
            {
                // Handlers are moved from the old target to the new one, so a control never
                // receives duplicate subscriptions. The old target's form is dropped and the timer
                // restarts to resolve the new target's form.
                if (parentControl != value)
                {
                    try
                    {
                        if (parentControl != null)
                        {
                            parentControl.MouseDown -= new MouseEventHandler(control_MouseDown);
                            parentControl.MouseUp -= new MouseEventHandler(control_MouseUp);
                            parentControl.MouseMove -= new MouseEventHandler(control_MouseMove);
                        }
                        if (parentForm != null)
                        {
                            parentForm.Load -= new EventHandler(form_Load);
                            parentForm.Resize -= new EventHandler(form_Resize);
                            parentForm = null;
                        }
                        parentControl = value;
                        if (parentControl != null)
                        {
                            parentControl.MouseDown += new MouseEventHandler(control_MouseDown);
                            parentControl.MouseUp += new MouseEventHandler(control_MouseUp);
                            parentControl.MouseMove += new MouseEventHandler(control_MouseMove);
                            if (!formTimer.Enabled) formTimer.Start();
                        }
                    }
                    catch { }
                }
            }
        }

        [Description("Allows you to move the form or control on the vertical, horizontal or both axis.")]
        [System.ComponentModel.DefaultValue(DragAxis.Both)]
        public DragAxis Axis
        {
            get { return axis; }
            set { axis = value; }
        }

        [Description("Gets or sets a value indicating whether the parent form or control will be dragging.")]
        [System.ComponentModel.DefaultValue(DragMode.Form)]
        public DragMode Mode
        {
            get { return dragMode; }
            set { dragMode = value; }
        }

        [Description("Gets or sets a value indicating whether the parent form's opacity or transparency will be changed whenever it's being dragged on screen.")]
        [Browsable(false)]
        [System.ComponentModel.DefaultValue(false)]
        public bool Transparent
        {
            // Alias of UseTransparentDrag that is hidden from the property grid; both read and
            // write the same field.
            get { return UseTransparentDrag; }
            set { UseTransparentDrag = value; }
        }

        [Description("Gets or sets a value indicating whether the parent form's opacity or transparency will be changed whenever it's being dragged on screen.")]
        [System.ComponentModel.DefaultValue(false)]
        public bool UseTransparentDrag
        {
            get { return useTransparency; }
            set { useTransparency = value; }
        }

        [Description("Gets or sets the opacity or transparency value that will be applied when the dragging starts.")]
        [System.ComponentModel.TypeConverter(typeof(OpacityConverter))]
        [System.ComponentModel.Browsable(true)]
        [System.ComponentModel.DefaultValue(0.9)]
        public double DragStartOpacity
        {
            get { return customOpacity; }
            set
            {
                customOpacity = value;
                // Clamped to the range 0.1 to 0.9, so 1.5 is stored as 0.9 and 0.05 as 0.1.
                if (customOpacity > 0.9) customOpacity = 0.9;
                if (customOpacity < 0.1) customOpacity = 0.1;
            }
        }

        [Description("Gets or sets the opacity or transparency value that will be applied when the dragging ends.")]
        [System.ComponentModel.TypeConverter(typeof(OpacityConverter))]
        [System.ComponentModel.Browsable(true)]
        [System.ComponentModel.DefaultValue(typeof(double), "1")]
        public double DragEndOpacity
        {
            get { return dragOpacity; }
            set
            {
                dragOpacity = value;
                if (dragOpacity > 1d) dragOpacity = 1d;
                // Values above 1 become 1 and values of zero or below become 0.1, while something
                // like 0.05 is kept as given.
                if (dragOpacity <= 0d) { dragOpacity = 0.1; }
            }
        }

        [Description("Gets or sets a value indicating whether the docking indicators will be used on the parent form.")]
        [System.ComponentModel.Browsable(true)]
        [System.ComponentModel.DefaultValue(false)]
        public bool AllowDock
        {
            get { return allowDock; }
            set { allowDock = value; }
        }

        [Description("Gets or sets the opacity or transparency of the docking indicators.")]
        [System.ComponentModel.DefaultValue(0.2)]
        [System.ComponentModel.TypeConverter(typeof(OpacityConverter))]
        [System.ComponentModel.Browsable(true)]
        public double DockIndicatorOpacity
        {
            get { return dockingOpacity; }
            // Stored unclamped and copied onto the indicator each time ShowIndicator runs.
            set { dockingOpacity = value; }
        }

        [Description("Gets or sets the color of the docking indicators.")]
        [System.ComponentModel.DefaultValue(typeof(Color), "White")]
        [System.ComponentModel.Browsable(true)]
        public Color DockIndicatorColor
        {
            get { return indicatorsColor; }
            set { indicatorsColor = value; }
        }

        public void FetchControl(Control control)
        {
            // Same effect as assigning TargetControl, including moving the event subscriptions
            // over.
            TargetControl = control;
        }

        void form_Resize(object sender, EventArgs e)
        {
            if (parentForm == null) return;
            // Sizes are recorded only while undocked, so a docked resize never replaces the size
            // the form returns to.
            if (dockState == DockState.None) _normalSize = parentForm.Size;
        }

        void form_Load(object sender, EventArgs e)
        {
        }

        void control_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            // Both flags are true for DragAxis.Both; Horizontal changes only Left and Vertical
            // changes only Top.
            bool vertical = axis == DragAxis.Vertical || axis == DragAxis.Both;
            bool horizontal = axis == DragAxis.Horizontal || axis == DragAxis.Both;

            MoveControl(horizontal, vertical);
        }

        void control_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            // As with the press, nothing was started before the timer resolved the parent form.
            if (parentForm == null) return;
            StopDrag();
        }

        void CheckDocking()
        {
            if (allowDock) UpdateDockIndicator();
        }

        /// <summary>
        /// parentForm is dereferenced without a null check: the mouse handlers return before a
        /// drag starts or ends while it is unresolved.
        /// </summary>
        void OnDragStarted()
        {
            if (allowDock) UpdateDockIndicator();
            if (UseTransparentDrag) parentForm.Opacity = DragStartOpacity;
        }

        void OnDragEnded()
        {
            if (allowDock) UpdateDockIndicator();
            if (UseTransparentDrag) parentForm.Opacity = DragEndOpacity;
            if (allowDock) DockForm();
        }

        void control_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            // Only the left button starts a drag; other buttons are ignored.
            if (e.Button == System.Windows.Forms.MouseButtons.Left)
            {
                if (parentForm == null) return;
                // In Form mode the whole window moves; otherwise the target control moves within
                // its parent.
                if (dragMode == DragMode.Form)
                {
                    MoveForm(parentForm);
                }
                else
                {
                    MoveForm(parentControl);
                }
            }
        }

        Form ToForm(ContainerControl container)
        {
            if (container is Form) return (Form)container;
            return container.FindForm();
        }

        Form ToForm(Control control)
        {
            if (control is Form) return (Form)control;
            return control.FindForm();
        }

        public void MoveForm(Control control)
        {
            try
            {
                dragControl = control;
                isDragging = true;
                // Offset and later positions both use the screen cursor, so the control moves
                // exactly as far as the cursor: with the cursor at X 500 and Left 100 the offset
                // is 400, and a move to X 530 sets Left to 130.
                this.offsetX = Control.MousePosition.X - dragControl.Left;
                this.offsetY = Control.MousePosition.Y - dragControl.Top;
                OnDragStarted();
            }
            catch (Exception) { }
        }

        /// <summary>
        /// StopDrag runs on every MouseUp, even without a prior drag. OnDragEnded therefore
        /// reapplies DragEndOpacity and, with docking on, resizes the form.
        /// </summary>
        public void StopDrag()
        {
            isDragging = false;
            OnDragEnded();
        }

        public void MoveControl(bool horizontal = true, bool vertical = true)
        {
            try
            {
                if (isDragging)
                {
                    // Docking is checked before the move, so the indicator reflects the cursor
                    // even on an axis that is locked.
                    CheckDocking();
                    int left = Control.MousePosition.X;
                    int top = Control.MousePosition.Y;

                    if (horizontal)
                    {
                        // Exceptions from setting the position are caught below, so a failed move
                        // leaves the drag active and the next move tries again.
                        this.dragControl.Left = left - this.offsetX;
                    }
                    if (vertical)
                    {
                        this.dragControl.Top = top - this.offsetY;
                    }
                }
            }
            catch { }
        }

        void DockForm()
        {
            // A zone under the cursor at release snaps the form to the indicator's bounds; with no
            // zone, the saved undocked size is restored and the location is left where the drag
            // put it.
            if (dockState != DockState.None)
            {
                _normalSize = parentForm.Size;
                parentForm.Size = indicator.Size;
                parentForm.Left = indicator.Left;
                parentForm.Top = indicator.Top;
            }
            else
            {
                parentForm.Size = _normalSize;
            }
            // The indicator is hidden on every release with docking on, whether or not the form
            // was docked.
            indicator.Hide();
        }

        void ShowIndicator(Size size, Point location)
        {
            indicator.BackColor = indicatorsColor;
            indicator.Opacity = dockingOpacity;
            indicator.Size = size;
            indicator.Location = location;
            indicator.Show();
            // Showing the indicator can make it the active window, so focus is handed back to the
            // form being dragged.
            parentForm.Focus();
            parentForm.Select();
        }

        void UpdateDockIndicator()
        {
            int cursorX = System.Windows.Forms.Cursor.Position.X;
            int cursorY = System.Windows.Forms.Cursor.Position.Y;
            int left = Screen.PrimaryScreen.WorkingArea.Left;
            int top = Screen.PrimaryScreen.WorkingArea.Top;
            int height = Screen.PrimaryScreen.WorkingArea.Height;
            int width = Screen.PrimaryScreen.WorkingArea.Width;
            Size size;
            Point location;

            // The equality tests fire only when the cursor sits exactly on the working area's top
            // row or its left or right column.
            if (cursorY == top)
            {
                // On a 1920-wide area starting at 0, X below 100 gives TopLeft, X up to 1820 gives
                // FullScreen, and X above 1820 gives TopRight, with quarters of 960 by half the
                // height.
                if (cursorX < left + 100)
                {
                    size = new Size(width / 2, height / 2);
                    location = new Point(left, top);
                    if (dockState != DockState.TopLeft) ShowIndicator(size, location);
                    dockState = DockState.TopLeft;
                    return;
                }
                // The right-hand bound is the area's right edge, left + width.
                if (cursorX <= left + width - 100)
                {
                    size = new Size(width, height);
                    location = new Point(left, top);
                    if (dockState != DockState.FullScreen) ShowIndicator(size, location);
                    dockState = DockState.FullScreen;
                    return;
                }
                size = new Size(width / 2, height / 2);
                // With left 0 and width 1920, the half-size indicator starts at 1920 - 960 = 960.
                location = new Point(left + width - size.Width, top);
                if (dockState != DockState.TopRight) ShowIndicator(size, location);
                dockState = DockState.TopRight;
                return;
            }
            else if (cursorX == left)
            {
                // On the left column, the top 100 pixels count as the top-left quarter and
                // everything lower gives a full-height left half, 960 wide on a 1920 area.
                if (cursorY >= top + 100)
                {
                    size = new Size(width / 2, height);
                    location = new Point(left, top);
                    if (dockState != DockState.Left) ShowIndicator(size, location);
                    dockState = DockState.Left;
                    return;
                }
                size = new Size(width / 2, height / 2);
                location = new Point(left, top);
                if (dockState != DockState.TopLeft) ShowIndicator(size, location);
                dockState = DockState.TopLeft;
                return;
            }
            else if (cursorX == left + width - 1)
            {
                // The right column is left + width - 1, the last pixel inside the area, and is
                // split at 100 pixels from the top in the same way as the left column.
                if (cursorY >= top + 100)
                {
                    size = new Size(width / 2, height);
                    location = new Point(left + width - size.Width, top);
                    if (dockState != DockState.Right) ShowIndicator(size, location);
                    dockState = DockState.Right;
                    return;
                }
                size = new Size(width / 2, height / 2);
                location = new Point(left + width - size.Width, top);
                if (dockState != DockState.TopRight) ShowIndicator(size, location);
                dockState = DockState.TopRight;
                return;
            }
            else if (dockState != DockState.None)
            {
                // Leaving every zone hides the indicator only if one was showing, and the state
                // then falls back to None.
                indicator.Hide();
            }
            dockState = DockState.None;
        }

        void formTimer_Tick(object sender, EventArgs e)
        {
            // The form is resolved once and its Resize is hooked; _normalSize starts from the
            // form's size at that moment.
            if (parentControl != null && parentForm == null)
            {
                parentForm = ToForm(parentControl);
                if (parentForm != null)
                {
                    _normalSize = parentForm.Size;
                    parentForm.Load += new EventHandler(form_Load);
                    parentForm.Resize += new EventHandler(form_Resize);
                }
            }
            // The timer keeps ticking until a form is found, and it is restarted only when a new
            // target is assigned.
            if (parentForm != null) formTimer.Stop();
        }

        /// <summary>
        /// Borderless, hidden from the taskbar and placed manually, so ShowIndicator's Size and
        /// Location are applied as given; its colour and opacity are replaced each time it is
        /// shown.
        /// </summary>
        private class DockIndicator : Form
        {
            private System.ComponentModel.IContainer components;

            public DockIndicator()
            {
                InitializeComponent();
            }

            protected override void Dispose(bool disposing)
            {
                if (disposing)
                {
                    if (components != null) components.Dispose();
                }
                base.Dispose(disposing);
            }

            /// <summary>
            /// The black colour and 0.5 opacity set here are defaults that ShowIndicator overwrites
            /// before the window is first shown.
            /// </summary>
            private void InitializeComponent()
            {
                this.SuspendLayout();
                this.AutoScaleDimensions = new SizeF(6F, 13F);
                this.AutoScaleMode = AutoScaleMode.Font;
                this.BackColor = Color.Black;
                this.ClientSize = new Size(800, 450);
                this.FormBorderStyle = FormBorderStyle.None;
                this.Name = "Indicator";
                this.Opacity = 0.5;
                this.ShowIcon = false;
                this.ShowInTaskbar = false;
                this.StartPosition = FormStartPosition.Manual;
                this.Text = "Indicator";
                this.ResumeLayout(false);
            }
        }

        /// <summary>
        /// None means the form is undocked; form_Resize and DockForm both branch on that value, and
        /// the other members name the screen region the indicator covers.
        /// </summary>
        private enum DockState
        {
            None = 0,
            Left = 1,
            Right = 2,
            TopLeft = 3,
            TopRight = 4,
            FullScreen = 5,
            BottomLeft = 6,
            BottomRight = 7,
        }
    }
}
