/// <summary>
/// OUT is the idle state and the starting value.
/// </summary>
public enum Kind
{
    HOVER,
    DOWN,
    OUT
}
