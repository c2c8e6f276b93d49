/*
 * Lets controls be dragged with the left mouse button and, when a whole form is dragged, snaps it
 * to halves, quarters or the full working area of the screen under the cursor. MoveManager keeps
 * one MoveHandler per attached control. Each handler hooks that control's mouse events, tracks a
 * drag from MouseDown through MouseMove to MouseUp, and calls OnMoveBegin, OnMove and OnMoveEnd in
 * that order. Those hooks apply the opacity settings and, with docking enabled, drive the
 * DockController held in Options.Docking, which picks a dock area from the cursor, shows a shared
 * indicator form over it and applies its bounds on release. Restore sizes and dock areas are kept
 * per form in a static map shared by all controllers.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Collections.Generic;
using System.Drawing.Drawing2D;

namespace ControlResizing
{
    //-----------------------------------------------
    /// <summary>
    /// Docks a form to the edges of the screen and also allows dragging of
    /// forms without the title bar.
    /// </summary>
    internal class MoveManager: IDisposable
    {
        /// <summary>
        /// Shared by every manager and handler. It is set to the form a drag starts on and cleared
        /// when that drag ends, so a second MouseDown on the same form while it is already being
        /// dragged does not start another drag.
        /// </summary>
        internal static Form ActiveForm = null;

        // Constructor
        public MoveManager()
        {
        }
        /// <summary>
        /// Keyed by the attached control, so each control has at most one handler. UpdateHandler
        /// replaces or removes entries, and Dispose unhooks them all.
        /// </summary>
        internal readonly Dictionary<Control, MoveHandler> Handlers =
            new Dictionary<Control, MoveHandler>();

        DragAxis moveAxis;

        DragTarget target;

        MoveOptions options = new MoveOptions();

        /// <summary>
        /// Chooses which coordinates a drag changes: Vertical changes only Top, Horizontal only
        /// Left, and Both changes both. Any other value moves nothing.
        /// </summary>
        [Category("Guna")]
        public DragAxis MoveAxis
        {
            get { return moveAxis; }
            set { moveAxis = value; }
        }

        [Category("Guna")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public MoveOptions Options
        {
            get { return options; }
            private set { options = value; }
        }
        /// <summary>
        /// With DragTarget.Form, a press on a handled control drags the form that contains it; with
        /// any other value the control itself is moved. It is read at each MouseDown, so a change
        /// applies from the next drag.
        /// </summary>
        public DragTarget Target
        {
            get { return target; }
            set { target = value; }
        }
        /// <summary>
        /// Returns true only when obj is a Control; null and non-control objects give false.
        /// </summary>
        public Boolean IsMovableControl(object obj)
        {
            if (obj is Control &&
                !(obj is MoveManager))
                return true;
            else
                return false;
        }

        /// <summary>
        /// Hooks the control's mouse events so it can be dragged. Calling it again for the same
        /// control replaces its handler rather than adding a second one.
        /// </summary>
        public void Attach(Control control)
        {
            UpdateHandler(control, register: true);
        }

        /// <summary>
        /// Any existing handler is disposed first so the control's mouse events are not hooked
        /// twice. With register true a new handler hooks them when HandledControl is set and is
        /// stored, so Dispose can unhook it; otherwise the entry is removed.
        /// </summary>
        public void UpdateHandler(Control control, Boolean register)
        {
            MoveHandler? handler = null;
            if (Handlers.ContainsKey(control))
                handler = Handlers[control];

            if (handler != null)
            {
                handler.Dispose();
            }

            if (register == true)
            {
                handler =
                    new MoveHandler(this)
                    {
                        HandledControl = control
                    };
                Handlers[control] = handler;
            }
            else
            {
                Handlers.Remove(control);
            }
        }
        /// <summary>
        /// Disposes every handler so no control keeps calling into this manager, then disposes the
        /// dock controller, which unhooks its form and drops that form's shared dock state. Each
        /// step has its own empty catch, so a failure in the first still lets the second run, and
        /// no exception leaves Dispose.
        /// </summary>
        public void Dispose()
        {
            try
            {
                foreach (KeyValuePair<Control, MoveHandler> dictEntry in Handlers)
                {
                    dictEntry.Value?.Dispose();
                }
                Handlers.Clear();
            }
            catch { }
            try
            {
                Options.Docking.Controller?.Dispose();
            }
            catch { }
        }

        // Nested Classes
        //-----------------------------------------------
        [TypeConverter(typeof(ExpandableObjectConverter))]
        public class DockIndicatorOptions
        {
            /// <summary>
            /// Returning an empty string leaves the collapsed row of this expandable object blank
            /// in a property grid instead of showing the type name.
            /// </summary>
            public override String ToString()
            {
                return "";
            }

            private Boolean enabled;

            /// <summary>
            /// Gates docking. When false, OnMoveBegin, OnMove and OnMoveEnd skip BeginMove,
            /// UpdateDock and EndMove, though the form can still be dragged.
            /// </summary>
            [DefaultValue(false)]
            public Boolean Enabled
            {
                get { return enabled; }
                set { enabled = value; }
            }
            /// <summary>
            /// Like the other properties below it, this value is stored on Controller rather than
            /// here, so what is set through these options is exactly what the indicator uses.
            /// </summary>
            [DefaultValue(typeof(Color), "DodgerBlue")]
            public Color BorderColor
            {
                get { return Controller.BorderColor; }
                set { Controller.BorderColor = value; }
            }
            [DefaultValue(2)]
            public int BorderWidth
            {
                get { return Controller.BorderWidth; }
                set { Controller.BorderWidth = value; }
            }
            [DefaultValue(true)]
            [Category("Dock Form")]
            [Description("Gets or sets a value indicating whether the docking indicators will be used on the parent form.")]
            public Boolean ShowIndicators
            {
                get { return Controller.ShowIndicators; }
                set { Controller.ShowIndicators = value; }
            }
            [Category("Dock Form")]
            [DefaultValue(typeof(Color), "White")]
            [Description("Gets or sets the color of the docking indicators.")]
            public Color IndicatorColor
            {
                get { return Controller.IndicatorColor; }
                set { Controller.IndicatorColor = value; }
            }

            [Category("Dock Form")]
            [TypeConverter(typeof(OpacityConverter))]
            [DefaultValue(0.6)]
            [Description("Gets or sets the opacity or transparency of the docking indicators.")]
            public Double IndicatorOpacity
            {
                get { return Controller.IndicatorOpacity; }
                set { Controller.IndicatorOpacity = value; }
            }
            /// <summary>
            /// Created with the options object and owned by it; MoveManager.Dispose disposes it.
            /// </summary>
            internal DockController Controller = new DockController();
        }
        /// <summary>
        /// Tracks the one form being dragged with docking on. BeginMove fixes the size to restore,
        /// UpdateDock runs on each mouse move to pick an area and show or hide the indicator, and
        /// EndMove records the area and applies its bounds. Restore sizes and areas also go into
        /// the static States map, so other controllers dragging the same form reuse them.
        /// </summary>
        internal class DockController: IDisposable
        {
            private Form? targetForm;

            [DefaultValue(typeof(Control), "")]
            internal static DockState GetState(Control control)
            {
                // Returns a copy, because DockState is a struct. Changing the result does not
                // update the map, which is why the setters below write the value back.
                if (States.ContainsKey(control))
                    return States[control];

                return DockState.Default;
            }

            /// <summary>
            /// Reads the stored state or the default, replaces it with a fresh state when it is
            /// unset, sets the size and writes the copy back, keeping any stored dock area. For
            /// example, a form stored as Left with 800x600 that gets 1024x768 keeps Left and now
            /// restores to 1024x768.
            /// </summary>
            internal static void SetRestoreSize(Control control, Size size)
            {
                var state = States.ContainsKey(control) ?
                        States[control] : DockState.Default;

                if (state.IsUnset)
                    state = new DockState() { RestoreSize = size, Area = DockArea.None };

                state.RestoreSize = size;

                States[control] = state;
            }
            /// <summary>
            /// Uses the same read, modify and write-back pattern as SetRestoreSize, changing only
            /// the area and keeping any stored restore size.
            /// </summary>
            internal static void SetDockArea(Control control, DockArea area)
            {
                var state = States.ContainsKey(control) ?
                        States[control] : DockState.Default;

                if (state.IsUnset)
                    state = new DockState() { Area = DockArea.None };

                state.Area = area;

                States[control] = state;
            }
            #region Public Properties
            /// <summary>
            /// Switching forms moves the Resize and Disposed subscriptions from the old form to the
            /// new one, so only the current form's resizes feed the restore size. Assigning the
            /// same form again changes nothing.
            /// </summary>
            [DefaultValue(typeof(Form), "")]
            public Form? TargetForm
            {
                get => targetForm;
                set
                {
                    if (targetForm != value)
                    {
                        if (targetForm is not null)
                        {
                            targetForm.Resize -= TargetForm_Resize;
                            targetForm.Disposed -= TargetForm_Disposed;
                        }

                        targetForm = value;
                        // The restore size belongs to the form; the next move captures the new one's.
                        this.restoreSize = Size.Empty;

                        if (targetForm is not null)
                        {
                            targetForm.Resize += TargetForm_Resize;
                            targetForm.Disposed += TargetForm_Disposed;
                        }
                    }
                }
            }
            #endregion

            public DockArea Area
            {
                get { return area; }
                private set { area = value; }
            }
            /// <summary>
            /// Area chosen by the last UpdateDock, which EndMove applies. It keeps its last value
            /// between drags until the next UpdateDock.
            /// </summary>
            private DockArea area = DockArea.None;

            [DefaultValue(true)]
            public Boolean ShowIndicators
            {
                get { return showIndicators; }
                set { showIndicators = value; }
            }
            private Boolean showIndicators = true;

            [DefaultValue(typeof(Color), "White")]
            public Color IndicatorColor
            {
                get { return indicatorColor; }
                set { indicatorColor = value; }
            }
            private Color indicatorColor = Color.White;

            /// <summary>
            /// Values are clamped to the range 0 to 1; for example, 1.5 is stored as 1 and -0.2 as
            /// 0. An assignment equal to the current value is skipped.
            /// </summary>
            [TypeConverter(typeof(OpacityConverter))]
            [DefaultValue(0.6)]
            public virtual Double IndicatorOpacity
            {
                get { return indicatorOpacity; }
                set
                {
                    if (value != indicatorOpacity)
                    {
                        if (value < 0)
                            indicatorOpacity = 0;
                        else if (value > 1)
                            indicatorOpacity = 1;
                        else
                            indicatorOpacity = value;
                    }
                }
            }
            private Double indicatorOpacity = 0.6;

            [DefaultValue(typeof(Color), "DodgerBlue")]
            public Color BorderColor
            {
                get { return borderColor; }
                set { borderColor = value; }
            }
            private Color borderColor = Color.DodgerBlue;

            [DefaultValue(2)]
            public int BorderWidth
            {
                get { return borderWidth; }
                set { borderWidth = value; }
            }
            private int borderWidth = 2;


            /// <summary>
            /// Size the form returns to when dragged out of a dock area. Empty means it has not yet
            /// been captured for the current target form.
            /// </summary>
            private Size restoreSize = Size.Empty;

            #region SetDock
            /// <summary>
            /// Static, so shared by every controller of every manager. Entries are keyed by form
            /// and removed only in Dispose.
            /// </summary>
            internal static readonly Dictionary<Control, DockState>
                States = new Dictionary<Control, DockState>();

            /// <summary>
            /// A value type, so a copy read from States must be stored back for a change to
            /// persist.
            /// </summary>
            internal struct DockState
            {
                public static readonly DockState Default = new DockState();
                [Browsable(false)]
                public Boolean IsUnset
                {
                    get
                    {
                        return this.RestoreSize.Width == 0 && this.RestoreSize.Height == 0 &&
                                this.Area == DockArea.None;
                    }
                }
                public Size RestoreSize { readonly get; set; }
                public DockArea Area { readonly get; set; }
            }

            /// <summary>
            /// One indicator form serves the whole process, so only one dock preview can be visible
            /// at a time; each controller restyles it before showing it.
            /// </summary>
            internal readonly static IndicatorForm
                Indicator = new IndicatorForm();

            /// <summary>
            /// Runs once at the start of a drag, after TargetForm has been set to the dragged form,
            /// and only captures the restore size; handler is not used.
            /// </summary>
            internal void BeginMove(MoveHandler handler)
            {
                if (targetForm is null)
                    return;

                DockState state = GetState(targetForm);

                // The restore size is captured once per target form. It is taken from the shared
                // state if one exists; otherwise the form's current size is used and recorded.
                // Later drags reuse it, so a snapped size is never taken as the restore size.
                if (this.restoreSize.IsEmpty)
                {
                    if (state.RestoreSize.IsEmpty)
                    {
                        this.restoreSize = targetForm.Size;
                        SetRestoreSize(targetForm, this.restoreSize);
                    }
                    else
                        this.restoreSize = state.RestoreSize;
                }
            }
            /// <summary>
            /// Called on every mouse move of a drag, and ignores moves of any control other than
            /// the target form. The area is recomputed from the cursor each time. Outside any area,
            /// the form leaves the maximized state or goes back to the restore size, and the
            /// indicator is hidden. Inside an area, the indicator is styled and placed over that
            /// area's bounds.
            /// </summary>
            internal void UpdateDock(MoveHandler handler)
            {
                if (targetForm is null)
                    return;

                if (handler.MovingControl == targetForm)
                {
                    Area = GetDockArea(targetForm,
                            DockArea.None);

                    if (Area == DockArea.None)
                    {
                        // A form maximized by an earlier FullScreen dock is first returned to
                        // Normal; on the following moves it gets the restore size.
                        if (targetForm.WindowState == FormWindowState.Maximized)
                            targetForm.WindowState = FormWindowState.Normal;
                        else
                            targetForm.Size = this.restoreSize;

                        if (this.ShowIndicators && Indicator.Visible)
                            Indicator.Hide();
                    }
                    else
                    {
                        if (this.ShowIndicators)
                        {
                            Rectangle bounds = GetDockBounds(this.Area);

                            if (!bounds.Equals(Rectangle.Empty))
                            {
                                Indicator.Opacity = this.indicatorOpacity;

                                // Transparent is replaced with black, because a top-level form's
                                // BackColor does not accept a transparent colour.
                                if (this.IndicatorColor == Color.Transparent)
                                    Indicator.BackColor = Color.Black;
                                else
                                    Indicator.BackColor = this.IndicatorColor;

                                Indicator.BorderColor = this.BorderColor;
                                Indicator.BorderWidth = this.BorderWidth;

                                Size previousSize = Indicator.Size;
                                Indicator.Size = bounds.Size;
                                Indicator.Location = bounds.Location;

                                // Only a size change needs a repaint, since the border is drawn
                                // from the form's width and height; a move alone keeps the same
                                // picture.
                                if (previousSize != bounds.Size)
                                    Indicator.Invalidate();

                                if (!Indicator.Visible)
                                {
                                    Indicator.Show();
                                    // The indicator is a separate window and can cover the dragged
                                    // form, so the form is brought back in front of it.
                                    targetForm.BringToFront();
                                }
                            }
                        }
                    }
                }
            }
            /// <summary>
            /// Runs on mouse up. The area is stored before the form is resized, so
            /// TargetForm_Resize sees a docked area and does not take the snapped size as the new
            /// restore size. With area None the bounds are empty, and the form stays where the drag
            /// left it.
            /// </summary>
            internal void EndMove(MoveHandler handler)
            {
                if (targetForm is null)
                    return;

                Indicator.Hide();

                var bounds = GetDockBounds(this.Area);

                SetDockArea(targetForm, this.Area);

                if (!bounds.Equals(Rectangle.Empty))
                {
                    if (this.Area == DockArea.FullScreen)
                    {
                        // FullScreen is applied by maximizing the form rather than by setting the
                        // working-area bounds.
                        targetForm.WindowState = FormWindowState.Maximized;
                    }
                    else
                    {
                        targetForm.Location = bounds.Location;
                        targetForm.Size = bounds.Size;
                    }
                }
            }

            /// <summary>
            /// Bounds come from the working area of the screen under the cursor, which excludes the
            /// taskbar, and halves and quarters use integer division. With a working area at (0,0)
            /// of 1920x1040, Right gives location (960,0) and size 960x1040, and BottomLeft gives
            /// (0,520) with 960x520. None and any unlisted value give Rectangle.Empty, which
            /// callers treat as no dock.
            /// </summary>
            private Rectangle GetDockBounds(DockArea area)
            {
                Screen p;
                Int32 x, y, width, height;

                p = Screen.FromPoint(Cursor.Position);
                x = p.WorkingArea.X;
                y = p.WorkingArea.Y;
                height = p.WorkingArea.Height;
                width = p.WorkingArea.Width;

                Point location = Point.Empty;

                Size size = Size.Empty;

                switch (area)
                {
                    default:
                    case DockArea.None:
                        return Rectangle.Empty;

                    case DockArea.FullScreen:
                        location = new Point(x, y);
                        size = new Size(width, height);
                        break;

                    case DockArea.Left:
                        location = new Point(x, y);
                        size = new Size(width / 2, height);
                        break;

                    case DockArea.Right:
                        location = new Point((x) + width / 2, y);
                        size = new Size(width / 2, height);
                        break;

                    case DockArea.TopLeft:
                        location = new Point(x, y);
                        size = new Size(width / 2, height / 2);
                        break;

                    case DockArea.TopRight:
                        location = new Point((x) + width / 2, y);
                        size = new Size(width / 2, height / 2);
                        break;

                    case DockArea.BottomLeft:
                        location = new Point(x, (y) + height / 2);
                        size = new Size(width / 2, height / 2);
                        break;

                    case DockArea.BottomRight:
                        location = new Point((x) + width / 2, (y) + height / 2);
                        size = new Size(width / 2, height / 2);
                        break;
                }

                return new Rectangle(location, size);
            }
            /// <summary>
            /// Picks the area from the cursor against the full bounds of the screen under it, using
            /// a 50-pixel margin; a maximized form keeps the area passed in. On a 1920x1080 screen
            /// at (0,0): y 0 with x 10 gives TopLeft and with x 900 FullScreen; y 20 with x 0 gives
            /// TopLeft and with x 900 None; y 1050 with x 10 gives BottomLeft, with x 1900
            /// BottomRight and with x 900 FullScreen; y 500 with x 0 gives Left and with x 1919
            /// Right.
            /// </summary>
            private DockArea GetDockArea(Form form, DockArea current)
            {
                DockArea area = current;

                if (form.WindowState == FormWindowState.Maximized)
                    return area;

                if (form == null)
                    return DockArea.None;

                Screen screen = Screen.FromPoint(Cursor.Position);

                Int32 cursorX = Cursor.Position.X, cursorY = Cursor.Position.Y;
                int margin = 50;
                Int32 screenLeft = screen.Bounds.X,
                        screenTop = screen.Bounds.Y,
                        screenHeight = screen.Bounds.Height,
                        screenWidth = screen.Bounds.Width;

                // The top row and the bottom margin band start as FullScreen and everything else
                // as None; the corner checks below then narrow this.
                if (cursorY == screenTop || cursorY >= screenHeight + screenTop || cursorY > screenHeight + screenTop - margin)
                    area = DockArea.FullScreen;
                else
                    area = DockArea.None;

                if (cursorY == screenTop)
                {
                    if (cursorX < screenLeft + margin)
                        area = DockArea.TopLeft;
                    else if (cursorX > screenWidth - margin + screenLeft)
                        area = DockArea.TopRight;
                }
                else if (cursorY < screenTop + margin)
                {
                    if (cursorX == screenLeft)
                        area = DockArea.TopLeft;
                    else if (cursorX > screenWidth - margin + screenLeft)
                        area = DockArea.TopRight;
                }
                else if (cursorY > screenHeight + screenTop - margin)
                {
                    if (cursorX < screenLeft + margin)
                        area = DockArea.BottomLeft;
                    else if (cursorX > screenWidth - margin + screenLeft)
                        area = DockArea.BottomRight;
                }

                // Left and Right need the cursor on the very first or very last pixel column and
                // below the top margin. A cursor exactly at the margin row gets neither.
                if (area == DockArea.None && cursorY > screenTop + margin)
                {
                    if (cursorX == screenLeft)
                        area = DockArea.Left;

                    if (cursorX == screenWidth + screenLeft - 1)
                        area = DockArea.Right;
                }

                return area;
            }

            #endregion SetDock

            #region Constructor and Destructor

            /// <summary>
            /// Unhooks the form and removes its entry from the shared States map, so every
            /// controller forgets its restore size and area. Exceptions are swallowed.
            /// </summary>
            public void Dispose()
            {
                try
                {
                    if (targetForm is not null)
                    {
                        targetForm.Resize -= new EventHandler(this.TargetForm_Resize);
                        targetForm.Disposed -= new EventHandler(this.TargetForm_Disposed);
                    }

                    if (targetForm is not null && States.ContainsKey(targetForm))
                    {
                        States.Remove(targetForm);
                    }

                    targetForm = null;
                }
                catch { }
            }
            #endregion

            #region Events


            /// <summary>
            /// While the stored area for the form is None, every resize, whether by the user or by
            /// UpdateDock, becomes the new restore size here and in the shared map. Resizes of a
            /// docked form are not recorded.
            /// </summary>
            private void TargetForm_Resize(object sender, EventArgs e)
            {
                // resize event
                if (targetForm is null)
                    return;

                if (GetState(targetForm).Area == DockArea.None)
                {
                    this.restoreSize = targetForm.Size;
                    SetRestoreSize(targetForm, this.restoreSize);
                }
            }

            /// <summary>
            /// Only unhooks this controller's handlers from the form. The reference and its States
            /// entry remain until TargetForm changes or Dispose runs.
            /// </summary>
            private void TargetForm_Disposed(object sender, EventArgs e)
            {
                if (targetForm is not null)
                {
                    targetForm.Resize -= new EventHandler(this.TargetForm_Resize);
                    targetForm.Disposed -= new EventHandler(this.TargetForm_Disposed);
                }
            }

            #endregion

            /// <summary>
            /// Borderless overlay used as the dock preview; UpdateDock sets its colour, opacity,
            /// border, size and location.
            /// </summary>
            internal class IndicatorForm : Form
            {
                [DefaultValue(typeof(Color), "DodgerBlue")]
                public Color BorderColor
                {
                    get { return borderColor; }
                    set { borderColor = value; }
                }
                [DefaultValue(2)]
                public int BorderWidth
                {
                    get { return borderWidth; }
                    set { borderWidth = value; }
                }
                private Color borderColor = Color.DodgerBlue;
                private int borderWidth = 2;
                //-----------------------------------------------

                public IndicatorForm()
                {
                    BackColor = Color.White;
                    // A manual start position lets the Location assigned in UpdateDock take effect
                    // when the form is shown.
                    StartPosition = FormStartPosition.Manual;
                    FormBorderStyle = FormBorderStyle.None;
                    ShowInTaskbar = false;
                    Opacity = 0.6;
                }
                protected override void OnPaint(PaintEventArgs e)
                {
                    // A width of 0 or less draws no border. The inset pen keeps the stroke inside
                    // the rectangle drawn from the half-pixel origin to Width-1 by Height-1, so
                    // the outline stays within the form.
                    if (BorderWidth > 0)
                    {
                        using var outline =
                            new Pen(BorderColor,
                                BorderWidth)
                            {
                                Alignment = PenAlignment.Inset
                            };
                        e.Graphics.DrawRectangle(outline, .5f, .5f, Width - 1, Height - 1);
                    }

                    base.OnPaint(e);
                }
            }
        }

        //-----------------------------------------------
        [TypeConverter(typeof(ExpandableObjectConverter))]
        public class MoveOptions
        {
            private Boolean adjustOpacity;

            /// <summary>
            /// Settings for snapping a dragged form to screen areas. They are read-only from
            /// outside and shown expanded in a property grid.
            /// </summary>
            [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
            public DockIndicatorOptions Docking { get; private set; } = new DockIndicatorOptions();
            /// <summary>
            /// When true, a dragged form's opacity is set to StartOpacity on each move and to
            /// EndOpacity on release. Controls that are not forms are unaffected.
            /// </summary>
            public Boolean AdjustOpacity
            {
                get { return adjustOpacity; }
                set { adjustOpacity = value; }
            }

            /// <summary>
            /// Stored values are clamped: above 0.9 becomes 1 and below 0.1 becomes 0.1, so 0.95
            /// gives 1, 0.05 gives 0.1 and 0.5 stays 0.5. A dragged form therefore never becomes
            /// fully invisible through this setting.
            /// </summary>
            [TypeConverter(typeof(OpacityConverter))]
            [DefaultValue(1.0)]
            [Description("Gets or sets the opacity or transparency value that will be applied when the moving starts.")]
            public Double StartOpacity
            {
                get { return startOpacity; }
                set
                {
                    startOpacity = value;

                    if (startOpacity > 0.9)
                        startOpacity = 1;
                    else if (startOpacity < 0.1)
                        startOpacity = 0.1;
                }
            }
            private Double startOpacity = 1;

            /// <summary>
            /// Clamped the same way as StartOpacity.
            /// </summary>
            [TypeConverter(typeof(OpacityConverter))]
            [DefaultValue(1.0)]
            [Description("Gets or sets the opacity or transparency value that will be applied when the moving ends.")]
            public Double EndOpacity
            {
                get { return endOpacity; }
                set
                {
                    endOpacity = value;

                    if (endOpacity > 0.9)
                        endOpacity = 1;
                    else if (endOpacity < 0.1)
                        endOpacity = 0.1;
                }
            }
            private Double endOpacity = 1;
        }

        /// <summary>
        /// Owns the mouse hooks for one control and the state of the drag in progress: whether a
        /// drag is active, the cursor offset, and whether the form started maximized.
        /// </summary>
        internal class MoveHandler : IDisposable
        {
            #region Constructor and Destructor

            public MoveHandler(MoveManager parent)
            {
                Manager = parent;
            }
            #endregion

            #region Public Properties
            public MoveManager Manager { get; internal set; }
            public Control? MovingControl { get; internal set; }
            /// <summary>
            /// Setting it moves the three mouse handlers from the old control to the new one.
            /// Assigning the same control again does nothing, so this setter never hooks a control
            /// twice.
            /// </summary>
            public Control HandledControl
            {
                get { return this.handledControl; }
                set
                {
                    if (this.handledControl != value)
                    {
                        if (this.handledControl is not null)
                        {
                            UnhookEvents(this.handledControl);
                        }

                        this.handledControl = value;

                        if (this.handledControl is not null)
                        {
                            HookEvents(this.handledControl);
                        }
                    }
                }
            }
            #endregion Public Properties

            #region Events

            /// <summary>
            /// Only the left button starts a drag. The control to move is resolved on every press,
            /// so a change of Manager.Target takes effect at the next press. A press that
            /// ResizeHelper.HitTest reports on an edge, or one on a form already being dragged,
            /// leaves isMoving false, so the move and up events do nothing.
            /// </summary>
            private void HandledControl_MouseDown(object sender, MouseEventArgs e)
            {
                if (e.Button == MouseButtons.Left)
                {
                    if (Manager.Target == DragTarget.Form)
                        MovingControl = handledControl.FindForm();
                    else
                        MovingControl = handledControl;

                    wasMaximized = false;

                    isMoving = false;

                    if (ResizeHelper.HitTest(MovingControl, resizeEdges) != ResizeEdge.None)
                        return;

                    if (MovingControl is Form form)
                    {
                        if (ActiveForm == form)
                            return;

                        ActiveForm = form;

                        if (form.WindowState == FormWindowState.Maximized)
                            wasMaximized = true;
                    }

                    // Offset from the moving control's top-left to the cursor. For a form with
                    // Left 100 and the cursor at x 350, offset.X is 250; when the cursor reaches
                    // 400, MouseMove sets Left to 150, so the grabbed point stays under the
                    // cursor.
                    offset = new Point(Control.MousePosition.X - MovingControl.Left, Control.MousePosition.Y - MovingControl.Top);

                    isMoving = true;

                    OnMoveBegin();
                }
            }
            private void HandledControl_MouseMove(object sender, MouseEventArgs e)
            {
                if (isMoving)
                {
                    if (MovingControl == null)
                        return;

                    // A form maximized at MouseDown is set back to Normal on the first move, not
                    // on the press itself, so a click without moving leaves it maximized.
                    if (wasMaximized)
                    {
                        if (MovingControl is Form form
                                && form.WindowState == FormWindowState.Maximized)
                        {
                            form.WindowState = FormWindowState.Normal;
                        }
                        wasMaximized = false;
                    }

                    if ((Manager.MoveAxis == DragAxis.Vertical || Manager.MoveAxis == DragAxis.Both))
                        MovingControl.Top = Control.MousePosition.Y - offset.Y;

                    if ((Manager.MoveAxis == DragAxis.Horizontal || Manager.MoveAxis == DragAxis.Both))
                        MovingControl.Left = Control.MousePosition.X - offset.X;

                    OnMove();
                }
            }
            /// <summary>
            /// Ends a drag only if one started, then clears the shared ActiveForm so the form can
            /// be dragged again.
            /// </summary>
            private void HandledControl_MouseUp(object sender, MouseEventArgs e)
            {
                if (isMoving)
                {
                    isMoving = false;

                    OnMoveEnd();

                    ActiveForm = null;
                }
            }

            /// <summary>
            /// Runs after each position change, and only forms get the opacity and docking updates.
            /// Opacity is written only when it differs, so repeated moves do not reassign it.
            /// </summary>
            virtual protected void OnMove()
            {
                if (MovingControl is Form @this)
                {
                    if (Manager.Options.AdjustOpacity)
                    {
                        if (@this.Opacity != Manager.Options.StartOpacity)
                            @this.Opacity = Manager.Options.StartOpacity;
                    }

                    if (Manager.Options.Docking.Enabled)
                        Manager.Options.Docking.Controller.UpdateDock(this);
                }
            }
            /// <summary>
            /// With docking on, the dragged form becomes the controller's target before BeginMove,
            /// because BeginMove reads TargetForm. Dragging a control that is not a form clears the
            /// target, so the controller holds no form during that drag.
            /// </summary>
            virtual protected void OnMoveBegin()
            {
                if (MovingControl is Form @this)
                {
                    if (Manager.Options.Docking.Enabled)
                    {
                        Manager.Options.Docking.Controller.TargetForm = @this;

                        Manager.Options.Docking.Controller.BeginMove(this);
                    }
                }
                else
                {
                    Manager.Options.Docking.Controller.TargetForm = null;
                }
            }
            /// <summary>
            /// Runs once on mouse up, after isMoving is cleared. The form gets EndOpacity and, with
            /// docking on, is snapped by EndMove to the area chosen during the last move.
            /// </summary>
            virtual protected void OnMoveEnd()
            {
                if (MovingControl is Form @this)
                {
                    if (Manager.Options.AdjustOpacity)
                        @this.Opacity = Manager.Options.EndOpacity;

                    if (Manager.Options.Docking.Enabled)
                        Manager.Options.Docking.Controller.EndMove(this);
                }
            }

            #endregion Event

            #region Help Methods
            /// <summary>
            /// Sets the flag so UnhookEvents knows there is something to remove.
            /// </summary>
            private void HookEvents(Control control)
            {
                this.eventsHooked = true;
                control.MouseDown += new MouseEventHandler(HandledControl_MouseDown);
                control.MouseUp += new MouseEventHandler(HandledControl_MouseUp);
                control.MouseMove += new MouseEventHandler(HandledControl_MouseMove);
            }
            /// <summary>
            /// Removing a new delegate instance works because delegates compare by target and
            /// method. The flag makes a second call a no-op.
            /// </summary>
            private void UnhookEvents(Control control)
            {
                if (this.eventsHooked)
                {
                    this.eventsHooked = false;
                    control.MouseDown -= new MouseEventHandler(HandledControl_MouseDown);
                    control.MouseUp -= new MouseEventHandler(HandledControl_MouseUp);
                    control.MouseMove -= new MouseEventHandler(HandledControl_MouseMove);
                }
            }
            /// <summary>
            /// Leaves HandledControl set but unhooked; MoveManager then drops or replaces the
            /// handler.
            /// </summary>
            public void Dispose()
            {
                if (this.handledControl is not null)
                    UnhookEvents(this.handledControl);
            }
            #endregion

            private Boolean eventsHooked;
            private Boolean isMoving;
            private Point offset;

            private Control handledControl;
            private Boolean wasMaximized;

            /// <summary>
            /// Passed to ResizeHelper.HitTest at each press; a press the test reports on an edge
            /// does not start a drag.
            /// </summary>
            private ResizeHelper.ResizeEdges resizeEdges = new ResizeHelper.ResizeEdges();
        }
    }
    // End of the class
}
