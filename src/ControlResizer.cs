/// <summary>
/// Lets the user resize a target control by dragging near its edges or corners with the left mouse
/// button, while the mouse events are taken from a separate grip control. ControlResizer keeps one
/// ResizeHandle per grip. Each handle subscribes to its grip's mouse events, and the static helpers
/// do the geometry. On mouse down, GetEdge chooses the edge under the pointer on the target, and
/// the start size and point are recorded. Each move while dragging calls Resize to reshape the
/// target, and mouse up ends the drag. The ResizeEdges flags and the Enabled switch are shared by
/// all handles of one resizer.
/// </summary>
internal enum ResizeEdge {
    None,
    Left,
    Right,
    Top,
    Bottom,
    TopLeft,
    TopRight,
    BottomLeft,
    BottomRight
}

internal class ControlResizer : System.IDisposable {
    /// <summary>
    /// Keyed by the grip control, so SetTarget can reuse one handle per grip and never stacks a
    /// second set of mouse subscriptions on it.
    /// </summary>
    internal readonly System.Collections.Generic.Dictionary<System.Windows.Forms.Control, ResizeHandle> _handles = new System.Collections.Generic.Dictionary<System.Windows.Forms.Control, ResizeHandle>();
    /// <summary>
    /// Each grip handler reads this on every event. When it is false, no new drag starts and hover
    /// cursors stop updating.
    /// </summary>
    private bool _enabled = true;
    private ResizeEdges _edges = new ResizeEdges();
    public ControlResizer(System.Windows.Forms.Control control, System.Windows.Forms.Control target) {
        SetTarget(control, target);
    }
    public ControlResizer() {
    }
    public bool Enabled {
        get {
            return _enabled;
        }
        set {
            _enabled = value;
        }
    }
    /// <summary>
    /// Content visibility makes the designer serialize the individual flags inside ResizeEdges
    /// rather than replacing the object as a whole.
    /// </summary>
    [System.ComponentModel.DesignerSerializationVisibilityAttribute(System.ComponentModel.DesignerSerializationVisibility.Content)]
    public ResizeEdges Edges {
        get {
            return _edges;
        }
        set {
            _edges = value;
        }
    }
    /// <summary>
    /// Accepts any Control, whatever its type.
    /// </summary>
    public bool CanExtend(object extendee) {
        return extendee is System.Windows.Forms.Control;
    }
    [System.ComponentModel.DefaultValue(typeof(System.Windows.Forms.Control), "")]
    public System.Windows.Forms.Control GetTarget(System.Windows.Forms.Control control) {
        if (_handles.ContainsKey(control)) {
            return _handles[control].Target;
        }
        return null;
    }
    /// <summary>
    /// A null target disposes the grip's handle, which unsubscribes its mouse events, and removes
    /// the entry. Removing a key that is not present does nothing. A non-null target either
    /// retargets the existing handle or creates one; setting Grip in the initializer attaches the
    /// event handlers.
    /// </summary>
    public void SetTarget(System.Windows.Forms.Control control, System.Windows.Forms.Control target) {
        ResizeHandle handle = _handles.ContainsKey(control) ? _handles[control] : null;
        if (target == null) {
            if (handle != null) {
                handle.Dispose();
            }
            _handles.Remove(control);
            return;
        }
        if (handle == null) {
            handle = new ResizeHandle(this) { Target = target, Grip = control };
        }
        handle.Target = target;
        _handles[control] = handle;
    }
    public void RemoveTarget(System.Windows.Forms.Control control) {
        SetTarget(control, null);
    }
    /// <summary>
    /// Tests the current mouse position in the control's client coordinates against each side with
    /// a 3-pixel tolerance on either side of the border. Example: on a 100x50 control, a point at
    /// (2, 1) makes both left and top true, so it yields TopLeft when that flag is on. With TopLeft
    /// off it falls back to Left.
    /// </summary>
    internal static ResizeEdge GetEdge(System.Windows.Forms.Control control, ResizeEdges edges) {
        if (control == null) {
            return ResizeEdge.None;
        }
        System.Drawing.Point point = control.PointToClient(System.Windows.Forms.Control.MousePosition);
        bool left = System.Math.Abs(point.X) <= 3;
        bool right = System.Math.Abs(point.X - control.Width) <= 3;
        bool top = System.Math.Abs(point.Y) <= 3;
        bool bottom = System.Math.Abs(point.Y - control.Height) <= 3;
        // Corners are tested before plain sides, so a point near two borders prefers the corner. A
        // disabled corner degrades to the enabled side instead.
        if (left) {
            if (top && edges.TopLeft) {
                return ResizeEdge.TopLeft;
            }
            if (bottom && edges.BottomLeft) {
                return ResizeEdge.BottomLeft;
            }
            if (edges.Left) {
                return ResizeEdge.Left;
            }
        }
        if (right) {
            if (top && edges.TopRight) {
                return ResizeEdge.TopRight;
            }
            if (bottom && edges.BottomRight) {
                return ResizeEdge.BottomRight;
            }
            if (edges.Right) {
                return ResizeEdge.Right;
            }
        }
        // Reached when the pointer is away from the vertical borders, or on one whose side and
        // corner flags are all off.
        if (top && edges.Top) {
            return ResizeEdge.Top;
        }
        if (bottom && edges.Bottom) {
            return ResizeEdge.Bottom;
        }
        return ResizeEdge.None;
    }
    /// <summary>
    /// Maps the edge under the mouse to a sizing cursor. TopLeft and BottomRight share the NWSE
    /// diagonal, TopRight and BottomLeft share NESW. When no edge applies, the caller's default
    /// cursor comes back.
    /// </summary>
    internal static System.Windows.Forms.Cursor GetCursor(System.Windows.Forms.Control control, System.Windows.Forms.Cursor defaultCursor, ResizeEdges edges) {
        ResizeEdge edge = GetEdge(control, edges);
        if (edge == ResizeEdge.None) {
            return defaultCursor;
        }
        if (edge == ResizeEdge.TopLeft && edges.TopLeft) {
            return System.Windows.Forms.Cursors.SizeNWSE;
        }
        if (edge == ResizeEdge.TopRight && edges.TopRight) {
            return System.Windows.Forms.Cursors.SizeNESW;
        }
        if (edge == ResizeEdge.BottomLeft && edges.BottomLeft) {
            return System.Windows.Forms.Cursors.SizeNESW;
        }
        if (edge == ResizeEdge.BottomRight && edges.BottomRight) {
            return System.Windows.Forms.Cursors.SizeNWSE;
        }
        if (edge == ResizeEdge.Left && edges.Left) {
            return System.Windows.Forms.Cursors.SizeWE;
        }
        if (edge == ResizeEdge.Right && edges.Right) {
            return System.Windows.Forms.Cursors.SizeWE;
        }
        if (edge == ResizeEdge.Top && edges.Top) {
            return System.Windows.Forms.Cursors.SizeNS;
        }
        if (edge == ResizeEdge.Bottom && edges.Bottom) {
            return System.Windows.Forms.Cursors.SizeNS;
        }
        return defaultCursor;
    }
    /// <summary>
    /// Both mouse and start are in the control's client coordinates. Moving a left or top border
    /// shifts the control's origin along with the pointer, so mouse minus start there is the step
    /// since the last move, applied as an increment. Example: grabbing at X=1 and moving 10 px left
    /// gives mouse.X=-9, so Width grows by 10 and Left drops by 10. Right and bottom borders leave
    /// the origin fixed, so they are set absolutely from the start size. Example: grabbing at X=98
    /// on a width of 100 and moving to X=118 gives Width 120.
    /// </summary>
    internal static void Resize(System.Windows.Forms.Control control, System.Drawing.Point mouse, System.Drawing.Point start, System.Drawing.Size startSize, ResizeEdge edge, ResizeEdges edges) {
        if (edge == ResizeEdge.None) {
            return;
        }
        if (edge == ResizeEdge.Left && edges.Left) {
            // Width is reduced by the same delta that Left gains, which keeps the right border
            // where it was.
            control.Width -= mouse.X - start.X;
            control.Left += mouse.X - start.X;
        } else if (edge == ResizeEdge.Right && edges.Right) {
            control.Width = mouse.X - start.X + startSize.Width;
        } else if (edge == ResizeEdge.Top && edges.Top) {
            control.Height -= mouse.Y - start.Y;
            control.Top += mouse.Y - start.Y;
        } else if (edge == ResizeEdge.Bottom && edges.Bottom) {
            control.Height = mouse.Y - start.Y + startSize.Height;
        } else if (edge == ResizeEdge.TopLeft && edges.TopLeft) {
            control.Width -= mouse.X - start.X;
            control.Left += mouse.X - start.X;
            control.Height -= mouse.Y - start.Y;
            control.Top += mouse.Y - start.Y;
        } else if (edge == ResizeEdge.TopRight && edges.TopRight) {
            control.Width = mouse.X - start.X + startSize.Width;
            control.Height -= mouse.Y - start.Y;
            control.Top += mouse.Y - start.Y;
        } else if (edge == ResizeEdge.BottomLeft && edges.BottomLeft) {
            control.Width -= mouse.X - start.X;
            control.Left += mouse.X - start.X;
            control.Height = mouse.Y - start.Y + startSize.Height;
        } else if (edge == ResizeEdge.BottomRight && edges.BottomRight) {
            control.Width = mouse.X - start.X + startSize.Width;
            control.Height = mouse.Y - start.Y + startSize.Height;
        }
    }
    /// <summary>
    /// Disposes every handle so each grip loses its mouse subscriptions, then empties the map. Any
    /// exception raised during this is swallowed.
    /// </summary>
    public void Dispose() {
        try {
            foreach (System.Collections.Generic.KeyValuePair<System.Windows.Forms.Control, ResizeHandle> pair in _handles) {
                pair.Value.Dispose();
            }
            _handles.Clear();
        } catch {
        }
    }
    /// <summary>
    /// ExpandableObjectConverter lets a property grid expand the flags as sub-properties.
    /// </summary>
    [System.ComponentModel.TypeConverterAttribute(typeof(System.ComponentModel.ExpandableObjectConverter))]
    public class ResizeEdges {
        /// <summary>
        /// Each DefaultValue(true) matches its field initializer below, so only flags switched off
        /// differ from the default.
        /// </summary>
        [System.ComponentModel.DefaultValue(true)]
        public bool Bottom {
            get {
                return _bottom;
            }
            set {
                _bottom = value;
            }
        }
        [System.ComponentModel.DefaultValue(true)]
        public bool BottomLeft {
            get {
                return _bottomLeft;
            }
            set {
                _bottomLeft = value;
            }
        }
        [System.ComponentModel.DefaultValue(true)]
        public bool BottomRight {
            get {
                return _bottomRight;
            }
            set {
                _bottomRight = value;
            }
        }
        [System.ComponentModel.DefaultValue(true)]
        public bool Left {
            get {
                return _left;
            }
            set {
                _left = value;
            }
        }
        [System.ComponentModel.DefaultValue(true)]
        public bool Right {
            get {
                return _right;
            }
            set {
                _right = value;
            }
        }
        [System.ComponentModel.DefaultValue(true)]
        public bool Top {
            get {
                return _top;
            }
            set {
                _top = value;
            }
        }
        [System.ComponentModel.DefaultValue(true)]
        public bool TopLeft {
            get {
                return _topLeft;
            }
            set {
                _topLeft = value;
            }
        }
        [System.ComponentModel.DefaultValue(true)]
        public bool TopRight {
            get {
                return _topRight;
            }
            set {
                _topRight = value;
            }
        }
        /// <summary>
        /// Joins the flags with the current culture's list separator plus a space and wraps them in
        /// braces. With a comma separator this gives "{Bottom=True, BottomLeft=True, …,
        /// TopRight=True}".
        /// </summary>
        public override string ToString() {
            return string.Join(string.Concat(System.Globalization.CultureInfo.CurrentCulture.TextInfo.ListSeparator, " "), new string[]{string.Concat("{Bottom=", Bottom.ToString()), string.Concat("BottomLeft=", BottomLeft.ToString()), string.Concat("BottomRight=", BottomRight.ToString()), string.Concat("Left=", Left.ToString()), string.Concat("Right=", Right.ToString()), string.Concat("Top=", Top.ToString()), string.Concat("TopLeft=", TopLeft.ToString()), string.Concat("TopRight=", TopRight.ToString(), "}")});
        }
        private bool _bottom = true;
        private bool _bottomLeft = true;
        private bool _bottomRight = true;
        private bool _left = true;
        private bool _right = true;
        private bool _top = true;
        private bool _topLeft = true;
        private bool _topRight = true;
        public ResizeEdges() {
        }
    }
    public class ResizeHandle : System.IDisposable {
        /// <summary>
        /// Records whether the handlers are subscribed, so Detach never removes handlers that were
        /// not added.
        /// </summary>
        private bool _attached;
        private bool _resizing;
        /// <summary>
        /// The edge, size and point are captured at mouse down and stay fixed for the whole drag.
        /// </summary>
        private ResizeEdge _edge;
        private System.Drawing.Point _startPoint;
        private System.Drawing.Size _startSize;
        private ControlResizer _owner;
        private System.Windows.Forms.Control _target;
        private System.Windows.Forms.Control _grip;
        public ResizeHandle(ControlResizer owner) {
            Owner = owner;
        }
        public ControlResizer Owner {
            get {
                return _owner;
            }
            internal set {
                _owner = value;
            }
        }
        public System.Windows.Forms.Control Target {
            get {
                return _target;
            }
            set {
                _target = value;
            }
        }
        /// <summary>
        /// Compares by reference so that reassigning the same grip does not subscribe twice. An old
        /// grip is detached before a new one is attached.
        /// </summary>
        public System.Windows.Forms.Control Grip {
            get {
                return _grip;
            }
            set {
                if ((object)_grip != (object)value) {
                    if (_grip != null) {
                        Detach(_grip);
                    }
                    _grip = value;
                    if (_grip != null) {
                        Attach(_grip);
                    }
                }
            }
        }
        /// <summary>
        /// Starts a drag only for the left button, and only when the pointer is on an enabled edge
        /// of the target rather than of the grip. The start point is taken in the target's client
        /// coordinates to match what Resize expects.
        /// </summary>
        private void Grip_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e) {
            if (!Owner.Enabled || Target == null) {
                return;
            }
            if (e.Button != System.Windows.Forms.MouseButtons.Left) {
                return;
            }
            _edge = ControlResizer.GetEdge(Target, Owner.Edges);
            if (_edge == ResizeEdge.None) {
                return;
            }
            _startSize = Target.Size;
            _startPoint = Target.PointToClient(System.Windows.Forms.Control.MousePosition);
            _grip.Cursor = ControlResizer.GetCursor(Target, System.Windows.Forms.Cursors.Default, Owner.Edges);
            _resizing = true;
            OnResizeBegin();
        }
        /// <summary>
        /// While dragging, this resizes the target and raises the resizing hook. Otherwise it only
        /// updates the grip's cursor as hover feedback.
        /// </summary>
        private void Grip_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e) {
            if (!Owner.Enabled || Target == null) {
                return;
            }
            if (_resizing) {
                ControlResizer.Resize(Target, Target.PointToClient(System.Windows.Forms.Control.MousePosition), _startPoint, _startSize, _edge, Owner.Edges);
                OnResizing();
            } else {
                _grip.Cursor = ControlResizer.GetCursor(Target, System.Windows.Forms.Cursors.Default, Owner.Edges);
            }
        }
        /// <summary>
        /// Ends the drag and raises the end hook. It needs a drag in progress and the owner to be
        /// enabled.
        /// </summary>
        private void Grip_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e) {
            if (!Owner.Enabled || !_resizing) {
                return;
            }
            _resizing = false;
            OnResizeEnd();
        }
        /// <summary>
        /// These empty hooks are extension points for derived handles. The order is begin once,
        /// resizing on each move, then end.
        /// </summary>
        protected virtual void OnResizing() {
        }
        protected virtual void OnResizeBegin() {
        }
        protected virtual void OnResizeEnd() {
        }
        private void Attach(System.Windows.Forms.Control control) {
            _attached = true;
            control.MouseDown += new System.Windows.Forms.MouseEventHandler(Grip_MouseDown);
            control.MouseUp += new System.Windows.Forms.MouseEventHandler(Grip_MouseUp);
            control.MouseMove += new System.Windows.Forms.MouseEventHandler(Grip_MouseMove);
        }
        private void Detach(System.Windows.Forms.Control control) {
            if (_attached) {
                _attached = false;
                control.MouseDown -= new System.Windows.Forms.MouseEventHandler(Grip_MouseDown);
                control.MouseUp -= new System.Windows.Forms.MouseEventHandler(Grip_MouseUp);
                control.MouseMove -= new System.Windows.Forms.MouseEventHandler(Grip_MouseMove);
            }
        }
        /// <summary>
        /// Only unsubscribes the grip's events. Grip and Target keep their references.
        /// </summary>
        public void Dispose() {
            if (_grip != null) {
                Detach(_grip);
            }
        }
    }
}
