/*
 * A NumericUpDown that records a mouse state (DOWN, HOVER or OUT) from its mouse and focus events,
 * and raises a boolean FocusChanged event when it gains or loses focus. The private isMouseOver
 * flag decides which state a button release returns to, and losing focus clears both.
 */
using Guna.UI2.WinForms.Enums;
using System;
using System.ComponentModel;
using System.Windows.Forms;

[ToolboxItem(false)]
internal class InnerNumericUpDown : NumericUpDown
{
	public event FocusChangedHandler FocusChanged;

	protected virtual void OnFocusChanged(bool focused)
	{
		FocusChanged?.Invoke(focused);
	}

	[Description("Gets a value that indicates whether the Component is currently in design mode.")]
	[Browsable(false)]
	public bool IsDesignMode
	{
		get
		{
			// Exposes the protected DesignMode property publicly.
			return this.DesignMode;
		}
	}

	protected override void OnMouseDown(MouseEventArgs e)
	{
		this.isMouseOver = true;
		this.mouseState = MouseState.DOWN;
		base.OnMouseDown(e);
	}

	protected override void OnMouseUp(MouseEventArgs e)
	{
		// A release after the pointer has left gives OUT, because OnMouseLeave has already cleared
		// isMouseOver.
		this.mouseState = (this.isMouseOver ? MouseState.HOVER : MouseState.OUT);
		base.OnMouseUp(e);
	}

	protected override void OnMouseEnter(EventArgs e)
	{
		this.isMouseOver = true;
		this.mouseState = MouseState.HOVER;
		base.OnMouseEnter(e);
	}

	protected override void OnMouseLeave(EventArgs e)
	{
		this.isMouseOver = false;
		this.mouseState = MouseState.OUT;
		base.OnMouseLeave(e);
	}

	protected override void OnLostFocus(EventArgs e)
	{
		this.isMouseOver = false;
		this.mouseState = MouseState.OUT;
		base.OnLostFocus(e);
		// Subscribers are notified after the base handler and after the mouse state is reset.
		this.OnFocusChanged(false);
	}

	protected override void OnGotFocus(EventArgs e)
	{
		base.OnGotFocus(e);
		this.OnFocusChanged(true);
	}

	internal MouseState mouseState = MouseState.OUT;

	private bool isMouseOver;

	public delegate void FocusChangedHandler(bool focused);
}
