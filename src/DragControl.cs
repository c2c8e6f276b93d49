/*
 * Lets the user drag a registered control, or the form that holds it, with the left mouse button,
 * and can dock a dragged form to a screen half, quarter or the full screen while a translucent
 * preview form shows the target area. DragControl keeps one DragHandler per registered control.
 * Each handler hooks its control's mouse events: it records the grab offset on press, moves the
 * control on every move, and finishes on release. When docking is enabled, a handler drives its
 * owner's FormDocker in a fixed order: TargetForm and BeginDrag at start, UpdateDock on each move,
 * ApplyDock on release. FormDocker keeps per-form sizes and dock positions in a static dictionary,
 * and one static indicator form shared by every docker.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

internal class DragControl : IDisposable
{
    /// <summary>
    /// Shared by every DragControl instance. It is set when a left press starts on a form that is
    /// not already current, and cleared on mouse up after a drag, so a second press on the same
    /// form is ignored until then.
    /// </summary>
    internal static Form CurrentForm;

    private DragAxis dragDirection;
    private DragTarget dragTarget;

    /// <summary>
    /// Holds at most one handler per control. SetDrag adds and removes entries, and Dispose empties
    /// the dictionary.
    /// </summary>
    internal readonly Dictionary<Control, DragControl.DragHandler> handlers = new Dictionary<Control, DragControl.DragHandler>();

    private DragControl.DragSettings settings = new DragControl.DragSettings();

    [Category("Guna")]
    [DefaultValue(DragAxis.Both)]
    public DragAxis DragDirection { get => dragDirection; set => dragDirection = value; }

    [Category("Guna")]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
    public DragControl.DragSettings Settings { get => settings; private set => settings = value; }

    public DragTarget DragTarget { get => dragTarget; set => dragTarget = value; }

    /// <summary>
    /// A null or non-control extendee gives false.
    /// </summary>
    public bool CanExtend(object extendee)
    {
        if (extendee is Control)
        {
            return !(extendee is DragControl);
        }
        return false;
    }

    public void RemoveDrag(Control control)
    {
        SetDrag(control, false);
    }

    /// <summary>
    /// Enabling a control that already has a handler reuses that handler, so its mouse events are
    /// not hooked a second time. Disabling disposes the handler, which unhooks its events, and then
    /// removes the key. Removing a control that was never registered does nothing.
    /// </summary>
    public void SetDrag(Control control, bool enabled)
    {
        DragControl.DragHandler handler = handlers.ContainsKey(control) ? handlers[control] : null;
        if (enabled)
        {
            if (handler == null)
            {
                handler = new DragControl.DragHandler(this) { TargetControl = control };
            }
            handlers[control] = handler;
        }
        else
        {
            if (handler != null)
            {
                handler.Dispose();
            }
            handlers.Remove(control);
        }
    }

    /// <summary>
    /// Each step has its own try block, so an exception while disposing the handlers still lets the
    /// docker be disposed. Exceptions are swallowed without being reported.
    /// </summary>
    public void Dispose()
    {
        try
        {
            foreach (var pair in handlers)
            {
                var handler = pair.Value;
                if (handler == null)
                {
                    continue;
                }
                handler.Dispose();
            }
            handlers.Clear();
        }
        catch
        {
        }
        try
        {
            Settings.DockForm.Docker?.Dispose();
        }
        catch
        {
        }
    }

    /// <summary>
    /// The indicator properties read and write the owned FormDocker's fields directly, so the
    /// docker always holds the current values. Enabled is stored here and is checked by DragHandler
    /// before any docker call. ToString returns an empty string, so an expandable property-grid row
    /// shows no summary text.
    /// </summary>
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public class DockFormSettings
    {
        private bool enabled;

        public override string ToString() => "";

        [DefaultValue(false)]
        public bool Enabled { get => enabled; set => enabled = value; }

        [DefaultValue(typeof(Color), "DodgerBlue")]
        public Color IndicatorBorderColor { get => Docker.IndicatorBorderColor; set => Docker.IndicatorBorderColor = value; }

        [DefaultValue(2)]
        public int IndicatorBorderThickness { get => Docker.IndicatorBorderThickness; set => Docker.IndicatorBorderThickness = value; }

        [DefaultValue(true)]
        [Category("Dock Form")]
        [Description("Gets or sets a value indicating whether the docking indicators will be used on the parent form.")]
        public bool UseIndicator { get => Docker.ShowIndicator; set => Docker.ShowIndicator = value; }

        [Category("Dock Form")]
        [DefaultValue(typeof(Color), "White")]
        [Description("Gets or sets the color of the docking indicators.")]
        public Color IndicatorColor { get => Docker.IndicatorColor; set => Docker.IndicatorColor = value; }

        [Category("Dock Form")]
        [TypeConverter(typeof(OpacityConverter))]
        [DefaultValue(0.6)]
        [Description("Gets or sets the opacity or transparency of the docking indicators.")]
        public double IndicatorOpacity { get => Docker.IndicatorOpacity; set => Docker.IndicatorOpacity = value; }

        /// <summary>
        /// Created with the settings object, so the forwarding properties above never see a null
        /// docker.
        /// </summary>
        internal DragControl.FormDocker Docker = new DragControl.FormDocker();
    }

    /// <summary>
    /// Tracks one target form at a time. While that form is dragged, it works out which dock area
    /// the cursor points at, shows the indicator there, and on release moves, resizes or maximizes
    /// the form to fit that area.
    /// </summary>
    internal class FormDocker : IDisposable
    {
        /// <summary>
        /// Static and keyed by control, so every docker shares these entries. A form's entry is
        /// removed only when the docker that currently targets it is disposed.
        /// </summary>
        internal static readonly Dictionary<Control, FormDocker.DockState> savedStates = new Dictionary<Control, FormDocker.DockState>();
        /// <summary>
        /// One borderless preview window is shared by every docker and moved to whichever area is
        /// active.
        /// </summary>
        internal static FormDocker.IndicatorForm indicator = new FormDocker.IndicatorForm();

        private Form form;

        private DockArea position = DockArea.None;
        private bool showIndicator = true;
        private Color indicatorColor = Color.White;
        private double indicatorOpacity = 0.6d;
        private Color indicatorBorderColor = Color.DodgerBlue;
        private int indicatorBorderThickness = 2;
        /// <summary>
        /// The size the form returns to when it is dragged out of a dock area. Size.Empty means no
        /// restore size has been captured yet for the current target.
        /// </summary>
        private Size savedSize = Size.Empty;

        /// <summary>
        /// A control with no entry gets DockState.Empty, the struct's default value.
        /// </summary>
        [DefaultValue(typeof(Control), "")]
        internal static DockState GetState(Control control)
        {
            if (savedStates.ContainsKey(control))
            {
                return savedStates[control];
            }
            return DockState.Empty;
        }

        /// <summary>
        /// DockState is a struct, so the copy read from the dictionary is changed and then written
        /// back. An existing entry keeps its Position. A new entry starts with DockArea.None.
        /// </summary>
        internal static void SaveSize(Control control, Size size)
        {
            DockState state = savedStates.ContainsKey(control) ? savedStates[control] : DockState.Empty;
            if (state.IsEmpty)
            {
                state = new DockState { Size = size, Position = DockArea.None };
            }
            state.Size = size;
            savedStates[control] = state;
        }

        /// <summary>
        /// Keeps an existing entry's Size and replaces only its Position, written back as a copy
        /// like SaveSize does.
        /// </summary>
        internal static void SavePosition(Control control, DockArea dockPosition)
        {
            DockState state = savedStates.ContainsKey(control) ? savedStates[control] : DockState.Empty;
            if (state.IsEmpty)
            {
                state = new DockState { Position = DockArea.None };
            }
            state.Position = dockPosition;
            savedStates[control] = state;
        }

        /// <summary>
        /// OnDragStart assigns this on every drag. The same-value early return keeps savedSize, so
        /// repeated drags of one form reuse its restore size. A different form unhooks the old
        /// form's events and hooks the new one's.
        /// </summary>
        [DefaultValue(typeof(Form), "")]
        public Form TargetForm
        {
            get => form;
            set
            {
                if (form == value)
                {
                    return;
                }
                if (form != null)
                {
                    form.Resize -= new EventHandler(OnFormResize);
                    form.Disposed -= new EventHandler(OnFormDisposed);
                }
                form = value;
                // The restore size belongs to the form; the next drag captures the new one's.
                savedSize = Size.Empty;
                if (form != null)
                {
                    form.Resize += new EventHandler(OnFormResize);
                    form.Disposed += new EventHandler(OnFormDisposed);
                }
            }
        }

        /// <summary>
        /// Set by UpdateDock on each move and read by ApplyDock on release. It holds the dock area
        /// the cursor was in during the last move.
        /// </summary>
        [DefaultValue(DockArea.None)]
        public DockArea Position { get => position; private set => position = value; }

        [DefaultValue(true)]
        public bool ShowIndicator { get => showIndicator; set => showIndicator = value; }

        [DefaultValue(typeof(Color), "White")]
        public Color IndicatorColor { get => indicatorColor; set => indicatorColor = value; }

        /// <summary>
        /// Values are clamped to the range 0 to 1. For example, 1.5 is stored as 1 and -0.2 is
        /// stored as 0.
        /// </summary>
        [TypeConverter(typeof(OpacityConverter))]
        [DefaultValue(0.6d)]
        public virtual double IndicatorOpacity
        {
            get => indicatorOpacity;
            set
            {
                if (value != indicatorOpacity)
                {
                    if (value < 0d)
                    {
                        indicatorOpacity = 0d;
                    }
                    else if (value > 1d)
                    {
                        indicatorOpacity = 1d;
                    }
                    else
                    {
                        indicatorOpacity = value;
                    }
                }
            }
        }

        [DefaultValue(typeof(Color), "DodgerBlue")]
        public Color IndicatorBorderColor { get => indicatorBorderColor; set => indicatorBorderColor = value; }

        [DefaultValue(2)]
        public int IndicatorBorderThickness { get => indicatorBorderThickness; set => indicatorBorderThickness = value; }

        /// <summary>
        /// Unhooks the form's events and drops its saved state, so a later target of the same form
        /// captures a new restore size. Exceptions are swallowed.
        /// </summary>
        public void Dispose()
        {
            try
            {
                if (form != null)
                {
                    form.Resize -= new EventHandler(OnFormResize);
                    form.Disposed -= new EventHandler(OnFormDisposed);
                    if (savedStates.ContainsKey(form))
                    {
                        savedStates.Remove(form);
                    }
                }
                form = null;
            }
            catch
            {
            }
        }

        /// <summary>
        /// Uses the full screen bounds under the cursor with a 50-pixel margin. On a 1920x1080
        /// screen at the origin, the first test gives None for rows 1 to 1030 and FullScreen for
        /// row 0 or rows 1031 and below. The corner checks refine that result, and a None result in
        /// rows 51 and below becomes Left at x 0 or Right at x 1919. For example, (0,500) gives
        /// Left, (960,0) gives FullScreen, and (1900,1060) gives BottomRight. A maximized form
        /// returns current unchanged, and UpdateDock passes None.
        /// </summary>
        private DockArea GetDockPosition(Form target, DockArea current)
        {
            DockArea result = current;

            if (target == null)
            {
                return DockArea.None;
            }
            if (target.WindowState == FormWindowState.Maximized)
            {
                return result;
            }

            Screen screen = Screen.FromPoint(Cursor.Position);
            int x = Cursor.Position.X;
            int y = Cursor.Position.Y;
            int margin = 50;
            int left = screen.Bounds.X;
            int top = screen.Bounds.Y;
            int height = screen.Bounds.Height;
            int width = screen.Bounds.Width;

            if (y != top && y < height + top && y <= height + top - margin)
            {
                result = DockArea.None;
            }
            else
            {
                result = DockArea.FullScreen;
            }

            // On the very top row, x below 50 gives TopLeft and x above 1870 gives TopRight. Any
            // other x keeps FullScreen.
            if (y == top)
            {
                if (x < left + margin)
                {
                    result = DockArea.TopLeft;
                }
                else if (x > width - margin + left)
                {
                    result = DockArea.TopRight;
                }
            }
            else if (y < top + margin)
            {
                if (x == left)
                {
                    result = DockArea.TopLeft;
                }
                else if (x > width - margin + left)
                {
                    result = DockArea.TopRight;
                }
            }
            else if (y > height + top - margin)
            {
                if (x < left + margin)
                {
                    result = DockArea.BottomLeft;
                }
                else if (x > width - margin + left)
                {
                    result = DockArea.BottomRight;
                }
            }

            if (result == DockArea.None && y > top + margin)
            {
                if (x == left)
                {
                    result = DockArea.Left;
                }
                else if (x == width + left - 1)
                {
                    result = DockArea.Right;
                }
            }

            return result;
        }

        /// <summary>
        /// Uses the working area rather than the full bounds, so docked sizes stay inside it.
        /// Halves use integer division. On a 1920x1040 working area at the origin, TopRight is
        /// (960,0) with size 960x520. With an odd width of 1919, each half is 959 wide. None
        /// returns Rectangle.Empty, and so does any value the switch does not list, because
        /// location and size stay empty.
        /// </summary>
        private Rectangle GetDockBounds(DockArea dockPosition)
        {
            Point location = Point.Empty;
            Size size = Size.Empty;
            Screen screen = Screen.FromPoint(Cursor.Position);
            int left = screen.WorkingArea.X;
            int top = screen.WorkingArea.Y;
            int height = screen.WorkingArea.Height;
            int width = screen.WorkingArea.Width;

            switch (dockPosition)
            {
                case DockArea.None:
                    return Rectangle.Empty;
                case DockArea.FullScreen:
                    location = new Point(left, top);
                    size = new Size(width, height);
                    break;
                case DockArea.Left:
                    location = new Point(left, top);
                    size = new Size(width / 2, height);
                    break;
                case DockArea.Right:
                    location = new Point(left + width / 2, top);
                    size = new Size(width / 2, height);
                    break;
                case DockArea.TopLeft:
                    location = new Point(left, top);
                    size = new Size(width / 2, height / 2);
                    break;
                case DockArea.TopRight:
                    location = new Point(left + width / 2, top);
                    size = new Size(width / 2, height / 2);
                    break;
                case DockArea.BottomLeft:
                    location = new Point(left, top + height / 2);
                    size = new Size(width / 2, height / 2);
                    break;
                case DockArea.BottomRight:
                    location = new Point(left + width / 2, top + height / 2);
                    size = new Size(width / 2, height / 2);
                    break;
            }

            return new Rectangle(location, size);
        }

        /// <summary>
        /// Records the size only while the form's saved position is None. ApplyDock saves the
        /// position before it resizes, so sizes set by docking never replace the restore size.
        /// </summary>
        private void OnFormResize(object sender, EventArgs e)
        {
            if (form == null)
            {
                return;
            }
            DockState state = GetState(form);
            if (state.Position != DockArea.None)
            {
                return;
            }
            savedSize = form.Size;
            SaveSize(form, savedSize);
        }

        /// <summary>
        /// Only unhooks the events. The form reference and its saved state stay in place.
        /// </summary>
        private void OnFormDisposed(object sender, EventArgs e)
        {
            if (form != null)
            {
                form.Resize -= new EventHandler(OnFormResize);
                form.Disposed -= new EventHandler(OnFormDisposed);
            }
        }

        /// <summary>
        /// A stored size from savedStates is preferred over the current size, so a form that was
        /// docked before goes back to its undocked size rather than its docked one.
        /// </summary>
        internal void BeginDrag(DragControl.DragHandler handler)
        {
            if (form == null)
            {
                return;
            }
            DockState state = GetState(form);
            // The restore size is captured once per target form. Later drags reuse it instead of
            // taking the current, possibly docked, size.
            if (!savedSize.IsEmpty)
            {
                return;
            }
            if (state.Size.IsEmpty)
            {
                savedSize = form.Size;
                SaveSize(form, savedSize);
            }
            else
            {
                savedSize = state.Size;
            }
        }

        /// <summary>
        /// Runs on every mouse move while a form is dragged with docking enabled. It acts only when
        /// the dragged control is this docker's form.
        /// </summary>
        internal void UpdateDock(DragControl.DragHandler handler)
        {
            if (form == null)
            {
                return;
            }
            if (handler.MovedControl != form)
            {
                return;
            }

            Position = GetDockPosition(form, DockArea.None);
            // With ShowIndicator off, Position is still stored here, so ApplyDock docks the form
            // with no preview.
            if (Position != DockArea.None)
            {
                if (!ShowIndicator)
                {
                    return;
                }
                Rectangle bounds = GetDockBounds(Position);
                if (bounds == Rectangle.Empty)
                {
                    return;
                }

                indicator.Opacity = IndicatorOpacity;
                // A transparent indicator color is replaced with black.
                if (IndicatorColor == Color.Transparent)
                {
                    indicator.BackColor = Color.Black;
                }
                else
                {
                    indicator.BackColor = IndicatorColor;
                }
                indicator.BorderColor = IndicatorBorderColor;
                indicator.BorderThickness = IndicatorBorderThickness;

                Size oldSize = indicator.Size;
                indicator.Size = bounds.Size;
                indicator.Location = bounds.Location;
                // The indicator is repainted only when its size changes, so its border is drawn
                // again at the new edges.
                if (oldSize != bounds.Size)
                {
                    indicator.Invalidate();
                }

                if (indicator.Visible)
                {
                    return;
                }
                // The indicator is shown once and the form is then brought above it. Later moves
                // only reposition the indicator.
                indicator.Show();
                form.BringToFront();
            }
            else
            {
                // Outside any dock area, a minimized form is restored and the form gets its
                // restore size again on every move. This is how dragging a docked form away
                // shrinks it back.
                if (form.WindowState == FormWindowState.Minimized)
                {
                    form.WindowState = FormWindowState.Normal;
                }
                form.Size = savedSize;
                if (ShowIndicator && indicator.Visible)
                {
                    indicator.Hide();
                }
            }
        }

        /// <summary>
        /// Hides the indicator and records the final position, which may be None, before changing
        /// the form. Recording first makes OnFormResize ignore the resize that follows.
        /// </summary>
        internal void ApplyDock(DragControl.DragHandler handler)
        {
            if (form == null)
            {
                return;
            }
            indicator.Hide();
            Rectangle bounds = GetDockBounds(Position);
            SavePosition(form, Position);
            if (bounds == Rectangle.Empty)
            {
                return;
            }
            // FullScreen maximizes the form instead of setting its bounds. A later press on the
            // maximized form then sets restoreOnMove in the handler.
            if (Position != DockArea.FullScreen)
            {
                form.Location = bounds.Location;
                form.Size = bounds.Size;
            }
            else
            {
                form.WindowState = FormWindowState.Maximized;
            }
        }

        /// <summary>
        /// A value type, so changing a copy returned from the dictionary does not change the stored
        /// entry until it is written back. IsEmpty needs a zero size and a None position.
        /// </summary>
        internal struct DockState
        {
            public static readonly DockState Empty;

            private Size size;
            private DockArea position;

            [Browsable(false)]
            public bool IsEmpty => size.Width == 0 && size.Height == 0 && position == DockArea.None;

            public Size Size { get => size; set => size = value; }

            public DockArea Position { get => position; set => position = value; }
        }

        /// <summary>
        /// Borderless, positioned by hand and kept out of the taskbar, so it can sit over a dock
        /// area as a plain translucent rectangle.
        /// </summary>
        internal class IndicatorForm : Form
        {
            [DefaultValue(typeof(Color), "DodgerBlue")]
            public Color BorderColor { get => borderColor; set => borderColor = value; }

            [DefaultValue(2)]
            public int BorderThickness { get => borderThickness; set => borderThickness = value; }

            private Color borderColor = Color.DodgerBlue;
            private int borderThickness = 2;

            public IndicatorForm()
            {
                BackColor = Color.White;
                StartPosition = FormStartPosition.Manual;
                FormBorderStyle = FormBorderStyle.None;
                ShowInTaskbar = false;
                Opacity = 0.6;
            }

            /// <summary>
            /// A thickness of zero or less skips the border. The inset pen is drawn from 0.5 to
            /// Width-1 and Height-1, which keeps the whole stroke inside the client area. The pen
            /// is disposed in finally even if drawing throws.
            /// </summary>
            protected override void OnPaint(PaintEventArgs e)
            {
                if (BorderThickness > 0)
                {
                    Pen pen = new Pen(BorderColor, BorderThickness);
                    try
                    {
                        pen.Alignment = PenAlignment.Inset;
                        e.Graphics.DrawRectangle(pen, 0.5f, 0.5f, Width - 1f, Height - 1f);
                    }
                    finally
                    {
                        pen.Dispose();
                    }
                }
                base.OnPaint(e);
            }
        }
    }

    /// <summary>
    /// Holds the opacity and docking options that DragHandler reads during a drag.
    /// </summary>
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public class DragSettings
    {
        private bool transparentWhileDrag;
        private DragControl.DockFormSettings dockForm = new DragControl.DockFormSettings();
        private double dragStartOpacity = 1d;
        private double dragEndOpacity = 1d;

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public DragControl.DockFormSettings DockForm { get => dockForm; private set => dockForm = value; }

        public bool TransparentWhileDrag { get => transparentWhileDrag; set => transparentWhileDrag = value; }

        [DefaultValue(1d)]
        [TypeConverter(typeof(OpacityConverter))]
        [Description("Gets or sets the opacity or transparency value that will be applied when the moving starts.")]
        public double DragStartOpacity
        {
            get => dragStartOpacity;
            set
            {
                dragStartOpacity = value;

                if (dragStartOpacity > 0.9) dragStartOpacity = 1d;
                else if (dragStartOpacity < 0.1) dragStartOpacity = 0.1;
            }
        }

        [DefaultValue(1d)]
        [TypeConverter(typeof(OpacityConverter))]
        [Description("Gets or sets the opacity or transparency value that will be applied when the moving ends.")]
        public double DragEndOpacity
        {
            get => dragEndOpacity;
            set
            {
                dragEndOpacity = value;

                if (dragEndOpacity > 0.9) dragEndOpacity = 1d;
                else if (dragEndOpacity < 0.1) dragEndOpacity = 0.1;
            }
        }
    }

    /// <summary>
    /// Hooks one control's mouse events and moves either that control or its form, depending on the
    /// owner's DragTarget.
    /// </summary>
    internal class DragHandler : IDisposable
    {
        /// <summary>
        /// Lets Unsubscribe skip removing events that were never added.
        /// </summary>
        private bool subscribed;
        private bool dragging;
        /// <summary>
        /// Cursor position minus the moved control's top-left, taken at press time. Adding it back
        /// on each move keeps the grab point under the cursor. For example, a cursor at (500,300)
        /// on a control at Left 100, Top 40 gives (400,260). Moving the cursor to (510,305) then
        /// sets Left 110 and Top 45.
        /// </summary>
        private Point offset;
        private DragControl owner;
        private Control movedControl;
        private Control targetControl;
        /// <summary>
        /// A maximized form is restored on the first move, not on the press itself.
        /// </summary>
        private bool restoreOnMove;
        private ControlResizer.ResizeEdges resizeOptions = new ControlResizer.ResizeEdges();

        public DragHandler(DragControl owner)
        {
            Owner = owner;
        }

        public DragControl Owner { get => owner; internal set => owner = value; }

        public Control MovedControl { get => movedControl; internal set => movedControl = value; }

        /// <summary>
        /// Setting a new control unhooks the previous one before hooking the new one. Setting the
        /// same control again does nothing.
        /// </summary>
        public Control TargetControl
        {
            get => targetControl;
            set
            {
                if (targetControl == value)
                {
                    return;
                }
                if (targetControl != null)
                {
                    Unsubscribe(targetControl);
                }
                targetControl = value;
                if (targetControl != null)
                {
                    Subscribe(targetControl);
                }
            }
        }

        private void OnMouseDown(object sender, MouseEventArgs e)
        {
            if (e.Button != MouseButtons.Left)
            {
                return;
            }

            if (Owner.DragTarget != DragTarget.Form)
            {
                MovedControl = TargetControl;
            }
            else
            {
                MovedControl = TargetControl.FindForm();
            }

            // Both flags are reset before the early returns, so a press that is turned away leaves
            // no drag running.
            restoreOnMove = false;
            dragging = false;

            // When ControlResizer.GetEdge reports an edge other than None for the moved control,
            // the press is left alone and no drag starts.
            if (ControlResizer.GetEdge(MovedControl, resizeOptions) != ResizeEdge.None)
            {
                return;
            }

            Form form = MovedControl as Form;
            if (form != null)
            {
                if (DragControl.CurrentForm == form)
                {
                    return;
                }
                DragControl.CurrentForm = form;
                if (form.WindowState == FormWindowState.Maximized)
                {
                    restoreOnMove = true;
                }
            }

            offset = new Point(Control.MousePosition.X - MovedControl.Left, Control.MousePosition.Y - MovedControl.Top);
            dragging = true;
            OnDragStart();
        }

        private void OnMouseMove(object sender, MouseEventArgs e)
        {
            if (!dragging)
            {
                return;
            }
            if (MovedControl == null)
            {
                return;
            }

            if (restoreOnMove)
            {
                Form form = MovedControl as Form;
                if (form != null && form.WindowState == FormWindowState.Maximized)
                {
                    form.WindowState = FormWindowState.Normal;
                }
                restoreOnMove = false;
            }

            // Vertical moves only Top, Horizontal moves only Left, and Both moves both.
            if (Owner.DragDirection == DragAxis.Vertical || Owner.DragDirection == DragAxis.Both)
            {
                MovedControl.Top = Control.MousePosition.Y - offset.Y;
            }
            if (Owner.DragDirection == DragAxis.Horizontal || Owner.DragDirection == DragAxis.Both)
            {
                MovedControl.Left = Control.MousePosition.X - offset.X;
            }

            OnDragging();
        }

        private void OnMouseUp(object sender, MouseEventArgs e)
        {
            if (!dragging)
            {
                return;
            }
            // dragging is cleared before OnDragEnd runs, and CurrentForm is released afterwards,
            // so the next press on the form can start a new drag.
            dragging = false;
            OnDragEnd();
            DragControl.CurrentForm = null;
        }

        /// <summary>
        /// Does nothing for a moved control that is not a form. Opacity is assigned only when it
        /// differs from the start value.
        /// </summary>
        protected virtual void OnDragging()
        {
            Form form = MovedControl as Form;
            if (form == null)
            {
                return;
            }
            if (Owner.Settings.TransparentWhileDrag && form.Opacity != Owner.Settings.DragStartOpacity)
            {
                form.Opacity = Owner.Settings.DragStartOpacity;
            }
            if (Owner.Settings.DockForm.Enabled)
            {
                Owner.Settings.DockForm.Docker.UpdateDock(this);
            }
        }

        /// <summary>
        /// If docking is disabled or the moved control is not a form, the docker's target is
        /// cleared, which unhooks its form events. Otherwise the target is set before BeginDrag,
        /// because BeginDrag reads that form.
        /// </summary>
        protected virtual void OnDragStart()
        {
            Form form = MovedControl as Form;
            if (form != null && Owner.Settings.DockForm.Enabled)
            {
                Owner.Settings.DockForm.Docker.TargetForm = form;
                Owner.Settings.DockForm.Docker.BeginDrag(this);
            }
            else
            {
                Owner.Settings.DockForm.Docker.TargetForm = null;
            }
        }

        /// <summary>
        /// Restores the end opacity before docking. Controls that are not forms skip both steps.
        /// </summary>
        protected virtual void OnDragEnd()
        {
            Form form = MovedControl as Form;
            if (form == null)
            {
                return;
            }
            if (Owner.Settings.TransparentWhileDrag)
            {
                form.Opacity = Owner.Settings.DragEndOpacity;
            }
            if (Owner.Settings.DockForm.Enabled)
            {
                Owner.Settings.DockForm.Docker.ApplyDock(this);
            }
        }

        /// <summary>
        /// Hooks all three mouse events and marks the handler as subscribed. Unsubscribe clears the
        /// mark.
        /// </summary>
        private void Subscribe(Control control)
        {
            subscribed = true;
            control.MouseDown += new MouseEventHandler(OnMouseDown);
            control.MouseUp += new MouseEventHandler(OnMouseUp);
            control.MouseMove += new MouseEventHandler(OnMouseMove);
        }

        private void Unsubscribe(Control control)
        {
            if (!subscribed)
            {
                return;
            }
            subscribed = false;
            control.MouseMove -= new MouseEventHandler(OnMouseMove);
            control.MouseDown -= new MouseEventHandler(OnMouseDown);
            control.MouseUp -= new MouseEventHandler(OnMouseUp);
        }

        /// <summary>
        /// Unhooks the target's events but keeps the target and owner references.
        /// </summary>
        public void Dispose()
        {
            if (targetControl != null)
            {
                Unsubscribe(targetControl);
            }
        }
    }
}
