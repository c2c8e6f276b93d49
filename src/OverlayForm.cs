/// <summary>
/// Dims a parent form while a dialog is open by laying a borderless, semi-transparent, disabled
/// form over it, and holds colour settings for a hint text box. The overlay's constructor copies
/// the parent's size and position, centres the dialog over itself and shows itself. The dialog
/// itself is not shown here. Activating the overlay hands focus to the dialog, and closing the
/// dialog closes the overlay and reactivates the parent. TextBoxColorSettings stores four colours
/// and repaints its attached control after each change.
/// </summary>
class OverlayForm : System.Windows.Forms.Form
{
    private System.Windows.Forms.Form parentForm;
    private System.Windows.Forms.Form dialog;

    /// <summary>
    /// Private, so an overlay cannot be built without a parent and a dialog.
    /// </summary>
    private OverlayForm()
    {

    }

    #region Overloaded Constructor
    public OverlayForm(System.Windows.Forms.Form parent, System.Windows.Forms.Form dialog, float opacity = 0.65F, int moveHeight = 5, bool hidden = true)
    {
        this.parentForm = parent;
        this.dialog = dialog;
        this.DoubleBuffered = true;
        this.ControlBox = false;
        this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
        this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
        this.AllowTransparency = true;
        this.ShowInTaskbar = false;
        this.Opacity = opacity;
        this.TopMost = parent.TopMost;
        // Hidden mode dims with black at the given opacity; otherwise white at a fixed 0.1 is used
        // and the opacity argument is ignored.
        if (hidden)
        {
            this.BackColor = System.Drawing.Color.Black;
        }
        else
        {
            this.BackColor = System.Drawing.Color.White;
            this.Opacity = 0.1F;
        }
        this.Size = parent.Size;
        this.Location = parent.Location;
        // For a bordered parent the overlay is pulled in 7 pixels on the left, right and bottom.
        // Example: an 800x600 parent at (100,50) gives a 786x593 overlay at (107,50).
        if (parent.FormBorderStyle != System.Windows.Forms.FormBorderStyle.None)
        {
            this.Location = new System.Drawing.Point(this.Location.X + 7, this.Location.Y);
            this.Width -= 14;
            this.Height -= 7;
        }

        // Disabled so the overlay takes no input itself; owned by the parent so it stays above the
        // parent's window.
        this.Enabled = false;
        this.Owner = parent;
        // Any activation of the overlay passes focus on to the dialog.
        this.Activated += new System.EventHandler(OnOverlayActivated);
        // Manual start position is needed or the Location set below would be overridden when the
        // dialog is shown.
        dialog.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
        dialog.Owner = parent;
        dialog.ShowInTaskbar = false;
        // Centres the dialog on the overlay, then raises it by moveHeight. Example: a 786x593
        // overlay at (107,50) and a 300x200 dialog with moveHeight 5 give (107+393-150,
        // 50+296-100-5) = (350,241). Integer division drops the odd pixel.
        dialog.Location = new System.Drawing.Point(this.Location.X + this.Width / 2 - dialog.Width / 2, this.Location.Y + this.Height / 2 - dialog.Height / 2 - moveHeight);
        // Subscribed before Show so closing the dialog always tears the overlay down.
        dialog.FormClosed += OnDialogClosed;
        // Modeless Show, so the constructor returns at once and the caller then shows the dialog.
        Show();
    }

    #endregion

    #region Hidden OnEvents Procedures
    void OnOverlayActivated(object sender, System.EventArgs e)
    {
        dialog.Activate();
    }

    void OnDialogClosed(object sender, System.Windows.Forms.FormClosedEventArgs e)
    {
        // Enabled again first: a disabled form may ignore Close().
        this.Enabled = true;
        this.Close();
        // Runs after the overlay closes so focus lands on the parent rather than another window.
        parentForm.Activate();
    }

    #endregion
}
[System.ComponentModel.TypeConverter(typeof(System.ComponentModel.ExpandableObjectConverter))]
[System.ComponentModel.Description("")]
[System.Diagnostics.DebuggerStepThrough()]
class TextBoxColorSettings
{
    /// <summary>
    /// Back-reference set by the owning control; while null, colour changes are stored without
    /// repainting.
    /// </summary>
    private HintTextControls.HintTextBox control;

    [System.ComponentModel.Browsable(false)]
    public HintTextControls.HintTextBox Control
    {
        get { return control; }
        set { control = value; }
    }

    /// <summary>
    /// Empty so a property grid shows no summary text beside the expandable entry.
    /// </summary>
    public override string ToString()
    {
        return string.Empty;
    }

    /// <summary>
    /// Each colour setter calls this, so every change repaints the attached control at once.
    /// </summary>
    private void InvalidateControl()
    {
        if (Control != null)
            Control.Invalidate();
    }

    private System.Drawing.Color foreColor;

    [System.ComponentModel.Browsable(true)]
    [System.ComponentModel.NotifyParentProperty(true)]
    [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Always)]
    [System.ComponentModel.DefaultValue(typeof(System.Drawing.Color), "75, 75, 75")]
    [System.ComponentModel.Description("The textbox ForeColor")]

    public System.Drawing.Color ForeColor
    {
        get { return foreColor; }
        set { foreColor = value; InvalidateControl(); }
    }

    private System.Drawing.Color placeholderForeColor;

    [System.ComponentModel.Browsable(true)]
    [System.ComponentModel.NotifyParentProperty(true)]
    [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Always)]
    [System.ComponentModel.DefaultValue(typeof(System.Drawing.Color), "75, 75, 75")]
    [System.ComponentModel.Description("The textbox Placeholder ForeColor")]

    public System.Drawing.Color PlaceholderForeColor
    {
        get { return placeholderForeColor; }
        set { placeholderForeColor = value; InvalidateControl(); }
    }

    private System.Drawing.Color fillColor;

    [System.ComponentModel.Browsable(true)]
    [System.ComponentModel.NotifyParentProperty(true)]
    [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Always)]
    [System.ComponentModel.DefaultValue(typeof(System.Drawing.Color), "255, 255, 255")]
    [System.ComponentModel.Description("The textbox fill color")]

    public System.Drawing.Color FillColor
    {
        get { return fillColor; }
        set { fillColor = value; InvalidateControl(); }
    }

    private System.Drawing.Color borderColor;

    [System.ComponentModel.Browsable(true)]
    [System.ComponentModel.NotifyParentProperty(true)]
    [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Always)]
    [System.ComponentModel.DefaultValue(typeof(System.Drawing.Color), "75, 75, 75")]
    [System.ComponentModel.Description("The textbox border color")]

    public System.Drawing.Color BorderColor
    {
        get { return borderColor; }
        set { borderColor = value; InvalidateControl(); }
    }
}
