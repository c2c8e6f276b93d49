/*
 * Reduces the mouse state of several registered controls to one shared state, and raises
 * HoverStart, DownStart or OutStart when that state changes. Each control gets an inner entry that
 * hooks its enter, down, up and leave events and keeps its own state. HOVER and DOWN go to the
 * shared state at once. OUT starts a thread that waits briefly, counts the entries under the list
 * lock and, through the control's Invoke, sets OUT only if every entry is out. Removing or
 * clearing entries unhooks their handlers.
 */
using Guna.UI2.WinForms.Enums;
using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Threading;
using System.Windows.Forms;

[ToolboxItem(false)]
class Animations : Component
{
    IContainer components;
    public event EventHandler HoverStart;
    public event EventHandler DownStart;
    public event EventHandler OutStart;
    /// <summary>
    /// Registered controls, one entry each. The list is locked when entries are added or removed,
    /// and when a background thread counts them.
    /// </summary>
    private List<Components> entries = new List<Components>();
    /// <summary>
    /// Combined state of all entries, starting OUT; it is changed only through AnimationType.
    /// </summary>
    private MouseState _state = MouseState.OUT;
    public Animations()
    {
        InitializeComponents();
    }
    public Animations(IContainer container)
    {
        container.Add(this);
        InitializeComponents();
    }
    protected override void Dispose(bool disposing)
    {
        if (disposing)
        {
            ClearDecorations();
        }
        if (disposing && (components != null))
        {
            components.Dispose();
        }
        base.Dispose(disposing);
    }
    private void InitializeComponents()
    {
        components = new Container();
    }
    private MouseState AnimationType
    {
        get { return _state; }
        set 
        {
            // Events fire only on a real change, so two registered controls that both report HOVER
            // raise HoverStart once.
            if (_state != value) 
            {
                _state = value;
                switch (value)
                {
                    case MouseState.HOVER:
                        {
                            if (HoverStart != null) { HoverStart.Invoke(this, EventArgs.Empty); }
                        }
                        break;
                    case MouseState.DOWN:
                        {
                            if (DownStart != null) { DownStart.Invoke(this, EventArgs.Empty); }
                        }
                        break;
                    case MouseState.OUT:
                        {
                            if (OutStart != null) { OutStart.Invoke(this, EventArgs.Empty); }
                        }
                        break;
                }
            }
        }
    }
    [Browsable(false)]
    public int Count 
    {
        get { return entries.Count; }
    }
    public void SetDecoration(Control control) 
    {
        foreach (var ctrl in entries)
        {
            if (ctrl.TargetControl == control) { return; }
        }
        // Duplicates are ignored. The new entry starts OUT, as it is not hovered until its
        // MouseEnter.
        lock (entries) { entries.Add(new Components() { Owner = this, TargetControl = control }); }
    }
    /// <summary>
    /// An unknown control is a no-op. Nulling TargetControl first unhooks the mouse handlers, so
    /// the removed entry stops reporting.
    /// </summary>
    public void RemoveDecoration(Control control) 
    {
        Components ctrl = null;
        foreach (var found in entries)
        {
            if (found.TargetControl == control) 
            {
                ctrl = found;
                break;
            }
        }
        if (ctrl != null) 
        {
            ctrl.TargetControl = null;
            lock (entries) { entries.Remove(ctrl); }
        }
    }
    /// <summary>
    /// Handlers are detached from every control before the list is emptied, so controls that
    /// outlive this component stop calling into it after Dispose.
    /// </summary>
    public void ClearDecorations() 
    {
        foreach (var control in entries)
        {
            control.TargetControl = null;
        }
        lock (entries) { entries.Clear(); }
    }

    /// <summary>
    /// Per-control entry that turns that control's mouse events into a state and forwards it to its
    /// owner.
    /// </summary>
    private class Components
    {
        /// <summary>
        /// Set on enter or down and cleared on leave; MouseUp uses it to choose HOVER (pointer
        /// still inside) or OUT.
        /// </summary>
        bool pressed;
        Animations owner;
        Control control;
        MouseState animation = MouseState.OUT;
        public Animations Owner { 
            get { return owner; } 
            set { owner = value; } 
        }
        /// <summary>
        /// OUT is not applied directly; it goes through the delayed check in
        /// CheckAllOutAfterDelay. HOVER and DOWN update the shared state at once.
        /// </summary>
        public MouseState Animation
        {
            get { return animation; }
            set
            {
                animation = value;
                if (value == MouseState.OUT)
                {
                    new Thread(new ThreadStart(CheckAllOutAfterDelay)).Start();
                }
                else
                {
                    Owner.AnimationType = value;
                }
            }
        }
        public Control TargetControl
        {
            get { return control; }
            set 
            {
                // The old control is unhooked before the new one is hooked, so reassigning never
                // doubles the handlers. New delegate instances still remove the old ones, because
                // delegates compare by target and method.
                if (control != null) 
                {
                    control.MouseDown -= new MouseEventHandler(OnMouseDown);
                    control.MouseEnter -= new EventHandler(OnMouseEnter);
                    control.MouseUp -= new MouseEventHandler(OnMouseUp);
                    control.MouseLeave -= new EventHandler(OnMouseLeave);
                }
                control = value;
                if (control != null)
                {
                    control.MouseDown += new MouseEventHandler(OnMouseDown);
                    control.MouseEnter += new EventHandler(OnMouseEnter);
                    control.MouseUp += new MouseEventHandler(OnMouseUp);
                    control.MouseLeave += new EventHandler(OnMouseLeave);
                }
            }
        }
        private void OnMouseDown(object sender, MouseEventArgs e)
        {
            pressed = true;
            Animation = MouseState.DOWN;
        }
        private void OnMouseEnter(object sender, EventArgs e)
        {
            pressed = true;
            Animation = MouseState.HOVER;
        }
        private void OnMouseLeave(object sender, EventArgs e)
        {
            pressed = false;
            Animation = MouseState.OUT;
        }
        private void OnMouseUp(object sender, MouseEventArgs e)
        {
            Animation = (pressed) ? MouseState.HOVER : MouseState.OUT;
        }
        /// <summary>
        /// Example: with three entries of which two are OUT, nothing changes; only when all three
        /// are OUT does the shared state become OUT.
        /// </summary>
        private void ReportIfAllOut(int count, int countOUT) 
        {
            if (countOUT == count)
            {
                Owner.AnimationType = MouseState.OUT;
            }
        }
        private void CheckAllOutAfterDelay() 
        {
            // The pause gives a MouseEnter on another registered control time to record HOVER.
            // Moving from A to B then counts one of two entries out, so the shared state stays
            // HOVER and no OutStart is raised.
            Thread.Sleep(10);
            int count, countOUT = 0;
            // The UI thread adds and removes entries under the same lock.
            lock (Owner.entries)
            {
                count = Owner.entries.Count;
                foreach (var ctrl in Owner.entries)
                {
                    if (ctrl.Animation == MouseState.OUT) 
                    {
                        countOUT++;
                    }
                }
            }
            try
            {
                // An entry removed during the pause has no control and reports nothing.
                if (control != null)
                {
                    // Invoke runs the decision on the control's UI thread, where the events are
                    // then raised. The counts were taken earlier and may be stale by then, and any
                    // exception from Invoke is discarded.
                    control.Invoke(new UpdateControl(ReportIfAllOut), new object[] { count, countOUT });
                }
            }
            catch { }
        }
        /// <summary>
        /// Signature matching ReportIfAllOut, so that method can be passed to Control.Invoke.
        /// </summary>
        private delegate void UpdateControl(int count, int countOUT);
    }
}
