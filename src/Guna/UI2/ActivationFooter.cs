/*
 * A footer control that shows a version label, three links with two small dots between them, and a
 * dashed separator docked along its top edge. Its colour properties pass straight through to the
 * child controls. The Layout setter recolours the panel, links, separator and version label
 * together for a light or a dark scheme. Clicking a link starts a process with the matching URL
 * field. The constructor builds all children first, and every accessor depends on them.
 */
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace Guna.UI2
{
    [ToolboxItem(false)]
    internal class ActivationFooter : UserControl
    {
        internal enum ControlLayout
        {
            Light = 0,
            Dark = 1,
        }

        /// <summary>
        /// Each URL is passed unchanged to Process.Start when its link is clicked, and nothing here
        /// assigns them, so callers must set them first.
        /// </summary>
        public string HomeUrl;
        public string SupportUrl;
        public string PurchaseUrl;

        private ControlLayout _layout;
        private IContainer components;
        private FilledCircle licenCircleShape2;
        private FilledCircle licenCircleShape1;
        private Label lb_version;
        private LinkLabel lk_purchase;
        private LinkLabel lk_support;
        private LinkLabel lk_home;
        private SeparatorControl licenSeparator1;

        public ActivationFooter()
        {
            InitializeComponent();
        }

        public Color PanelColor
        {
            get => BackColor;
            set => BackColor = value;
        }

        /// <summary>
        /// Colours only the top separator; the dots are governed by BorderColor2.
        /// </summary>
        public Color BorderColor
        {
            get => licenSeparator1.FillColor;
            set => licenSeparator1.FillColor = value;
        }

        /// <summary>
        /// The colour of the two dots between the links.
        /// </summary>
        public Color BorderColor2
        {
            // Reads only the first dot, but the setter writes both, so they stay equal when set
            // through this property.
            get => licenCircleShape1.FillColor;
            set => licenCircleShape1.FillColor = licenCircleShape2.FillColor = value;
        }

        public void SetVersionText(string description)
        {
            lb_version.Text = description;
        }

        public ControlLayout Layout
        {
            get => _layout;
            // Neither branch touches the dots, so they keep their colour across scheme changes.
            // Any value other than Light takes the dark branch.
            set
            {
                if (value == ControlLayout.Light)
                {
                    BackColor = Color.White;
                    lk_home.LinkColor = Color.FromArgb(132, 62, 249);
                    lk_purchase.LinkColor = Color.FromArgb(132, 62, 249);
                    lk_support.LinkColor = Color.FromArgb(132, 62, 249);
                    licenSeparator1.FillColor = Color.FromArgb(240, 240, 240);
                    lb_version.ForeColor = Color.DarkGray;
                    _layout = value;
                }
                else
                {
                    BackColor = Color.FromArgb(132, 62, 249);
                    lk_home.LinkColor = Color.White;
                    lk_purchase.LinkColor = Color.White;
                    lk_support.LinkColor = Color.White;
                    licenSeparator1.FillColor = Color.FromArgb(173, 126, 251);
                    lb_version.ForeColor = Color.FromArgb(200, 169, 252);
                    _layout = value;
                }
            }
        }

        private void lk_purchase_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            Process.Start(PurchaseUrl);
        }

        private void lk_home_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            Process.Start(HomeUrl);
        }

        private void lk_support_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            Process.Start(SupportUrl);
        }

        /// <summary>
        /// Disposes the designer container, if there is one, before the base control releases the
        /// child controls.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Creates and positions the children with layout suspended. The links and dots are
        /// anchored bottom-right, so they move together when the footer is resized.
        /// </summary>
        private void InitializeComponent()
        {
            lb_version = new Label();
            lk_purchase = new LinkLabel();
            lk_support = new LinkLabel();
            lk_home = new LinkLabel();
            licenCircleShape2 = new FilledCircle();
            licenCircleShape1 = new FilledCircle();
            licenSeparator1 = new SeparatorControl();
            SuspendLayout();
            // 
            // lb_version
            // 
            lb_version.Anchor = (AnchorStyles.Bottom | AnchorStyles.Left);
            lb_version.Font = new Font("Calibri", 8F);
            lb_version.ForeColor = Color.DarkGray;
            lb_version.Location = new Point(12, 15);
            lb_version.Name = "lb_version";
            lb_version.Size = new Size(149, 35);
            lb_version.TabIndex = 67;
            lb_version.Text = "Guna.UI v2.0.2.0\r\nLicensing Engine v5.0";
            lb_version.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // lk_purchase
            // 
            lk_purchase.Anchor = (AnchorStyles.Bottom | AnchorStyles.Right);
            lk_purchase.AutoSize = true;
            lk_purchase.LinkBehavior = LinkBehavior.HoverUnderline;
            lk_purchase.LinkColor = Color.FromArgb(132, 62, 249);
            lk_purchase.Location = new Point(397, 24);
            lk_purchase.Name = "lk_purchase";
            lk_purchase.Size = new Size(55, 15);
            lk_purchase.TabIndex = 66;
            lk_purchase.TabStop = true;
            lk_purchase.Text = "Purchase";
            lk_purchase.LinkClicked += lk_purchase_LinkClicked;
            // 
            // lk_home
            // 
            lk_home.Anchor = (AnchorStyles.Bottom | AnchorStyles.Right);
            lk_home.AutoSize = true;
            lk_home.LinkBehavior = LinkBehavior.HoverUnderline;
            lk_home.LinkColor = Color.FromArgb(132, 62, 249);
            lk_home.Location = new Point(275, 24);
            lk_home.Name = "lk_home";
            lk_home.Size = new Size(40, 15);
            lk_home.TabIndex = 64;
            lk_home.TabStop = true;
            lk_home.Text = "Home";
            lk_home.LinkClicked += lk_home_LinkClicked;
            // 
            // lk_support
            // 
            lk_support.Anchor = (AnchorStyles.Bottom | AnchorStyles.Right);
            lk_support.AutoSize = true;
            lk_support.LinkBehavior = LinkBehavior.HoverUnderline;
            lk_support.LinkColor = Color.FromArgb(132, 62, 249);
            lk_support.Location = new Point(332, 24);
            lk_support.Name = "lk_support";
            lk_support.Size = new Size(49, 15);
            lk_support.TabIndex = 65;
            lk_support.TabStop = true;
            lk_support.Text = "Support";
            lk_support.LinkClicked += lk_support_LinkClicked;
            // 
            // licenCircleShape2
            // 
            licenCircleShape2.Anchor = (AnchorStyles.Bottom | AnchorStyles.Right);
            licenCircleShape2.FillColor = Color.Fuchsia;
            licenCircleShape2.Location = new Point(320, 30);
            licenCircleShape2.Name = "licenCircleShape2";
            licenCircleShape2.Size = new Size(5, 5);
            licenCircleShape2.TabIndex = 68;
            licenCircleShape2.Text = "licenCircleShape2";
            // 
            // licenCircleShape1
            // 
            licenCircleShape1.Anchor = (AnchorStyles.Bottom | AnchorStyles.Right);
            licenCircleShape1.FillColor = Color.Fuchsia;
            licenCircleShape1.Location = new Point(387, 31);
            licenCircleShape1.Name = "licenCircleShape1";
            licenCircleShape1.Size = new Size(5, 5);
            licenCircleShape1.TabIndex = 63;
            licenCircleShape1.Text = "licenCircleShape1";
            // 
            // licenSeparator1
            // 
            licenSeparator1.Orientation = Orientation.Horizontal;
            licenSeparator1.Size = new Size(467, 10);
            licenSeparator1.FillStyle = DashStyle.Dash;
            licenSeparator1.FillThickness = 2;
            licenSeparator1.Dock = DockStyle.Top;
            licenSeparator1.FillColor = Color.FromArgb(240, 240, 240);
            licenSeparator1.Location = new Point(0, 0);
            licenSeparator1.Name = "licenSeparator1";
            licenSeparator1.TabIndex = 62;
            // 
            // ActivationFooter
            // 
            AutoScaleMode = AutoScaleMode.None;
            this.BackColor = Color.White;
            Controls.Add(lb_version);
            Controls.Add(licenCircleShape2);
            Controls.Add(licenCircleShape1);
            Controls.Add(lk_purchase);
            Controls.Add(lk_support);
            Controls.Add(lk_home);
            Controls.Add(licenSeparator1);
            this.Font = new Font("Segoe UI", 9F);
            Name = "ActivationFooter";
            Size = new Size(467, 60);
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
