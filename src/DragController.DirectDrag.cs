/*
 * Lets a user drag a form or a control with the left mouse button by attaching MouseDown,
 * MouseMove and MouseUp handlers to controls. The InitializeDrag overloads attach these handlers
 * and the EndDrag overloads remove them. Mouse down picks the target and records the cursor's
 * offset from its top-left corner. Mouse move repositions the target along the allowed axes, and
 * mouse up ends the drag. The owning form's opacity can be lowered during a drag and restored
 * afterwards, and a static list of DragEntry records, shared by all instances, holds a size and an
 * active flag per owner object.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;

internal partial class DragController
{
	private enum pos
	{
		TOP = 0,
		BOTTOM = 1,
		LEFT = 2,
		RIGHT = 3,
	}
	/// <summary>
	/// Form whose opacity changes and whose DragEntry is flagged active. It is reassigned on every
	/// left mouse down and may be null if a control has no form.
	/// </summary>
	private Form parentForm;
	private DragMode targetMode;
	private bool _TransparencyDragTurnedOn;
	private bool _isDragging;
	/// <summary>
	/// Cursor screen position minus the dragged target's Left at mouse down, so the grab point
	/// stays under the cursor: cursor 500, Left 300 gives 200, and a later cursor at 520 puts Left
	/// at 320.
	/// </summary>
	private int _offsetX;
	private int _offsetY;
	private Control dragged;
	private bool _IsDragEnabled = true;
	private DragAxis _DragMovement = DragAxis.Both;
	private double _TransparencyInit = 0.9;
	private double _TransparencyRelease = 1.0;

	/// <summary>
	/// Shared by every instance; entries are matched by reference equality on Owner.
	/// </summary>
	public static List<DragEntry> drags = new List<DragEntry>();

	public DragController()
	{
	}

	public bool EnableDrag
	{
		get
		{
			return _IsDragEnabled;
		}
		set
		{
			_IsDragEnabled = value;
		}
	}

	[Description("Gets or sets a value indicating whether the parent form or control will be dragging.")]
	[DefaultValue(DragMode.Form)]
	public DragMode TargetControl
	{
		get
		{
			return targetMode;
		}
		set
		{
			targetMode = value;
		}
	}

	[Description("Allows you to move the form or control on the vertical, horizontal or both axis")]
	[DefaultValue(DragAxis.Both)]
	public DragAxis DragAxis
	{
		get
		{
			return _DragMovement;
		}
		set
		{
			_DragMovement = value;
		}
	}

	[DefaultValue(false)]
	[Description("Gets or sets a value indicating whether the parent form's opacity or transparency will be changed whenever it's being dragged on screen.")]
	public bool EnableTransparencyDrag
	{
		get
		{
			return _TransparencyDragTurnedOn;
		}
		set
		{
			_TransparencyDragTurnedOn = value;
		}
	}

	[TypeConverter(typeof(System.Windows.Forms.OpacityConverter))]
	[Browsable(true)]
	[DefaultValue(0.9)]
	[Description("Gets or sets the opacity or transparency value that will be applied when the dragging starts.")]
	public double TransparencyOnDrag
	{
		get
		{
			return _TransparencyInit;
		}
		set
		{
			// Clamps into 0.1 to 0.9: 1.2 becomes 0.9, 0.05 becomes 0.1, 0.5 is kept.
			_TransparencyInit = value;
			if (_TransparencyInit <= 0.9)
			{
				if (_TransparencyInit < 0.1)
				{
					_TransparencyInit = 0.1;
				}
				return;
			}
			_TransparencyInit = 0.9;
		}
	}

	[TypeConverter(typeof(System.Windows.Forms.OpacityConverter))]
	[Browsable(true)]
	[DefaultValue(typeof(double), "1")]
	[Description("Gets or sets the opacity or transparency value that will be applied when the dragging ends.")]
	public double TransparencyOnRelease
	{
		get
		{
			return _TransparencyRelease;
		}
		set
		{
			// Values above 1.0 become 1.0 and zero or negative become 0.1, while values between 0
			// and 0.1, such as 0.05, are kept as given.
			_TransparencyRelease = value;
			if (_TransparencyRelease > 1.0)
			{
				_TransparencyRelease = 1.0;
			}
			else if (_TransparencyRelease <= 0.0)
			{
				_TransparencyRelease = 0.1;
			}
		}
	}

	public void InitializeDrag(Control ctrl)
	{
		Form form = ctrl as Form;
		if (form != null)
		{
			parentForm = form;
		}
		else
		{
			parentForm = ctrl.FindForm();
		}
		// Detaching first means repeated calls on the same control do not stack duplicate
		// handlers.
		ResetEvents(ctrl);
		try
		{
			ctrl.MouseDown += new MouseEventHandler(OnDragMouseDown);
			ctrl.MouseMove += new MouseEventHandler(OnDragMouseMove);
			ctrl.MouseUp += new MouseEventHandler(OnDragMouseUp);
		}
		catch
		{
		}
	}

	public void InitializeDrag(Control.ControlCollection ctrls)
	{
		// Only direct children are wired; nested controls inside them are not.
		foreach (object item in ctrls)
		{
			Control current = item as Control;
			if (current != null)
			{
				InitializeDrag(current);
			}
		}
	}

	public void EndDrag(Control.ControlCollection ctrls)
	{
		foreach (object item in ctrls)
		{
			Control current = item as Control;
			if (current != null)
			{
				ResetEvents(current);
			}
		}
	}

	public void InitializeDrag(Control[] ctrls)
	{
		foreach (Control control in ctrls)
		{
			if (control != null)
			{
				InitializeDrag(control);
			}
		}
	}

	public void EndDrag(Control[] ctrls)
	{
		foreach (Control control in ctrls)
		{
			if (control != null)
			{
				ResetEvents(control);
			}
		}
	}

	public void InitializeDrag(List<Control> ctrls)
	{
		foreach (Control current in ctrls)
		{
			if (current != null)
			{
				InitializeDrag(current);
			}
		}
	}

	public void EndDrag(List<Control> ctrls)
	{
		foreach (Control current in ctrls)
		{
			if (current != null)
			{
				ResetEvents(current);
			}
		}
	}

	public void ResetEvents(Control ctrl)
	{
		try
		{
			// A new delegate for the same instance method compares equal to the attached one, so
			// this removes it; removing one that was never attached has no effect.
			ctrl.MouseDown -= new MouseEventHandler(OnDragMouseDown);
			ctrl.MouseMove -= new MouseEventHandler(OnDragMouseMove);
			ctrl.MouseUp -= new MouseEventHandler(OnDragMouseUp);
		}
		catch
		{
		}
	}

	/// <summary>
	/// Only the first matching entry is changed; if the owner has no entry, nothing is added.
	/// </summary>
	public static void SetDragState(object obj, bool active)
	{
		foreach (DragEntry current in drags)
		{
			if (current.Owner == obj)
			{
				current.Active = active;
				return;
			}
		}
	}

	/// <summary>
	/// An existing entry's size changes only while it is inactive, so a drag in progress keeps its
	/// recorded size; an unknown owner gets a new inactive entry.
	/// </summary>
	public static void SetSize(object obj, Size size)
	{
		foreach (DragEntry current in drags)
		{
			if (current.Owner == obj)
			{
				if (!current.Active)
				{
					current.Owner = obj;
					current.Size = size;
				}
				return;
			}
		}
		drags.Add(new DragEntry
		{
			Owner = obj,
			Size = size
		});
	}

	/// <summary>
	/// An existing entry is returned unchanged, ignoring the size and active arguments.
	/// </summary>
	public static DragEntry FindOrAdd(object obj, Size size, bool active)
	{
		foreach (DragEntry current in drags)
		{
			if (current.Owner == obj)
			{
				return current;
			}
		}
		DragEntry entry = new DragEntry
		{
			Owner = obj,
			Size = size,
			Active = active
		};
		drags.Add(entry);
		return entry;
	}

	public static DragEntry Find(object obj)
	{
		foreach (DragEntry current in drags)
		{
			if (current.Owner == obj)
			{
				return current;
			}
		}
		return null;
	}

	private void OnDragMouseDown(object sender, MouseEventArgs e)
	{
		if (!EnableDrag)
		{
			return;
		}
		try
		{
			// Only the left button starts a drag; other buttons leave state untouched.
			if (e.Button == MouseButtons.Left)
			{
				Form form = sender as Form;
				if (form != null)
				{
					parentForm = form;
					BeginDragging(parentForm);
				}
				else
				{
					Control control = sender as Control;
					if (control != null)
					{
						parentForm = control.FindForm();
						// With a non-Form target the clicked control itself moves, while
						// parentForm is still kept for opacity changes.
						if (targetMode != DragMode.Form)
						{
							BeginDragging(control);
						}
						else
						{
							BeginDragging(parentForm);
						}
					}
				}
			}
		}
		catch
		{
		}
	}

	private void OnDragMouseMove(object sender, MouseEventArgs e)
	{
		if (!EnableDrag)
		{
			return;
		}
		try
		{
			// Both sets both flags, so either axis may move.
			bool vertical = DragAxis == DragAxis.Vertical || DragAxis == DragAxis.Both;
			bool horizontal = DragAxis == DragAxis.Horizontal || DragAxis == DragAxis.Both;
			MoveDragged(horizontal, vertical);
		}
		catch
		{
		}
	}

	private void OnDragMouseUp(object sender, MouseEventArgs e)
	{
		if (!EnableDrag)
		{
			return;
		}
		try
		{
			EndDragging();
		}
		catch
		{
		}
	}

	private void SetEmpty()
	{
	}

	/// <summary>
	/// Marks the form's entry active before changing opacity; without a prior SetSize or FindOrAdd
	/// for this form there is no entry to mark.
	/// </summary>
	private void ApplyDragOpacity()
	{
		if (parentForm != null)
		{
			SetDragState(parentForm, true);
			if (EnableTransparencyDrag)
			{
				parentForm.Opacity = TransparencyOnDrag;
			}
		}
	}

	private void ResetOpacity()
	{
		if (parentForm != null)
		{
			if (EnableTransparencyDrag)
			{
				parentForm.Opacity = TransparencyOnRelease;
			}
			SetDragState(parentForm, false);
		}
	}

	private void BeginDragging(Control ctrl)
	{
		try
		{
			dragged = ctrl;
			_isDragging = true;
			_offsetX = Control.MousePosition.X - dragged.Left;
			_offsetY = Control.MousePosition.Y - dragged.Top;
			ApplyDragOpacity();
		}
		catch (Exception)
		{
		}
	}

	private void EndDragging()
	{
		// The dragged reference is kept, but later mouse moves do nothing once this flag is false.
		_isDragging = false;
		ResetOpacity();
	}

	private void MoveDragged(bool Horizontal = true, bool Vertical = true)
	{
		try
		{
			// MouseMove also fires with no button pressed, so this flag keeps the target still
			// between drags.
			if (_isDragging)
			{
				SetEmpty();
				int left = Control.MousePosition.X;
				int top = Control.MousePosition.Y;
				if (Vertical)
				{
					dragged.Top = top - _offsetY;
				}
				if (Horizontal)
				{
					dragged.Left = left - _offsetX;
				}
			}
		}
		catch
		{
		}
	}
}
