/*
 * Runs the license activation panel, which collects an email and, unless trial mode is checked, a
 * license key, and passes them to the owner's activation handler. Clicking Activate disables the
 * button, captures the inputs and starts processTimer. That timer polls Owner.State until it is
 * idle, then calls the handler and starts cancelTimer. cancelTimer waits for idle again and
 * restores the button.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.Text.RegularExpressions;

[ToolboxItem(true)]
internal class ActivatorControl : UserControl
{
    /// <summary>
    /// Shared with both timers: its State gates each step and its ActivateHandler receives the
    /// inputs.
    /// </summary>
    public LicenseSettings Owner;
    private System.ComponentModel.IContainer components;
    private string priEmail = string.Empty;
    private string priLicense = string.Empty;

    public ActivatorControl(LicenseSettings ui)
    {
        Owner = ui;
        DoubleBuffered = true;
        InitializeComponent();
        lbTitle.Text = string.Format("Activete {0}", ui.ProductName);
        activationFooter1.HomeUrl = ui.WebsiteUrl;
        activationFooter1.SupportUrl = ui.SupportUrl;
        activationFooter1.PurchaseUrl = ui.PrivacyUrl;
        activationFooter1.PanelColor = ui.PanelColor;
        activationFooter1.BorderColor = ui.BorderColor;
        activationFooter1.BorderColor2 = ui.BorderColor2;
        activationFooter1.SetVersionText(string.Format("{0} {1}\nLicense Engine {2}", ui.ProductName ,ui.ProductVersion, ui.Version));
    }
    /// <summary>
    /// Shows a status message in the header; the close button is visible only while isRunning is
    /// true.
    /// </summary>
    public void SetProgress(string msg, bool isRunning)
    {
        lbName.Text = msg;
        ctrlClose.Visible = isRunning;
    }

    // Check Trial triggers
    private void cbTrial_CheckedChanged(object sender, EventArgs e)
    {
        lbLicenseKey.Enabled = !cbTrial.Checked;
        lbEmail.Text = cbTrial.Checked ? "Enter your email address:" : "Enter your purchase email address:";
        lbSubtitle.Text = cbTrial.Checked ? "Please provide your email to processed." : "Please provide your license details to processed.";
        txtLicenseKey.Enabled = !cbTrial.Checked;
    }

    private void btnActivate_Click(object sender, EventArgs e)
    {
        // A disabled button means a request is already pending, so repeated clicks return without
        // restarting the timer.
        if (btnActivate.Enabled) {
            btnActivate.Text = "Activating..";
            btnActivate.Invalidate();
            btnActivate.Enabled = false;
        } else { return; }

        priEmail = txtEmail.Text.ToLower().Replace(" ", "");
        priLicense = txtLicenseKey.Text;

        processTimer.Start();
    }

    private void processTimer_Tick(object sender, EventArgs e)
    {
        if (Owner.State != LicenseConstants.StateIdle)
            return;

        // Stopping first means the handler is invoked once per click, even though the timer ticked
        // repeatedly while waiting.
        processTimer.Stop();

        HighlightInvalidFields();
        // Trial mode sends an empty license key along with the email.
        if (cbTrial.Checked == false)
            Owner.ActivateHandler.Invoke(priLicense, priEmail);
        else
            Owner.ActivateHandler.Invoke(string.Empty, priEmail);

        cancelTimer.Start();
    }

    private void cancelTimer_Tick(object sender, EventArgs e)
    {
        // Waits for the owner to return to idle after the handler call before re-enabling
        // Activate.
        if (Owner.State != LicenseConstants.StateIdle)
            return;

        cancelTimer.Stop();
        HighlightInvalidFields();
        btnActivate.Enabled = true;
        btnActivate.Text = "Activate";
        btnActivate.Invalidate();
    }

    bool IsValidEmail(string email)
    {
        return Regex.IsMatch(email, @"^([\w-\.]+)@((\[[0-9]{1,100}\.[0-9]{1,100}\.[0-9]{1,100}\.)|(([\w-]+\.)+))([a-zA-Z]{1,100}|[0-9]{1,100})(\]?)$");
    }

    void HighlightInvalidFields()
    {
        // Checks stop at the first failure, so only one field is marked per run; the neutral
        // border colour comes back only when every check passes.
        if (!IsValidEmail(txtEmail.Text)) {
            txtEmail.BorderColor = Color.Tomato;
            return;
        }

        if (txtLicenseKey.Text == "") {
            txtLicenseKey.BorderColor = Color.Tomato;
            return;
        }

        if (cbTrial.Checked == false)
            if (txtLicenseKey.Text.Contains(" ")) {
                txtLicenseKey.BorderColor = Color.Tomato;
                return;
            }else{
                txtLicenseKey.BorderColor = Color.FromArgb(213,218,223);
            }

        txtEmail.BorderColor = Color.FromArgb(213,218,223);

    }

    protected override void Dispose(bool disposing)
    {
        if (disposing)
        {
            if (components != null)
            {
                // The container owns both timers, so disposing it releases them.
                components.Dispose();
            }
        }
        base.Dispose(disposing);
    }

    #region [ Auto-Generated Code ]
    void InitializeComponent()
    {
        this.components = new System.ComponentModel.Container();
        System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ActivatorControl));
        Guna.UI2.WinForms.Suite.ShadowDecoration shadow1 = new Guna.UI2.WinForms.Suite.ShadowDecoration();
        Guna.UI2.WinForms.Suite.ShadowDecoration shadow2 = new Guna.UI2.WinForms.Suite.ShadowDecoration();
        Guna.UI2.WinForms.Suite.ShadowDecoration shadow3 = new Guna.UI2.WinForms.Suite.ShadowDecoration();
        Guna.UI2.WinForms.Suite.ShadowDecoration shadow4 = new Guna.UI2.WinForms.Suite.ShadowDecoration();
        this.lbLicenseKey = new System.Windows.Forms.Label();
        this.lbEmail = new System.Windows.Forms.Label();
        this.head = new LicenContainer();
        this.ctrlClose = new ControlBoxButton();
        this.cbTrial = new ThemedCheckBox();
        this.icon = new System.Windows.Forms.PictureBox();
        this.lbName = new System.Windows.Forms.Label();
        this.lbTitle = new System.Windows.Forms.Label();
        this.lbSubtitle = new System.Windows.Forms.Label();
        this.processTimer = new System.Windows.Forms.Timer(this.components);
        this.cancelTimer = new System.Windows.Forms.Timer(this.components);
        this.txtLicenseKey = new HintTextControls.HintTextBox();
        this.txtEmail = new HintTextControls.HintTextBox();
        this.curve = new System.Windows.Forms.PictureBox();
        this.btnActivate = new StyledButton();
        this.activationFooter1 = new Guna.UI2.ActivationFooter();
        ((System.ComponentModel.ISupportInitialize)(this.curve)).BeginInit();
        this.head.SuspendLayout();
        ((System.ComponentModel.ISupportInitialize)(this.icon)).BeginInit();
        this.SuspendLayout();
        // 
        // head
        // 
        this.head.BackColor = System.Drawing.Color.FromArgb(132, 62, 249);
        this.head.BorderColor = System.Drawing.Color.Empty;
        this.head.BorderDashStyle = System.Drawing.Drawing2D.DashStyle.Solid;
        this.head.BorderRadius = 0;
        this.head.BorderThickness = 0;
        this.head.Controls.Add(this.ctrlClose);
        this.head.Controls.Add(this.cbTrial);
        this.head.Controls.Add(this.icon);
        this.head.Controls.Add(this.lbName);
        this.head.Controls.Add(this.lbTitle);
        this.head.Controls.Add(this.lbSubtitle);
        this.head.Dock = System.Windows.Forms.DockStyle.Top;
        this.head.FillColor2 = System.Drawing.Color.Empty;
        this.head.ForeColor = System.Drawing.Color.White;
        this.head.Location = new System.Drawing.Point(0, 0);
        this.head.Name = "head";
        this.head.Shadow = shadow2;
        this.head.Size = new System.Drawing.Size(400, 150);
        this.head.TabIndex = 0;
        this.head.Text = "licenContainer1";
        // 
        // lbName
        // 
        this.lbName.AutoSize = true;
        this.lbName.Location = new System.Drawing.Point(28, 10);
        this.lbName.Name = "lbName";
        this.lbName.Size = new System.Drawing.Size(97, 15);
        this.lbName.TabIndex = 39;
        this.lbName.Text = "Guna Framework";
        // 
        // curve
        // 
        this.curve.Dock = System.Windows.Forms.DockStyle.Top;
        this.curve.Image = ((System.Drawing.Image)(resources.GetObject("curve.Image")));
        this.curve.Location = new System.Drawing.Point(0, 150);
        this.curve.Name = "curve";
        this.curve.Size = new System.Drawing.Size(400, 37);
        this.curve.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
        this.curve.TabIndex = 38;
        this.curve.TabStop = false;
        // 
        // lbLicenseKey
        // 
        this.lbLicenseKey.AutoSize = true;
        this.lbLicenseKey.ForeColor = System.Drawing.Color.FromArgb(64, 64, 64);
        this.lbLicenseKey.Location = new System.Drawing.Point(28, 288);
        this.lbLicenseKey.Name = "lbLicenseKey";
        this.lbLicenseKey.Size = new System.Drawing.Size(71, 15);
        this.lbLicenseKey.TabIndex = 33;
        this.lbLicenseKey.Text = "License Key:";
        // 
        // lbEmail
        // 
        this.lbEmail.AutoSize = true;
        this.lbEmail.ForeColor = System.Drawing.Color.FromArgb(64, 64, 64);
        this.lbEmail.Location = new System.Drawing.Point(28, 219);
        this.lbEmail.Name = "lbEmail";
        this.lbEmail.Size = new System.Drawing.Size(39, 15);
        this.lbEmail.TabIndex = 32;
        this.lbEmail.Text = "Email:";
        // 
        // activationFooter1
        // 
        this.activationFooter1.BackColor = System.Drawing.Color.White;
        this.activationFooter1.Dock = System.Windows.Forms.DockStyle.Bottom;
        this.activationFooter1.Font = new System.Drawing.Font("Segoe UI", 9F);
        this.activationFooter1.Location = new System.Drawing.Point(0, 500);
        this.activationFooter1.Name = "activationFooter1";
        this.activationFooter1.Size = new System.Drawing.Size(400, 60);
        this.activationFooter1.TabIndex = 39;
        this.activationFooter1.Layout = Guna.UI2.ActivationFooter.ControlLayout.Light;
        // 
        // btnActivate
        // 
        this.btnActivate.UseEffects = true;
        this.btnActivate.AntiAlias = true;
        this.btnActivate.BorderColor = System.Drawing.Color.Empty;
        this.btnActivate.BorderDashStyle = System.Drawing.Drawing2D.DashStyle.Solid;
        this.btnActivate.BorderRadius = 18;
        this.btnActivate.BorderThickness = 0;
        this.btnActivate.DisabledBorderColor = System.Drawing.Color.Empty;
        this.btnActivate.DisabledFillColor = System.Drawing.Color.Empty;
        this.btnActivate.DisabledForeColor = System.Drawing.Color.Empty;
        this.btnActivate.FillColor = System.Drawing.Color.FromArgb(132, 62, 249);
        this.btnActivate.ForeColor = System.Drawing.Color.White;
        this.btnActivate.HoverBorderColor = System.Drawing.Color.White;
        this.btnActivate.HoverFillColor = System.Drawing.Color.White;
        this.btnActivate.HoverForeColor = System.Drawing.Color.FromArgb(132, 62, 249);
        this.btnActivate.Location = new System.Drawing.Point(31, 362);
        this.btnActivate.Name = "btnActivate";
        this.btnActivate.PressedColor = System.Drawing.Color.FromArgb(102, 63, 166);
        this.btnActivate.ShadowDecoration = shadow1;
        this.btnActivate.Size = new System.Drawing.Size(90, 38);
        this.btnActivate.TabIndex = 34;
        this.btnActivate.Text = "&Activate";
        this.btnActivate.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
        this.btnActivate.Click += new EventHandler(this.btnActivate_Click);
        shadow1.Enabled = false;
        // 
        // lbTitle
        // 
        this.lbTitle.AutoSize = true;
        this.lbTitle.Font = new System.Drawing.Font("Segoe UI", 16F);
        this.lbTitle.Location = new System.Drawing.Point(26, 52);
        this.lbTitle.Name = "lbTitle";
        this.lbTitle.Size = new System.Drawing.Size(90, 30);
        this.lbTitle.TabIndex = 38;
        this.lbTitle.Text = "Activate";
        // 
        // lbSubtitle
        // 
        this.lbSubtitle.AutoSize = true;
        this.lbSubtitle.Location = new System.Drawing.Point(28, 84);
        this.lbSubtitle.Name = "lbSubtitle";
        this.lbSubtitle.Size = new System.Drawing.Size(259, 15);
        this.lbSubtitle.TabIndex = 40;
        this.lbSubtitle.Text = "Please provide your license details to processed.";
        // 
        // txtLicenseKey
        // 
        this.txtLicenseKey.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
        this.txtLicenseKey.LineThickness = 3;
        this.txtLicenseKey.Cursor = System.Windows.Forms.Cursors.IBeam;
        this.txtLicenseKey.Text = "";
        this.txtLicenseKey.DisabledState.BorderColor = System.Drawing.Color.FromArgb(208, 208, 208);
        this.txtLicenseKey.DisabledState.FillColor = System.Drawing.Color.FromArgb(226, 226, 226);
        this.txtLicenseKey.DisabledState.ForeColor = System.Drawing.Color.FromArgb(138, 138, 138);
        this.txtLicenseKey.DisabledState.PlaceholderForeColor = System.Drawing.Color.FromArgb(138, 138, 138);
        this.txtLicenseKey.DisabledState.Control = this.txtLicenseKey;
        this.txtLicenseKey.FocusedState.BorderColor = System.Drawing.Color.FromArgb(132, 62, 249);
        this.txtLicenseKey.FocusedState.Control = this.txtLicenseKey;
        this.txtLicenseKey.HoverState.BorderColor = System.Drawing.Color.FromArgb(132, 62, 249);
        this.txtLicenseKey.HoverState.Control = this.txtLicenseKey;
        this.txtLicenseKey.Font = new System.Drawing.Font("Segoe UI", 9F);
        this.txtLicenseKey.ForeColor = System.Drawing.Color.FromArgb(64, 64, 64);
        this.txtLicenseKey.Location = new System.Drawing.Point(31, 307);
        this.txtLicenseKey.Name = "txtLicenseKey";
        this.txtLicenseKey.PasswordChar = '\0';
        this.txtLicenseKey.HintText = "e.g. 6Y87ATD7ASDG8A7DGASDG";
        this.txtLicenseKey.LabelText = "";
        this.txtLicenseKey.InnerPadding = new System.Windows.Forms.Padding(10, 12, 10, 12);
        this.txtLicenseKey.Size = new System.Drawing.Size(337, 38);
        this.txtLicenseKey.TabIndex = 2;
        // 
        // txtEmail
        // 
        this.txtEmail.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
        this.txtEmail.LineThickness = 3;
        this.txtEmail.Cursor = System.Windows.Forms.Cursors.IBeam;
        this.txtEmail.Text = "";
        this.txtEmail.DisabledState.BorderColor = System.Drawing.Color.FromArgb(208, 208, 208);
        this.txtEmail.DisabledState.FillColor = System.Drawing.Color.FromArgb(226, 226, 226);
        this.txtEmail.DisabledState.ForeColor = System.Drawing.Color.FromArgb(138, 138, 138);
        this.txtEmail.DisabledState.PlaceholderForeColor = System.Drawing.Color.FromArgb(138, 138, 138);
        this.txtEmail.DisabledState.Control = this.txtEmail;
        this.txtEmail.FocusedState.BorderColor = System.Drawing.Color.FromArgb(132, 62, 249);
        this.txtEmail.FocusedState.Control = this.txtEmail;
        this.txtEmail.HoverState.BorderColor = System.Drawing.Color.FromArgb(132, 62, 249);
        this.txtEmail.HoverState.Control = this.txtEmail;
        this.txtEmail.Font = new System.Drawing.Font("Segoe UI", 9F);
        this.txtEmail.ForeColor = System.Drawing.Color.FromArgb(64, 64, 64);
        this.txtEmail.Location = new System.Drawing.Point(31, 238);
        this.txtEmail.Name = "txtEmail";
        this.txtEmail.PasswordChar = '\0';
        this.txtEmail.HintText = "e.g. jhon@domain.com";
        this.txtEmail.LabelText = "";
        this.txtEmail.InnerPadding = new System.Windows.Forms.Padding(10, 12, 10, 12);
        this.txtEmail.Size = new System.Drawing.Size(337, 38);
        this.txtEmail.TabIndex = 1;
        // 
        // cbTrial
        // 
        this.cbTrial.BorderDashStyle = System.Drawing.Drawing2D.DashStyle.Solid;
        this.cbTrial.BorderRadius = 2;
        this.cbTrial.BorderThickness = 1;
        this.cbTrial.BoxSize = 17;
        this.cbTrial.CheckedBorderColor = System.Drawing.Color.FromArgb(132, 62, 249);
        this.cbTrial.CheckedFillColor = System.Drawing.Color.FromArgb(132, 62, 249);
        this.cbTrial.CheckMarkColor = System.Drawing.Color.White;
        this.cbTrial.Location = new System.Drawing.Point(31, 111);
        this.cbTrial.Name = "cbTrial";
        this.cbTrial.ShadowDecoration = shadow4;
        this.cbTrial.Size = new System.Drawing.Size(256, 23);
        this.cbTrial.TabIndex = 42;
        this.cbTrial.Text = "Request trial key";
        this.cbTrial.UncheckedBorderColor = System.Drawing.Color.White;
        this.cbTrial.UncheckedFillColor = System.Drawing.Color.White;
        this.cbTrial.UseVisualStyleBackColor = false;
        this.cbTrial.CheckedChanged += new System.EventHandler(this.cbTrial_CheckedChanged);
        // 
        // icon
        // 
        this.icon.Image = ((System.Drawing.Image)(resources.GetObject("icon.Image")));
        this.icon.Location = new System.Drawing.Point(9, 8);
        this.icon.Name = "icon";
        this.icon.Size = new System.Drawing.Size(18, 18);
        this.icon.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
        this.icon.TabIndex = 41;
        this.icon.TabStop = false;
        // 
        // ctrlClose
        // 
        this.ctrlClose.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
        this.ctrlClose.UseEffects = false;
        this.ctrlClose.AntiAlias = true;
        this.ctrlClose.BorderColor = System.Drawing.Color.Empty;
        this.ctrlClose.BorderDashStyle = System.Drawing.Drawing2D.DashStyle.Solid;
        this.ctrlClose.BorderRadius = 0;
        this.ctrlClose.BorderThickness = 0;
        this.ctrlClose.DisabledBorderColor = System.Drawing.Color.Empty;
        this.ctrlClose.DisabledFillColor = System.Drawing.Color.Empty;
        this.ctrlClose.DisabledForeColor = System.Drawing.Color.Empty;
        this.ctrlClose.FillColor = System.Drawing.Color.Empty;
        this.ctrlClose.HoverBorderColor = System.Drawing.Color.Empty;
        this.ctrlClose.HoverFillColor = System.Drawing.Color.Empty;
        this.ctrlClose.HoverForeColor = System.Drawing.Color.Empty;
        this.ctrlClose.HoverIconColor = System.Drawing.Color.Empty;
        this.ctrlClose.IconColor = System.Drawing.Color.White;
        this.ctrlClose.Location = new System.Drawing.Point(355, 0);
        this.ctrlClose.Name = "ctrlClose";
        this.ctrlClose.PressedColor = System.Drawing.Color.Empty;
        this.ctrlClose.PressedIconColor = System.Drawing.Color.Empty;
        this.ctrlClose.ShadowDecoration = shadow3;
        this.ctrlClose.Size = new System.Drawing.Size(45, 29);
        this.ctrlClose.TabIndex = 43;
        this.ctrlClose.Text = "licenControlBox1";
        this.ctrlClose.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
        this.ctrlClose.Visible = false;
        // 
        // processTimer
        // 
        this.processTimer.Tick += new System.EventHandler(this.processTimer_Tick);
        // 
        // cancelTimer
        // 
        this.cancelTimer.Tick += new System.EventHandler(this.cancelTimer_Tick);
        // 
        // ActivatorControl
        // 
        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
        this.BackColor = System.Drawing.Color.White;
        this.Controls.Add(this.activationFooter1);
        this.Controls.Add(this.curve);
        this.Controls.Add(this.btnActivate);
        this.Controls.Add(this.lbLicenseKey);
        this.Controls.Add(this.lbEmail);
        this.Controls.Add(this.txtLicenseKey);
        this.Controls.Add(this.txtEmail);
        this.Controls.Add(this.head);
        this.ForeColor = System.Drawing.Color.FromArgb(64, 64, 64);
        this.Font = new System.Drawing.Font("Segoe UI", 9F);
        this.Name = "ActivatorControl";
        this.Size = new System.Drawing.Size(400, 560);
        ((System.ComponentModel.ISupportInitialize)(this.curve)).EndInit();
        this.head.ResumeLayout(false);
        this.head.PerformLayout();
        ((System.ComponentModel.ISupportInitialize)(this.icon)).EndInit();
        this.ResumeLayout(false);
        this.PerformLayout();
    }
    LicenContainer head;
    Guna.UI2.ActivationFooter activationFooter1;
    StyledButton btnActivate;
    System.Windows.Forms.Label lbLicenseKey;
    System.Windows.Forms.Label lbEmail;
    System.Windows.Forms.Label lbTitle;
    System.Windows.Forms.Label lbName;
    System.Windows.Forms.Label lbSubtitle;
    HintTextControls.HintTextBox txtLicenseKey;
    HintTextControls.HintTextBox txtEmail;
    ThemedCheckBox cbTrial;
    System.Windows.Forms.PictureBox icon;
    ControlBoxButton ctrlClose;
    System.Windows.Forms.PictureBox curve;
    System.Windows.Forms.Timer processTimer;
    System.Windows.Forms.Timer cancelTimer;
    #endregion
}
