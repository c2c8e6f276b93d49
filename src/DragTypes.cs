/// <summary>
/// The screen region a dragged form docks to; None first, so an unset position is none.
/// </summary>
internal enum DockArea {
    None = 0,
    Left,
    Right,
    TopLeft,
    TopRight,
    FullScreen,
    BottomLeft,
    BottomRight
}

/// <summary>
/// The axes a drag may move along; Both first, the default of the engines' unset fields.
/// </summary>
internal enum DragAxis {
    Both = 0,
    Horizontal,
    Vertical
}

/// <summary>
/// The facade's public side of DragAxis.
/// </summary>
internal enum DragOrientation {
    Both = 0,
    Horizontal,
    Vertical
}

/// <summary>
/// What a drag handle moves in DragControl: its form or itself.
/// </summary>
internal enum DragTarget {
    Form = 0,
    Control
}

/// <summary>
/// What a drag handle moves in the facade and Guna2DragControl: its form or itself.
/// </summary>
internal enum DragMode {
    Form = 0,
    Control
}

/// <summary>
/// One object's drag record in DragController's shared list.
/// </summary>
internal class DragEntry {
    public object Owner { get; set; }
    public System.Drawing.Size Size { get; set; }
    public bool Active { get; set; }
}
