/*
 * Wraps a DragControl engine so callers work with orientation, mode, transparency and
 * dock-indicator options instead of its axis, target and settings objects. The constructor seeds
 * the engine's settings, and most properties then read and write those settings directly, so the
 * engine holds their state. Mode, TargetForm and IsEnabled keep their own fields here. Attach and
 * Detach register or unregister single controls through SetDrag, the collection overloads loop
 * over them, and Dispose releases the engine.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using Guna.UI2.WinForms.Enums;

/// <summary>
/// Facade over DragControl that turns its axis, target and settings into the public orientation,
/// mode and transparency options, and attaches or detaches controls as drag handles.
/// </summary>
internal partial class DragController : IDisposable
{
    /// <summary>
    /// Last value accepted by the Mode setter, which compares against it. It starts at the enum's
    /// default value, and because it is a public field, writing to it directly skips the engine
    /// update.
    /// </summary>
    public DragMode dragMode;

    private Form targetForm;

    /// <summary>
    /// Created together with the controller and released in Dispose.
    /// </summary>
    internal DragControl dragEngine = new DragControl();

    private bool isEnabled = true;

    /// <summary>
    /// Turns transparency on during drags, sets the start opacity to 0.9 and takes the dock
    /// indicator flag from the argument. DragEndOpacity keeps the engine's default.
    /// </summary>
    public DragController(bool useDockIndicator)
    {
        dragEngine.Settings.TransparentWhileDrag = true;
        dragEngine.Settings.DockForm.Enabled = useDockIndicator;
        dragEngine.Settings.DragStartOpacity = 0.9;
    }

    public bool IsEnabled
    {
        get
        {
            return isEnabled;
        }
        set
        {
            isEnabled = value;
        }
    }

    public DragOrientation Orientation
    {
        get
        {
            return ToDragOrientation(dragEngine.DragDirection);
        }
        set
        {
            dragEngine.DragDirection = ToDragAxis(value);
        }
    }

    /// <summary>
    /// Horizontal maps to Horizontal and Vertical to Vertical. Any other axis value, not only Both,
    /// is reported as Both.
    /// </summary>
    private DragOrientation ToDragOrientation(DragAxis axis)
    {
        if (axis != DragAxis.Horizontal)
        {
            if (axis == DragAxis.Vertical)
                return DragOrientation.Vertical;
            return DragOrientation.Both;
        }
        return DragOrientation.Horizontal;
    }

    /// <summary>
    /// Inverse of ToDragOrientation, so a round trip through the Orientation property returns the
    /// same value for all three named orientations.
    /// </summary>
    private DragAxis ToDragAxis(DragOrientation orientation)
    {
        if (orientation != DragOrientation.Horizontal)
        {
            if (orientation == DragOrientation.Vertical)
                return DragAxis.Vertical;
            return DragAxis.Both;
        }
        return DragAxis.Horizontal;
    }

    public DragMode Mode
    {
        get
        {
            // Any target other than Form is reported as Control.
            if (dragEngine.DragTarget == DragTarget.Form)
                return DragMode.Form;
            return DragMode.Control;
        }
        set
        {
            // The guard compares against the cached dragMode field, while the getter reads
            // dragEngine.DragTarget, so the field and the engine only stay in step when every change
            // goes through this setter.
            if (value != dragMode)
            {
                dragMode = value;
                // Every mode except Form selects the Control target.
                dragEngine.DragTarget = ((dragMode != DragMode.Form) ? DragTarget.Control : DragTarget.Form);
            }
        }
    }

    public bool TransparentWhileDrag
    {
        get
        {
            return dragEngine.Settings.TransparentWhileDrag;
        }
        set
        {
            dragEngine.Settings.TransparentWhileDrag = value;
        }
    }

    public double DragStartTransparencyValue
    {
        get
        {
            return dragEngine.Settings.DragStartOpacity;
        }
        set
        {
            dragEngine.Settings.DragStartOpacity = value;
        }
    }

    public double DragEndTransparencyValue
    {
        get
        {
            return dragEngine.Settings.DragEndOpacity;
        }
        set
        {
            dragEngine.Settings.DragEndOpacity = value;
        }
    }

    public bool UseDockIndicator
    {
        get
        {
            return dragEngine.Settings.DockForm.Enabled;
        }
        set
        {
            dragEngine.Settings.DockForm.Enabled = value;
        }
    }

    public Color DockIndicatorColor
    {
        get
        {
            return dragEngine.Settings.DockForm.IndicatorColor;
        }
        set
        {
            dragEngine.Settings.DockForm.IndicatorColor = value;
        }
    }

    public double DockIndicatorTransparencyValue
    {
        get
        {
            return dragEngine.Settings.DockForm.IndicatorOpacity;
        }
        set
        {
            dragEngine.Settings.DockForm.IndicatorOpacity = value;
        }
    }

    /// <summary>
    /// Kept in a field only; no member here passes it to the engine.
    /// </summary>
    public Form TargetForm
    {
        get
        {
            return targetForm;
        }
        set
        {
            targetForm = value;
        }
    }

    public void Attach(Control control)
    {
        dragEngine.SetDrag(control, true);
    }

    /// <summary>
    /// Enumerating a ControlCollection visits direct children only, so controls nested inside
    /// containers are not attached.
    /// </summary>
    public void AttachControls(Control.ControlCollection controls)
    {
        foreach (Control control in controls)
        {
            Attach(control);
        }
    }

    public void AttachControls(List<Control> controls)
    {
        foreach (Control control in controls)
        {
            Attach(control);
        }
    }

    public void AttachControls(Control[] controls)
    {
        foreach (Control control in controls)
        {
            Attach(control);
        }
    }

    /// <summary>
    /// Like the attach overload, this only reaches direct children.
    /// </summary>
    public void DetachControls(Control.ControlCollection controls)
    {
        foreach (Control control in controls)
        {
            Detach(control);
        }
    }

    public void DetachControls(Control[] controls)
    {
        foreach (Control control in controls)
        {
            Detach(control);
        }
    }

    public void DetachControls(List<Control> controls)
    {
        foreach (Control control in controls)
        {
            Detach(control);
        }
    }

    public void Detach(Control control)
    {
        // Passes false to the same SetDrag call that Attach uses with true.
        dragEngine.SetDrag(control, false);
    }

    public void Dispose()
    {
        // The null check matters because the internal field is assignable and may hold null.
        dragEngine?.Dispose();
    }
}
