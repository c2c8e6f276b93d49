/*
 * Holds a value, its Size and a flag, with no behavior of its own.
 */
using System.Drawing;

internal class MeasuredItem
{
	public object Value;

	public Size Size;

	public bool IsSet;
}
