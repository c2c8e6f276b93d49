/*
 * Shows six license fields (status, email, key, activations, remaining days and expiry date) as
 * stacked bordered rows. Each row is a LicenContainer that holds a fixed caption label and a value
 * label. Callers fill the rows through string properties that write straight to the value labels.
 * The color properties apply one value to all six captions, values or containers, while each
 * getter reads just one of them.
 */
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

/// <summary>
/// Keeps the control out of the designer toolbox.
/// </summary>
[System.ComponentModel.ToolboxItem(false)]
internal class ActivationList : System.Windows.Forms.UserControl
{
    public ActivationList()
    {
        // Double buffering cuts flicker when the rows repaint.
        this.DoubleBuffered = true;
        this.InitializeComponent();
    }

    private IContainer components;

    /// <summary>
    /// Each row pairs a caption label (labelN) with a value label (lb_*) inside one LicenContainer.
    /// </summary>
    private LicenContainer licenContainer5;
    private Label lb_remainingDays;
    private Label label19;
    private LicenContainer licenContainer6;
    private Label lb_activations;
    private Label label13;
    private LicenContainer licenContainer4;
    private Label lb_licenseKey;
    private Label label11;
    private LicenContainer licenContainer3;
    private Label lb_email;
    private Label label9;
    private LicenContainer licenContainer2;
    private Label lb_status;
    private Label label2;
    private LicenContainer licenContainer7;
    private Label lb_expiryDate;
    private Label label15;

    /// <summary>
    /// The getter reads only label9. That matches all six captions only as long as they are changed
    /// through this setter.
    /// </summary>
    /// <summary>
    /// Kept for the designer; the rows draw their own borders.
    /// </summary>
    public Color BorderColor { get; set; }

    public Color TitleForeColor
    {
        get => label9.ForeColor;
        set
        {
            label9.ForeColor = value;
            label13.ForeColor = value;
            label15.ForeColor = value;
            label19.ForeColor = value;
            label2.ForeColor = value;
            label11.ForeColor = value;
        }
    }

    public Color ValueForeColor
    {
        // Reads only lb_activations, so it matches all six value labels only while they are
        // changed through this setter.
        get => lb_activations.ForeColor;
        set
        {
            lb_activations.ForeColor = value;
            lb_remainingDays.ForeColor = value;
            lb_status.ForeColor = value;
            lb_email.ForeColor = value;
            lb_expiryDate.ForeColor = value;
            lb_licenseKey.ForeColor = value;
        }
    }

    /// <summary>
    /// Each text property writes straight to its value label, which shows "--" until it is set;
    /// nothing here formats or checks the text.
    /// </summary>
    public string Activations
    {
        get => lb_activations.Text;
        set
        {
            lb_activations.Text = value;
        }
    }

    public string Email
    {
        get => lb_email.Text;
        set
        {
            lb_email.Text = value;
        }
    }

    public string ExpiryDate
    {
        get => lb_expiryDate.Text;
        set
        {
            lb_expiryDate.Text = value;
        }
    }

    public string LicenseKey
    {
        get => lb_licenseKey.Text;
        set
        {
            lb_licenseKey.Text = value;
        }
    }

    public string RemainingDays
    {
        get => lb_remainingDays.Text;
        set
        {
            lb_remainingDays.Text = value;
        }
    }

    public string Status
    {
        get => lb_status.Text;
        set
        {
            lb_status.Text = value;
        }
    }

    public Color ContainerColor
    {
        get => licenContainer2.FillColor;
        set
        {
            licenContainer2.BackColor = value;
            licenContainer3.BackColor = value;
            licenContainer4.BackColor = value;
            licenContainer5.BackColor = value;
            licenContainer6.BackColor = value;
            licenContainer7.BackColor = value;
        }
    }

    public Color ContainerBorderColor
    {
        get => licenContainer2.BorderColor;
        set
        {
            licenContainer2.BorderColor = value;
            licenContainer3.BorderColor = value;
            licenContainer4.BorderColor = value;
            licenContainer5.BorderColor = value;
            licenContainer6.BorderColor = value;
            licenContainer7.BorderColor = value;
        }
    }

    /// <summary>
    /// Disposes the designer container, if any, before the base class disposes the child controls.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
        if (disposing && this.components != null)
        {
            this.components.Dispose();
        }
        base.Dispose(disposing);
    }

    /// <summary>
    /// Rows stack from y=0 to 188, the control's height: 2 (Status, 40 tall), then 3 at 31, 4 at
    /// 62, 6 at 93, 5 at 124 and 7 (Expiry Date, 40 tall) at 148. Neighbors overlap so they share a
    /// border line. The first-added child is frontmost, so 3 covers the lower part of 2 and 5
    /// covers the upper part of 7, and only the outer corners show the radius of 8.
    /// </summary>
    private void InitializeComponent()
    {
        Guna.UI2.WinForms.Suite.CustomizableEdges customizableEdges1 = new Guna.UI2.WinForms.Suite.CustomizableEdges();
        Guna.UI2.WinForms.Suite.CustomizableEdges customizableEdges2 = new Guna.UI2.WinForms.Suite.CustomizableEdges();
        Guna.UI2.WinForms.Suite.CustomizableEdges customizableEdges3 = new Guna.UI2.WinForms.Suite.CustomizableEdges();
        Guna.UI2.WinForms.Suite.CustomizableEdges customizableEdges4 = new Guna.UI2.WinForms.Suite.CustomizableEdges();
        Guna.UI2.WinForms.Suite.CustomizableEdges customizableEdges5 = new Guna.UI2.WinForms.Suite.CustomizableEdges();
        Guna.UI2.WinForms.Suite.CustomizableEdges customizableEdges6 = new Guna.UI2.WinForms.Suite.CustomizableEdges();
        this.licenContainer5 = new LicenContainer();
        this.lb_remainingDays = new Label();
        this.label19 = new Label();
        this.licenContainer6 = new LicenContainer();
        this.lb_activations = new Label();
        this.label13 = new Label();
        this.licenContainer4 = new LicenContainer();
        this.lb_licenseKey = new Label();
        this.label11 = new Label();
        this.licenContainer3 = new LicenContainer();
        this.lb_email = new Label();
        this.label9 = new Label();
        this.licenContainer2 = new LicenContainer();
        this.lb_status = new Label();
        this.label2 = new Label();
        this.licenContainer7 = new LicenContainer();
        this.lb_expiryDate = new Label();
        this.label15 = new Label();
        this.licenContainer5.SuspendLayout();
        this.licenContainer6.SuspendLayout();
        this.licenContainer4.SuspendLayout();
        this.licenContainer3.SuspendLayout();
        this.licenContainer2.SuspendLayout();
        this.licenContainer7.SuspendLayout();
        this.SuspendLayout();
        // 
        // licenContainer5
        // 
        this.licenContainer5.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
        this.licenContainer5.BorderColor = Color.FromArgb(173, 126, 251);
        this.licenContainer5.BorderRadius = 0;
        this.licenContainer5.BorderDashStyle = DashStyle.Solid;
        this.licenContainer5.BorderThickness = 1;
        this.licenContainer5.Controls.Add(this.lb_remainingDays);
        this.licenContainer5.Controls.Add(this.label19);
        this.licenContainer5.CustomizableEdges = customizableEdges1;
        this.licenContainer5.FillColor = Color.Empty;
        this.licenContainer5.Location = new Point(0, 124);
        this.licenContainer5.Margin = new Padding(3, 0, 3, 0);
        this.licenContainer5.Name = "licenContainer5";
        this.licenContainer5.Size = new Size(343, 32);
        this.licenContainer5.TabIndex = 53;
        this.licenContainer5.Text = "licenContainer5";
        // 
        // lb_remainingDays
        // 
        this.lb_remainingDays.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
        this.lb_remainingDays.ForeColor = Color.White;
        this.lb_remainingDays.Location = new Point(109, 9);
        this.lb_remainingDays.Name = "lb_remainingDays";
        this.lb_remainingDays.Size = new Size(219, 15);
        this.lb_remainingDays.TabIndex = 56;
        this.lb_remainingDays.Text = "--";
        // 
        // label19
        // 
        this.label19.AutoSize = true;
        this.label19.ForeColor = Color.FromArgb(214, 190, 253);
        this.label19.Location = new Point(10, 9);
        this.label19.Name = "label19";
        this.label19.Size = new Size(95, 15);
        this.label19.TabIndex = 53;
        this.label19.Text = "Remaining Days:";
        // 
        // licenContainer6
        // 
        this.licenContainer6.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
        this.licenContainer6.BorderColor = Color.FromArgb(173, 126, 251);
        this.licenContainer6.BorderRadius = 0;
        this.licenContainer6.BorderDashStyle = DashStyle.Solid;
        this.licenContainer6.BorderThickness = 1;
        this.licenContainer6.Controls.Add(this.lb_activations);
        this.licenContainer6.Controls.Add(this.label13);
        this.licenContainer6.CustomizableEdges = customizableEdges2;
        this.licenContainer6.FillColor = Color.Empty;
        this.licenContainer6.Location = new Point(0, 93);
        this.licenContainer6.Margin = new Padding(3, 0, 3, 0);
        this.licenContainer6.Name = "licenContainer6";
        this.licenContainer6.Size = new Size(343, 32);
        this.licenContainer6.TabIndex = 52;
        this.licenContainer6.Text = "licenContainer6";
        // 
        // lb_activations
        // 
        this.lb_activations.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
        this.lb_activations.ForeColor = Color.White;
        this.lb_activations.Location = new Point(109, 9);
        this.lb_activations.Name = "lb_activations";
        this.lb_activations.Size = new Size(219, 15);
        this.lb_activations.TabIndex = 57;
        this.lb_activations.Text = "--";
        // 
        // label13
        // 
        this.label13.AutoSize = true;
        this.label13.ForeColor = Color.FromArgb(214, 190, 253);
        this.label13.Location = new Point(10, 9);
        this.label13.Name = "label13";
        this.label13.Size = new Size(69, 15);
        this.label13.TabIndex = 52;
        this.label13.Text = "Activations:";
        // 
        // licenContainer4
        // 
        this.licenContainer4.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
        this.licenContainer4.BorderColor = Color.FromArgb(173, 126, 251);
        this.licenContainer4.BorderRadius = 0;
        this.licenContainer4.BorderDashStyle = DashStyle.Solid;
        this.licenContainer4.BorderThickness = 1;
        this.licenContainer4.Controls.Add(this.lb_licenseKey);
        this.licenContainer4.Controls.Add(this.label11);
        this.licenContainer4.CustomizableEdges = customizableEdges3;
        this.licenContainer4.FillColor = Color.Empty;
        this.licenContainer4.Location = new Point(0, 62);
        this.licenContainer4.Margin = new Padding(3, 0, 3, 0);
        this.licenContainer4.Name = "licenContainer4";
        this.licenContainer4.Size = new Size(343, 32);
        this.licenContainer4.TabIndex = 51;
        this.licenContainer4.Text = "licenContainer4";
        // 
        // lb_licenseKey
        // 
        this.lb_licenseKey.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
        this.lb_licenseKey.Font = new Font("Segoe UI", 8f);
        this.lb_licenseKey.ForeColor = Color.White;
        this.lb_licenseKey.Location = new Point(109, 10);
        this.lb_licenseKey.Name = "lb_licenseKey";
        this.lb_licenseKey.Size = new Size(217, 13);
        this.lb_licenseKey.TabIndex = 58;
        this.lb_licenseKey.Text = "--";
        // 
        // label11
        // 
        this.label11.AutoSize = true;
        this.label11.ForeColor = Color.FromArgb(214, 190, 253);
        this.label11.Location = new Point(10, 9);
        this.label11.Name = "label11";
        this.label11.Size = new Size(71, 15);
        this.label11.TabIndex = 51;
        this.label11.Text = "License Key:";
        // 
        // licenContainer3
        // 
        this.licenContainer3.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
        this.licenContainer3.BorderColor = Color.FromArgb(173, 126, 251);
        this.licenContainer3.BorderRadius = 0;
        this.licenContainer3.BorderDashStyle = DashStyle.Solid;
        this.licenContainer3.BorderThickness = 1;
        this.licenContainer3.Controls.Add(this.lb_email);
        this.licenContainer3.Controls.Add(this.label9);
        this.licenContainer3.CustomizableEdges = customizableEdges4;
        this.licenContainer3.FillColor = Color.Empty;
        this.licenContainer3.Location = new Point(0, 31);
        this.licenContainer3.Margin = new Padding(3, 0, 3, 0);
        this.licenContainer3.Name = "licenContainer3";
        this.licenContainer3.Size = new Size(343, 32);
        this.licenContainer3.TabIndex = 50;
        this.licenContainer3.Text = "licenContainer3";
        // 
        // lb_email
        // 
        this.lb_email.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
        this.lb_email.ForeColor = Color.White;
        this.lb_email.Location = new Point(109, 9);
        this.lb_email.Name = "lb_email";
        this.lb_email.Size = new Size(219, 15);
        this.lb_email.TabIndex = 59;
        this.lb_email.Text = "--";
        // 
        // label9
        // 
        this.label9.AutoSize = true;
        this.label9.ForeColor = Color.FromArgb(214, 190, 253);
        this.label9.Location = new Point(10, 9);
        this.label9.Name = "label9";
        this.label9.Size = new Size(39, 15);
        this.label9.TabIndex = 50;
        this.label9.Text = "Email:";
        // 
        // licenContainer2
        // 
        this.licenContainer2.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
        this.licenContainer2.BorderColor = Color.FromArgb(173, 126, 251);
        this.licenContainer2.BorderRadius = 8;
        this.licenContainer2.BorderDashStyle = DashStyle.Solid;
        this.licenContainer2.BorderThickness = 1;
        this.licenContainer2.Controls.Add(this.lb_status);
        this.licenContainer2.Controls.Add(this.label2);
        this.licenContainer2.CustomizableEdges = customizableEdges5;
        this.licenContainer2.FillColor = Color.Empty;
        this.licenContainer2.Location = new Point(0, 0);
        this.licenContainer2.Margin = new Padding(3, 0, 3, 0);
        this.licenContainer2.Name = "licenContainer2";
        this.licenContainer2.Size = new Size(343, 40);
        this.licenContainer2.TabIndex = 49;
        this.licenContainer2.Text = "licenContainer2";
        // 
        // lb_status
        // 
        this.lb_status.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
        this.lb_status.Font = new Font("Segoe UI", 9f, FontStyle.Bold);
        this.lb_status.ForeColor = Color.White;
        this.lb_status.Location = new Point(109, 9);
        this.lb_status.Name = "lb_status";
        this.lb_status.Size = new Size(219, 15);
        this.lb_status.TabIndex = 60;
        this.lb_status.Text = "--";
        // 
        // label2
        // 
        this.label2.AutoSize = true;
        this.label2.ForeColor = Color.FromArgb(214, 190, 253);
        this.label2.Location = new Point(10, 9);
        this.label2.Name = "label2";
        this.label2.Size = new Size(42, 15);
        this.label2.TabIndex = 49;
        this.label2.Text = "Status:";
        // 
        // licenContainer7
        // 
        this.licenContainer7.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
        this.licenContainer7.BorderColor = Color.FromArgb(173, 126, 251);
        this.licenContainer7.BorderRadius = 8;
        this.licenContainer7.BorderDashStyle = DashStyle.Solid;
        this.licenContainer7.BorderThickness = 1;
        this.licenContainer7.Controls.Add(this.lb_expiryDate);
        this.licenContainer7.Controls.Add(this.label15);
        this.licenContainer7.CustomizableEdges = customizableEdges6;
        this.licenContainer7.FillColor = Color.Empty;
        this.licenContainer7.Location = new Point(0, 148);
        this.licenContainer7.Margin = new Padding(3, 0, 3, 0);
        this.licenContainer7.Name = "licenContainer7";
        this.licenContainer7.Size = new Size(343, 40);
        this.licenContainer7.TabIndex = 54;
        this.licenContainer7.Text = "licenContainer7";
        // 
        // lb_expiryDate
        // 
        this.lb_expiryDate.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
        this.lb_expiryDate.ForeColor = Color.White;
        this.lb_expiryDate.Location = new Point(109, 16);
        this.lb_expiryDate.Name = "lb_expiryDate";
        this.lb_expiryDate.Size = new Size(219, 15);
        this.lb_expiryDate.TabIndex = 55;
        this.lb_expiryDate.Text = "--";
        // 
        // label15
        // 
        this.label15.AutoSize = true;
        this.label15.ForeColor = Color.FromArgb(214, 190, 253);
        this.label15.Location = new Point(10, 16);
        this.label15.Name = "label15";
        this.label15.Size = new Size(69, 15);
        this.label15.TabIndex = 54;
        this.label15.Text = "Expiry Date:";
        // 
        // ActivationList
        // 
        this.AutoScaleMode = AutoScaleMode.None;
        this.BackColor = Color.FromArgb(132, 62, 249);
        this.Controls.Add(this.licenContainer5);
        this.Controls.Add(this.licenContainer6);
        this.Controls.Add(this.licenContainer4);
        this.Controls.Add(this.licenContainer3);
        this.Controls.Add(this.licenContainer2);
        this.Controls.Add(this.licenContainer7);
        this.Font = new Font("Segoe UI", 9f);
        this.Name = "ActivationList";
        this.Size = new Size(343, 188);
        this.licenContainer5.ResumeLayout(false);
        this.licenContainer5.PerformLayout();
        this.licenContainer6.ResumeLayout(false);
        this.licenContainer6.PerformLayout();
        this.licenContainer4.ResumeLayout(false);
        this.licenContainer4.PerformLayout();
        this.licenContainer3.ResumeLayout(false);
        this.licenContainer3.PerformLayout();
        this.licenContainer2.ResumeLayout(false);
        this.licenContainer2.PerformLayout();
        this.licenContainer7.ResumeLayout(false);
        this.licenContainer7.PerformLayout();
        this.ResumeLayout(false);
    }
}
