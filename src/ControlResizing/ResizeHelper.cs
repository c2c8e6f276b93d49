namespace ControlResizing
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Windows.Forms;
    using System.ComponentModel;


    /// <summary>
    /// Makes a component resizable, at run time.
    /// </summary> 
    internal class ResizeHelper : IDisposable
    {

        /// <summary>
        /// The dictionary of ControlEntry objects for the resizable Controls of this 
        /// ResizeHelper instance.
        /// </summary>
        internal readonly Dictionary<Control, ControlEntry>
            entries = new Dictionary<Control, ControlEntry>();

        private bool enabled = true;

        private ResizeEdges edges =
            new ResizeEdges();
        #region Constructor
        /// <summary>
        /// Initializes a new instance of the ResizeHelper class, and associates 
        /// a standard Control with a container Control.
        /// </summary>
        /// <param name="control">
        /// The standard Control to make resizable.
        /// </param>		
        /// <param name="container">
        /// The container Control that is associated with the resizable Control.
        /// </param>
		public ResizeHelper(Control control, Control container)
        {
            SetContainer(control, container);
        }

        /// <summary>
        /// Initializes a new instance of the ResizeHelper class. 
        /// </summary>
        public ResizeHelper()
        {
        }
        #endregion
        #region Properties

        /// <summary>
        /// Gets or sets a value indicating whether the Controls associated with this 
        /// ResizeHelper instance are resizable.
        /// </summary>
        /// <value>
        /// True indicates resizable. False indicates not resizable. True by default.
        /// </value>
        public bool Enabled
        {
            get
            {
                return this.enabled;
            }
            set
            {
                this.enabled = value;
            }
        }

        /// <summary>
        /// Gets or sets the properties controlling resizing of this instance.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public ResizeEdges Edges
        {
            get
            {
                return this.edges;
            }
            set
            {
                this.edges = value;
            }
        }
        #endregion
        #region Methods
        /// <summary>
        /// Decides whether an Object is a Control.
        /// </summary>
        /// <param name="obj">The Object you wish to test.</param>
        /// <returns>
        /// True if the tested Object is a Control. False if it's not.
        /// </returns>
        public bool IsControl(object obj)
        {
            return obj is Control;
        }

        /// <summary>
        /// Gets the container Control associated with the resizable
        /// Control you specify.
        /// </summary>
        /// <param name="control">
        /// The resizable Control that the container Control, you look
        /// for, is associated with.
        /// </param>
        /// <returns>
        /// If specified the resizable Controls, the associated container Control 
        /// is returned. Othervise a null reference is returned.
        /// </returns>
        [DefaultValue(typeof(Control), "")]
        public Control GetContainer(Control control)
        {
            return this.entries.ContainsKey(control) ?
                this.entries[control].Container : null;
        }

        /// <summary>
        /// Sets the container Control the user sees for the resizable Control 
        /// specified.
        /// </summary>
        /// <param name="control">
        /// The resizable Control to set. The container Control should be associated 
        /// with this.
        /// </param>
        /// <param name="container">
        /// The container Control for the resizable Control specified.
        /// </param>
        public void SetContainer(Control control, Control container)
        {
            // A null container means the control is removed, and its entry is disposed so its
            // handlers come off. Calling again for a control that already has an entry only
            // replaces the container. The Control setter is not run again, so handlers are never
            // attached twice.
            var entry = this.entries.ContainsKey(control) ?
                this.entries[control] : null;

            if (container == null)
            {
                if (entry != null)
                {
                    entry.Dispose();
                    this.entries.Remove(control);
                }
                return;
            }

            if (entry == null)
            {
                // Setting Control in the initializer fires the property setter, which attaches the
                // mouse handlers. Container is set first, so it is already in place by then.
                entry = new ControlEntry(this)
                    {
                        Container = container,
                        Control = control
                    };

                // The dictionary is keyed by the resizable control, so each control has at most
                // one entry per helper.
                this.entries[control] = entry;
            }

            entry.Container = container;
        }

        /// <summary>
        /// Removes the container Control for the resizable Control specified, and 
        /// disposes its resizing data.
        /// </summary>
        /// <param name="control">
        /// The resizable Control you want to remove from the ResizeHelper.
        /// </param>
        public void RemoveControl(Control control)
        {
            this.SetContainer(control, null);
        }

        /// <summary>
        /// Gets the area of the Control the mouse pointer is located at.
        /// </summary>
        /// <param name="control">
        /// The Control the mouse pointer should be tested for.
        /// </param>
        /// <param name="edges">
        /// The ResizeHelper instance's properties controlling Control resizing.
        /// </param>
        internal static ResizeEdge HitTest(Control control,
            ResizeEdges edges)
        {
            if (control != null)
            {
                var point = control.PointToClient(Control.MousePosition);

                // Each edge band reaches 3 pixels to either side of the border. For example, with
                // Width 100, points X = 97 through 103 count as the right edge. Points just
                // outside the client area only arrive if the control still gets mouse events
                // there.
                var left = Math.Abs(point.X) <= 3;
                var right = Math.Abs(point.X - control.Width) <= 3;
                var top = Math.Abs(point.Y) <= 3;
                var bottom = Math.Abs(point.Y - control.Height) <= 3;

                // Left is tested before right, so on a control 6 pixels wide or less, where both
                // bands overlap, the left edge always wins.
                if (left)
                {
                    if (top && edges.TopLeft)
                    {
                        return ResizeEdge.TopLeft;
                    }

                    // When the pointer is near both the top and the bottom, a disabled TopLeft
                    // corner falls through to Left rather than to BottomLeft.
                    if (!top && bottom && edges.BottomLeft)
                    {
                        return ResizeEdge.BottomLeft;
                    }

                    // If Left is disabled, the test continues to the right, top and bottom checks.
                    // A left-top corner with TopLeft and Left both off can still report Top.
                    if (edges.Left)
                    {
                        return ResizeEdge.Left;
                    }
                }

                if (right)
                {
                    if (top && edges.TopRight)
                    {
                        return ResizeEdge.TopRight;
                    }

                    if (!top && bottom && edges.BottomRight)
                    {
                        return ResizeEdge.BottomRight;
                    }

                    // As in the left branch, a disabled Right edge falls through to Top or Bottom.
                    if (edges.Right)
                    {
                        return ResizeEdge.Right;
                    }
                }

                if (top)
                {
                    // A disabled Top edge returns None at once, without trying Bottom.
                    return edges.Top ? ResizeEdge.Top : ResizeEdge.None;
                }

                if (bottom && edges.Bottom)
                {
                    return ResizeEdge.Bottom;
                }
            }

            return ResizeEdge.None;
        }

        /// <summary>
        /// Gets the cursor used when mouse pointing a location in the 
        /// Control you specify.
        /// </summary>
        /// <param name="control">
        /// The Control you want the cursor for.
        /// </param>
        /// <param name="defaultCursor">
        /// The default cursor which is used if no resizing is
        /// possible.
        /// </param>
        /// <param name="edges">
        /// The ResizeHelper instance's properties controlling Control resizing.
        /// </param>
        internal static Cursor GetCursor(Control control, Cursor defaultCursor,
            ResizeEdges edges)
        {
            var area = HitTest(control, edges);

            // HitTest has already applied the Edges flags, so the repeated checks here only matter
            // if an edge flag changes between the hit test and this lookup. Diagonal corners share
            // a cursor: TopLeft and BottomRight use SizeNWSE, and TopRight and BottomLeft use
            // SizeNESW.
            return
                area == ResizeEdge.Left && edges.Left ? Cursors.SizeWE :
                area == ResizeEdge.Right && edges.Right ? Cursors.SizeWE :
                area == ResizeEdge.Top && edges.Top ? Cursors.SizeNS :
                area == ResizeEdge.Bottom && edges.Bottom ? Cursors.SizeNS :
                area == ResizeEdge.TopLeft && edges.TopLeft ? Cursors.SizeNWSE :
                area == ResizeEdge.TopRight && edges.TopRight ? Cursors.SizeNESW :
                area == ResizeEdge.BottomRight && edges.BottomRight ? Cursors.SizeNWSE :
                area == ResizeEdge.BottomLeft && edges.BottomLeft ? Cursors.SizeNESW :
                defaultCursor;
        }

        /// <summary>
        /// Resizes the Control you specify in a direction specified.
        /// </summary>
        /// <param name="control">
        /// The Control to resize.
        /// </param>
        /// <param name="location">
        /// Mouse pointer location in the Control.
        /// </param>
        /// <param name="startLocation">
        /// Mouse pointer location in the Control when the resizing
        /// has initiated.
        /// </param>
        /// <param name="startSize">
        /// The size of the Control when the resizing has initiated.
        /// </param>
        /// <param name="area">
        /// The area to resize the Control at.
        /// </param>
        /// <param name="edges">
        /// The ResizeHelper instance's properties controlling 
        /// Control resizing.
        /// </param>
        internal static void Resize(Control control, Point location, Point startLocation,
            Size startSize, ResizeEdge area, ResizeEdges edges)
        {
            // Left and top drags move the border by the pointer's change since the last event, not
            // since the drag began. Width shrinks by that change while Left grows by it, so the
            // opposite border stays put. Right and bottom drags use the total change since
            // MouseDown added to startSize. For example, with startLocation.X 50, startSize.Width
            // 200 and the pointer at 80, Width becomes 230.
            if (area == ResizeEdge.Left)
            {
                if (edges.Left)
                {
                    // location is measured in the container's coordinates, which move along with
                    // Left. So after Left shifts, the next pointer reading relative to
                    // startLocation again gives only the new change. Width is changed before Left
                    // in every branch. The .NET property setters do not clamp Width at zero, so a
                    // large drag can hit the control's minimum size, and Left then shifts anyway.
                    control.Width -=
                        location.X - startLocation.X;

                    control.Left +=
                        location.X - startLocation.X;
                }

                return;
            }

            if (area == ResizeEdge.TopLeft)
            {
                if (edges.TopLeft)
                {
                    control.Width -=
                        location.X - startLocation.X;

                    control.Left +=
                        location.X - startLocation.X;

                    control.Height -=
                        location.Y - startLocation.Y;

                    control.Top +=
                        location.Y - startLocation.Y;
                }

                return;
            }

            if (area == ResizeEdge.BottomLeft)
            {
                if (edges.BottomLeft)
                {
                    control.Width -=
                        location.X - startLocation.X;

                    control.Left +=
                        location.X - startLocation.X;

                    // Height is absolute here, because the bottom border moves without moving Top,
                    // while the left side is relative, as in the Left branch.
                    control.Height =
                        location.Y - startLocation.Y + startSize.Height;
                }

                return;
            }

            if (area == ResizeEdge.Right)
            {
                if (edges.Right)
                {
                    control.Width =
                        location.X - startLocation.X + startSize.Width;
                }

                return;
            }

            if (area == ResizeEdge.TopRight)
            {
                if (edges.TopRight)
                {
                    control.Width =
                        location.X - startLocation.X + startSize.Width;

                    // Same relative pattern as the Top branch, while Width stays absolute from
                    // startSize.
                    control.Height -=
                        location.Y - startLocation.Y;

                    control.Top +=
                        location.Y - startLocation.Y;
                }

                return;
            }

            if (area == ResizeEdge.BottomRight)
            {
                if (edges.BottomRight)
                {
                    control.Width =
                        location.X - startLocation.X + startSize.Width;

                    control.Height =
                        location.Y - startLocation.Y + startSize.Height;
                }

                return;
            }

            if (area == ResizeEdge.Top)
            {
                if (edges.Top)
                {
                    control.Height -=
                        location.Y - startLocation.Y;

                    control.Top +=
                        location.Y - startLocation.Y;
                }

                return;
            }

            if (area == ResizeEdge.Bottom)
            {
                if (edges.Bottom)
                {
                    control.Height =
                        location.Y - startLocation.Y + startSize.Height;
                }

                return;
            }
        }
        #endregion

        #region IDisposable Members

        /// <summary>
        /// Disposes the resources used by the ResizeHelper instance.
        /// </summary>
        public void Dispose()
        {
            try
            {
                // Each entry detaches its mouse handlers. The empty catch below swallows any
                // exception, so the dictionary may then be left uncleared.
                foreach (var pair in this.entries)
                {
                    pair.Value.Dispose();
                }

                this.entries.Clear();
            }

            catch { }
        }
        #endregion

        /// <summary>
        /// ExpandableObjectConverter lets a property grid show the eight flags as child properties
        /// of Edges. All flags default to true.
        /// </summary>
        [TypeConverter(typeof(ExpandableObjectConverter))]
        public class ResizeEdges
        {
            #region Properties

            /// <summary>
            /// Gets or sets a value indicating whether the bottom side of the Control
            /// you resize, can be dragged.
            /// </summary>
            /// <value>
            /// True indicates it can. False indicates it can't, although
            /// this properties's value is retained. True by default.
            /// </value>
            [DefaultValue(true)]
            public bool Bottom
            {
                get
                {
                    return this.bottom;
                }
                set
                {
                    this.bottom = value;
                }
            }

            /// <summary>
            /// Gets or sets a value indicating whether the bottome left corner of
            /// the Control you resize, can be dragged.
            /// </summary>
            /// <value>
            /// True indicates it can. False indicates it can't, although this 
            /// properties's value is retained. True by default.
            /// </value>
            [DefaultValue(true)]
            public bool BottomLeft
            {
                get
                {
                    return this.bottomLeft;
                }
                set
                {
                    this.bottomLeft = value;
                }
            }

            /// <summary>
            /// Gets or sets a value indicating whether the bottom right cornder of
            /// the Control you resize, can be dragged.
            /// </summary>
            /// <value>
            /// True indicates it can. False indicates it can't, although this 
            /// property's value is retained. True by default.
            /// </value>
            [DefaultValue(true)]
            public bool BottomRight
            {
                get
                {
                    return this.bottomRight;
                }
                set
                {
                    this.bottomRight = value;
                }
            }

            /// <summary>
            /// Gets or sets a value indicating whether the Control you resize is resizable
            /// from its left side.
            /// </summary>
            /// <value>
            /// True indicates it's resizable from left. False indicates it isn't resizable 
            /// from left. True by default.
            /// </value>
            [DefaultValue(true)]
            public bool Left
            {
                get
                {
                    return this.left;
                }
                set
                {
                    this.left = value;
                }
            }

            /// <summary>
            /// Gets or sets a value indicating whether the Control you resize can be dragged
            /// from its right side.
            /// </summary>
            /// <value>
            /// True indicates the Control can be resized from right. False indicates it 
            /// isn't resizable from right. True by default.
            /// </value>
            [DefaultValue(true)]
            public bool Right
            {
                get
                {
                    return this.right;
                }
                set
                {
                    this.right = value;
                }
            }	/// <summary>
                /// Gets or sets a value indicating whether the Control you resize is resizable on 
                /// its top side.
                /// </summary>
                /// <value>
                /// True indicates it's resizable from top. False indicates it isn't resizable from 
                /// top. True by default.
                /// </value>
            [DefaultValue(true)]
            public bool Top
            {
                get
                {
                    return this.top;
                }
                set
                {
                    this.top = value;
                }
            }	/// <summary>
                /// Gets or sets a value indicating whether the top left corner of the Control 
                /// you resize, can be dragged.
                /// </summary>
                /// <value>
                /// Returns a value indicating whether the top left corner of the Control 
                /// you resize, can be dragged. True by default.
                /// </value>
            [DefaultValue(true)]
            public bool TopLeft
            {
                get
                {
                    return this.topLeft;
                }
                set
                {
                    this.topLeft = value;
                }
            }	/// <summary>
                /// Gets or sets a value indicating whether the top right corner of the Control 
                /// you resize, can be dragged.
                /// </summary>
                /// <value>
                /// Returns a value indicating whether the top right corner of the Control 
                /// you resize, can be dragged. True by default.
                /// </value>
            [DefaultValue(true)]
            public bool TopRight
            {
                get
                {
                    return this.topRight;
                }
                set
                {
                    this.topRight = value;
                }
            }


            /// <summary>
            /// Gets a string representing this instance's properties' values.
            /// </summary>
            public override string ToString()
            {
                // The separator follows the current culture, for example ", " in most English
                // cultures. The braces are glued onto the first and last items, so they sit inside
                // the join.
                return string.Join(System.Globalization.CultureInfo.CurrentCulture.TextInfo.ListSeparator + " ",
                    new[]{
                        "{Bottom=" + this.Bottom.ToString(),
                        "BottomLeft=" + this.BottomLeft.ToString(),
                        "BottomRight=" + this.BottomRight.ToString(),
                        "Left=" + this.Left.ToString(),
                        "Right=" + this.Right.ToString(),
                        "Top=" + this.Top.ToString(),
                        "TopLeft=" + this.TopLeft.ToString(),
                        "TopRight=" + this.TopRight.ToString()+"}"
                    });
            }
            #endregion

            private bool bottom = true;

            private bool bottomLeft = true;

            private bool bottomRight = true;

            private bool left = true;

            private bool right = true;

            private bool top = true;

            private bool topLeft = true;

            private bool topRight = true;
        }

        /// <summary>
        /// Contains a Control's resizing related data.
        /// </summary>
        public class ControlEntry : IDisposable
        {

            private bool handlersAttached;

            private bool resizing;

            private ResizeEdge hitArea;

            private Point startLocation;

            private Size startSize;

            private ResizeHelper owner;

            private Control container;

            private Control control;
            #region Constructor
            public ControlEntry(ResizeHelper parent)
            {
                this.Owner = parent;
            }
            #endregion

            #region Properties

            public ResizeHelper Owner
            {
                get
                {
                    return this.owner;
                }
                internal set
                {
                    this.owner = value;
                }
            }	/// <summary>
                /// Gets or sets the container Control for the resizable Control 
                /// this instance holds data for.
                /// </summary>
            public Control Container
            {
                get
                {
                    return this.container;
                }
                set
                {
                    this.container = value;
                }
            }	/// <summary>
                /// Gets or sets the resizable Control this instance holds data
                /// for.
                /// </summary>
            public Control Control
            {
                get
                {
                    return this.control;
                }
                set
                {
                    if (this.control != value)
                    {
                        if (this.control != null)
                        {
                            this.DetachHandlers(this.control as Control);
                        }

                        this.control = value;

                        if (this.control != null)
                        {
                            this.AttachHandlers(this.control as Control);
                        }
                    }
                }
            }
            #endregion

            #region EventMembers

            private void OnMouseDown(object sender, MouseEventArgs e)
            {
                if (!this.Owner.Enabled)
                {
                    return;
                }

                if (this.Container == null)
                {
                    return;
                }

                if (e.Button != MouseButtons.Left)
                {
                    return;
                }

                // The hit test, sizes, positions and the resize itself all use Container, as the
                // cursor does, even when the control that receives mouse events is another one.
                this.hitArea =
                    ResizeHelper.HitTest(this.Container, this.Owner.Edges);

                if (this.hitArea !=
                    ResizeEdge.None)
                {
                    this.startSize = this.Container.Size;

                    // The start point is taken in the container's client coordinates, to match the
                    // location OnMouseMove passes to Resize.
                    this.startLocation = new Point(this.Container.PointToClient(Control.MousePosition).X,
                        this.Container.PointToClient(Control.MousePosition).Y);

                    this.control.Cursor = ResizeHelper.GetCursor(this.Container,
                        Cursors.Default, this.Owner.Edges);

                    // resizing stays true until a left or other button goes up with Owner.Enabled
                    // set. If the helper is disabled mid-drag, MouseUp is ignored and the drag
                    // state survives until the next MouseUp after re-enabling.
                    this.resizing = true;

                    this.OnResizeBegin();
                }
            }

            private void OnMouseMove(object sender, MouseEventArgs e)
            {
                if (!this.Owner.Enabled)
                {
                    return;
                }

                if (this.Container == null)
                {
                    return;
                }

                if (this.resizing)
                {
                    ResizeHelper.Resize(this.Container,
                        this.Container.PointToClient(Control.MousePosition),
                        this.startLocation, this.startSize,
                        this.hitArea, this.Owner.Edges);

                    this.OnResize();
                }

                else
                {
                    // When no drag is in progress, the cursor is updated on every move, so it
                    // changes as the pointer enters or leaves a border band.
                    this.control.Cursor =
                       ResizeHelper.GetCursor(
                           this.Container, Cursors.Default,
                           this.Owner.Edges);
                }
            }

            private void OnMouseUp(object sender, MouseEventArgs e)
            {
                if (!this.Owner.Enabled)
                {
                    return;
                }

                if (this.resizing)
                {
                    this.resizing = false;
                    this.OnResizeEnd();
                }
            }
            #endregion 

            #region OverridableMethods

            /// <summary>
            /// Is called when the Control you resize is being resized.
            /// </summary>
            protected virtual void OnResize()
            {
            }

            /// <summary>
            /// This method is called when the Control you resize is about to be
            /// dragged for resizing.
            /// </summary>
            protected virtual void OnResizeBegin()
            {
            }

            /// <summary>
            /// Is called when the Control you resize, has undergone resizing by
            /// the mouse.
            /// </summary>
            protected virtual void OnResizeEnd()
            {
            }
            #endregion

            #region HelperMethods

            private void AttachHandlers(Control control)
            {
                // The flag is set before subscribing, and DetachHandlers checks it. That way a
                // Dispose after an earlier detach does not unsubscribe twice.
                this.handlersAttached = true;

                control.MouseDown +=
                    new MouseEventHandler(this.OnMouseDown);

                control.MouseUp +=
                    new MouseEventHandler(this.OnMouseUp);

                control.MouseMove +=
                    new MouseEventHandler(this.OnMouseMove);
            }

            private void DetachHandlers(Control control)
            {
                if (this.handlersAttached)
                {
                    this.handlersAttached = false;

                    // A new delegate over the same instance method compares equal, so this removes
                    // the handlers added in AttachHandlers.
                    control.MouseDown -=
                        new MouseEventHandler(this.OnMouseDown);

                    control.MouseUp -=
                        new MouseEventHandler(this.OnMouseUp);

                    control.MouseMove -=
                        new MouseEventHandler(this.OnMouseMove);
                }
            }
            #endregion

            #region IDisposable Members

            /// <summary>
            /// Disposes the resources held by the ControlEntry instance.
            /// </summary>
            public void Dispose()
            {
                // remove the event handlers associated with the resizable Control
                if (this.control != null)
                {
                    this.DetachHandlers(this.control as Control);
                }
            }

            #endregion IDisposable Members
        }
    }
}
