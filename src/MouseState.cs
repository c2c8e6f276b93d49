/*
 * Three mouse states that each entry and its owner can be in.
 */
namespace Guna.UI2.WinForms.Enums
{
public enum MouseState
{
    HOVER,
    DOWN,
    OUT
}
}
