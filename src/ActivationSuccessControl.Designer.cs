partial class ActivationSuccessControl
{
    /// <summary> 
    /// Required designer variable.
    /// </summary>
    private System.ComponentModel.IContainer components = null;


    /// <summary> 
    /// Clean up any resources being used.
    /// </summary>
    /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
    protected override void Dispose(bool disposing)
    {
        if (disposing && (components != null))
        {
            components.Dispose();
        }
        base.Dispose(disposing);
    }

    #region Component Designer generated code

    /// <summary> 
    /// Required method for Designer support - do not modify 
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
        this.components = new System.ComponentModel.Container();
        var resources = new System.ComponentModel.ComponentResourceManager(typeof(ActivationSuccessControl));
        Guna.UI2.WinForms.Suite.CustomizableEdges customizableEdges1 = new Guna.UI2.WinForms.Suite.CustomizableEdges();
        Guna.UI2.WinForms.Suite.CustomizableEdges customizableEdges2 = new Guna.UI2.WinForms.Suite.CustomizableEdges();
        Guna.UI2.WinForms.Suite.CustomizableEdges customizableEdges3 = new Guna.UI2.WinForms.Suite.CustomizableEdges();
        this.activationFooter1 = new Guna.UI2.ActivationFooter();
        this.pictureBox1 = new System.Windows.Forms.PictureBox();
        this.list = new ActivationList();
        this.head = new LicenContainer();
        this.picture = new System.Windows.Forms.PictureBox();
        this.ctrlClose = new ControlBoxButton();
        this.icon = new System.Windows.Forms.PictureBox();
        this.lbName = new System.Windows.Forms.Label();
        this.lbTitle = new System.Windows.Forms.Label();
        this.lbSubtitle = new System.Windows.Forms.Label();
        this.btnAction = new StyledButton();
        this.timer1 = new System.Windows.Forms.Timer(this.components);
        this.timer2 = new System.Windows.Forms.Timer(this.components);
        ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
        this.head.SuspendLayout();
        ((System.ComponentModel.ISupportInitialize)(this.picture)).BeginInit();
        ((System.ComponentModel.ISupportInitialize)(this.icon)).BeginInit();
        this.SuspendLayout();
        // 
        // activationFooter1
        // 
        this.activationFooter1.BackColor = System.Drawing.Color.FromArgb(132, 62, 249);
        this.activationFooter1.Dock = System.Windows.Forms.DockStyle.Bottom;
        this.activationFooter1.Font = new System.Drawing.Font("Segoe UI", 9F);
        this.activationFooter1.Location = new System.Drawing.Point(0, 492);
        this.activationFooter1.Name = "activationFooter1";
        this.activationFooter1.Size = new System.Drawing.Size(400, 68);
        this.activationFooter1.TabIndex = 45;
        this.activationFooter1.Layout = Guna.UI2.ActivationFooter.ControlLayout.Dark;
        // 
        // pictureBox1
        // 
        this.pictureBox1.Dock = System.Windows.Forms.DockStyle.Top;
        this.pictureBox1.Image = (System.Drawing.Image)resources.GetObject("pictureBox1.Image");
        this.pictureBox1.Location = new System.Drawing.Point(0, 120);
        this.pictureBox1.Name = "pictureBox1";
        this.pictureBox1.Size = new System.Drawing.Size(400, 37);
        this.pictureBox1.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
        this.pictureBox1.TabIndex = 41;
        this.pictureBox1.TabStop = false;
        // 
        // list
        // 
        this.list.BackColor = System.Drawing.Color.FromArgb(132, 62, 249);
        this.list.BorderColor = System.Drawing.Color.Empty;
        this.list.Activations = "--";
        this.list.ValueForeColor = System.Drawing.Color.White;
        this.list.Email = "--";
        this.list.LicenseKey = "--";
        this.list.Status = "--";
        this.list.RemainingDays = "--";
        this.list.ExpiryDate = "--";
        this.list.Font = new System.Drawing.Font("Segoe UI", 9F);
        this.list.ContainerBorderColor = System.Drawing.Color.FromArgb(173, 126, 251);
        this.list.Location = new System.Drawing.Point(29, 187);
        this.list.Name = "list";
        this.list.Size = new System.Drawing.Size(343, 188);
        this.list.TabIndex = 43;
        this.list.TitleForeColor = System.Drawing.Color.FromArgb(214, 190, 253);
        // 
        // head
        // 
        this.head.BackColor = System.Drawing.Color.White;
        this.head.BorderDashStyle = System.Drawing.Drawing2D.DashStyle.Solid;
        this.head.BorderColor = System.Drawing.Color.Empty;
        this.head.Controls.Add(this.ctrlClose);
        this.head.Controls.Add(this.icon);
        this.head.Controls.Add(this.lbName);
        this.head.Controls.Add(this.picture);
        this.head.Controls.Add(this.lbSubtitle);
        this.head.Controls.Add(this.lbTitle);
        this.head.CustomizableEdges = customizableEdges2;
        this.head.Dock = System.Windows.Forms.DockStyle.Top;
        this.head.BorderThickness = 0;
        this.head.ForeColor = System.Drawing.Color.FromArgb(64, 64, 64);
        this.head.Location = new System.Drawing.Point(0, 0);
        this.head.Name = "head";
        this.head.BorderRadius = 0;
        this.head.FillColor2 = System.Drawing.Color.Empty;
        this.head.Size = new System.Drawing.Size(400, 120);
        this.head.TabIndex = 40;
        this.head.Text = "licenContainer1";
        // 
        // picture
        // 
        this.picture.Image = (System.Drawing.Image)resources.GetObject("picture.Image");
        this.picture.Location = new System.Drawing.Point(19, 52);
        this.picture.Name = "picture";
        this.picture.Size = new System.Drawing.Size(48, 48);
        this.picture.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
        this.picture.TabIndex = 44;
        this.picture.TabStop = false;
        // 
        // ctrlClose
        // 
        this.ctrlClose.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
        this.ctrlClose.UseEffects = true;
        this.ctrlClose.BorderColor = System.Drawing.Color.Empty;
        this.ctrlClose.BorderDashStyle = System.Drawing.Drawing2D.DashStyle.Solid;
        this.ctrlClose.BorderRadius = 0;
        this.ctrlClose.BorderThickness = 0;
        this.ctrlClose.Edges = customizableEdges3;
        this.ctrlClose.DisabledBorderColor = System.Drawing.Color.Empty;
        this.ctrlClose.DisabledFillColor = System.Drawing.Color.Empty;
        this.ctrlClose.DisabledForeColor = System.Drawing.Color.Empty;
        this.ctrlClose.FillColor = System.Drawing.Color.Empty;
        this.ctrlClose.HoverBorderColor = System.Drawing.Color.Empty;
        this.ctrlClose.HoverFillColor = System.Drawing.Color.Empty;
        this.ctrlClose.HoverForeColor = System.Drawing.Color.Empty;
        this.ctrlClose.IconColor = System.Drawing.Color.FromArgb(132, 62, 249);
        this.ctrlClose.HoverIconColor = System.Drawing.Color.Empty;
        this.ctrlClose.PressedIconColor = System.Drawing.Color.Empty;
        this.ctrlClose.Location = new System.Drawing.Point(355, 0);
        this.ctrlClose.Name = "ctrlClose";
        this.ctrlClose.PressedColor = System.Drawing.Color.Empty;
        this.ctrlClose.ShowHelpButton = false;
        this.ctrlClose.Size = new System.Drawing.Size(45, 29);
        this.ctrlClose.TabIndex = 43;
        this.ctrlClose.Text = "licenControlBox1";
        this.ctrlClose.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
        // 
        // icon
        // 
        this.icon.Image = (System.Drawing.Image)resources.GetObject("icon.Image");
        this.icon.Location = new System.Drawing.Point(9, 8);
        this.icon.Name = "icon";
        this.icon.Size = new System.Drawing.Size(18, 18);
        this.icon.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
        this.icon.TabIndex = 41;
        this.icon.TabStop = false;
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
        // lbTitle
        // 
        this.lbTitle.AutoSize = true;
        this.lbTitle.Font = new System.Drawing.Font("Segoe UI", 16F);
        this.lbTitle.Location = new System.Drawing.Point(73, 52);
        this.lbTitle.Name = "lbTitle";
        this.lbTitle.Size = new System.Drawing.Size(31, 30);
        this.lbTitle.TabIndex = 38;
        this.lbTitle.Text = "--";
        // 
        // lbSubtitle
        // 
        this.lbSubtitle.AutoSize = true;
        this.lbSubtitle.Location = new System.Drawing.Point(75, 84);
        this.lbSubtitle.Name = "lbSubtitle";
        this.lbSubtitle.Size = new System.Drawing.Size(17, 15);
        this.lbSubtitle.TabIndex = 40;
        this.lbSubtitle.Text = "--";
        // 
        // btnAction
        // 
        this.btnAction.UseEffects = true;
        this.btnAction.BorderColor = System.Drawing.Color.FromArgb(132, 62, 249);
        this.btnAction.BorderDashStyle = System.Drawing.Drawing2D.DashStyle.Solid;
        this.btnAction.BorderRadius = 18;
        this.btnAction.BorderThickness = 0;
        customizableEdges1.RadiusBottomRight = false;
        this.btnAction.Edges = customizableEdges1;
        this.btnAction.DisabledBorderColor = System.Drawing.Color.Empty;
        this.btnAction.DisabledFillColor = System.Drawing.Color.Empty;
        this.btnAction.DisabledForeColor = System.Drawing.Color.Empty;
        this.btnAction.FillColor = System.Drawing.Color.White;
        this.btnAction.ForeColor = System.Drawing.Color.FromArgb(132, 62, 249);
        this.btnAction.HoverBorderColor = System.Drawing.Color.FromArgb(88, 41, 166);
        this.btnAction.HoverFillColor = System.Drawing.Color.FromArgb(88, 41, 166);
        this.btnAction.HoverForeColor = System.Drawing.Color.White;
        this.btnAction.Location = new System.Drawing.Point(29, 394);
        this.btnAction.Name = "btnAction";
        this.btnAction.PressedColor = System.Drawing.Color.FromArgb(88, 41, 166);
        this.btnAction.ShowHelpButton = true;
        this.btnAction.Size = new System.Drawing.Size(90, 38);
        this.btnAction.TabIndex = 44;
        this.btnAction.Text = "&Deactivate";
        this.btnAction.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
        this.btnAction.Click += new System.EventHandler(this.btnAction_Click);
        // 
        // timer1
        // 
        this.timer1.Interval = 500;
        this.timer1.Tick += new System.EventHandler(this.timer1_Tick);
        // 
        // timer2
        // 
        this.timer2.Tick += new System.EventHandler(this.timer2_Tick);
        // 
        // ActivationSuccessControl
        // 
        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
        this.BackColor = System.Drawing.Color.FromArgb(132, 62, 249);
        this.Controls.Add(this.activationFooter1);
        this.Controls.Add(this.btnAction);
        this.Controls.Add(this.list);
        this.Controls.Add(this.pictureBox1);
        this.Controls.Add(this.head);
        this.Font = new System.Drawing.Font("Segoe UI", 9F);
        this.ForeColor = System.Drawing.Color.FromArgb(64, 64, 64);
        this.Name = "ActivationSuccessControl";
        this.Size = new System.Drawing.Size(400, 560);
        ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
        this.head.ResumeLayout(false);
        this.head.PerformLayout();
        ((System.ComponentModel.ISupportInitialize)(this.picture)).EndInit();
        ((System.ComponentModel.ISupportInitialize)(this.icon)).EndInit();
        this.ResumeLayout(false);
    }

    #endregion

    private System.Windows.Forms.PictureBox pictureBox1;
    private LicenContainer head;
    private ControlBoxButton ctrlClose;
    private System.Windows.Forms.PictureBox icon;
    private System.Windows.Forms.Label lbName;
    private System.Windows.Forms.Label lbTitle;
    private System.Windows.Forms.Label lbSubtitle;
    private System.Windows.Forms.PictureBox picture;
    private ActivationList list;
    private StyledButton btnAction;
    private System.Windows.Forms.Timer timer1;
    private System.Windows.Forms.Timer timer2;
    private Guna.UI2.ActivationFooter activationFooter1;
}
