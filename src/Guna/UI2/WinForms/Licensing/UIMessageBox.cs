/*
 * Shows a borderless orange modal dialog with a title, a message and an OK button, all built in
 * code by InitializeComponent. ShowMessage sets the texts, creates an OverlayForm from the owner
 * and the dialog, then shows the dialog modally and on top.
 */
using Guna.UI2.WinForms.Suite;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Guna.UI2.WinForms.Licensing
{
    internal class UIMessageBox : Form
    {
        private IContainer components;
        private LicenContainer licenseContainer;
        private Label lbTitle;
        private Label lbMsg;
        private StyledButton btnOk;

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                components?.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            CustomizableEdges buttonEdges = default;
            CustomizableEdges containerEdges = new CustomizableEdges();

            buttonEdges = new CustomizableEdges();
            licenseContainer = new LicenContainer();
            btnOk = new StyledButton();
            lbTitle = new Label();
            licenseContainer.SuspendLayout();
            SuspendLayout();

            licenseContainer.BackColor = Color.FromArgb(240, 121, 19);
            licenseContainer.BorderColor = Color.FromArgb(243, 149, 71);
            licenseContainer.BorderRadius = 0;
            licenseContainer.BorderThickness = 1;
            licenseContainer.BorderDashStyle = global::System.Drawing.Drawing2D.DashStyle.Solid;
            licenseContainer.CustomizableEdges = containerEdges;
            licenseContainer.FillColor = Color.Empty;
            licenseContainer.Location = new Point(0, 0);
            licenseContainer.Name = "licenContainer1";
            licenseContainer.Size = new Size(390, 298);
            licenseContainer.TabIndex = 0;
            licenseContainer.Text = "licenContainer1";

            btnOk.UseEffects = true;
            btnOk.BorderColor = Color.White;
            btnOk.FillColor = Color.White;
            btnOk.HoverFillColor = Color.White;
            btnOk.BorderRadius = 18;
            btnOk.BorderThickness = 1;
            buttonEdges.RoundCorners = false;
            btnOk.Click += btnOk_Click;
            btnOk.BorderDashStyle = global::System.Drawing.Drawing2D.DashStyle.Solid;
            btnOk.DisabledFillColor = Color.Empty;
            btnOk.DisabledBorderColor = Color.Empty;
            btnOk.PressedColor = Color.White;
            btnOk.ForeColor = Color.White;
            btnOk.HoverBorderColor = Color.White;
            btnOk.Edges = buttonEdges;
            btnOk.ForeColor = Color.FromArgb(240, 121, 19);
            btnOk.Location = new Point(153, 214);
            btnOk.Name = "OK";
            btnOk.ShadowColor = Color.FromArgb(132, 62, 249);
            btnOk.ShowSymbol = true;
            btnOk.Size = new Size(90, 38);
            btnOk.TabIndex = 35;
            btnOk.Text = "&OK";
            btnOk.TextAlign = HorizontalAlignment.Center;

            lbTitle.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            lbTitle.Font = new Font("Segoe UI", 12F, FontStyle.Bold);
            lbTitle.ForeColor = Color.White;
            lbTitle.Location = new Point(33, 46);
            lbTitle.Name = "lbTitle";
            lbTitle.Size = new Size(321, 47);
            lbTitle.TabIndex = 2;
            lbTitle.Text = "Incorret License Details";
            lbTitle.TextAlign = ContentAlignment.TopCenter;

            lbMsg = new Label();
            lbMsg.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            lbMsg.Font = new Font("Segoe UI", 10F);
            lbMsg.ForeColor = Color.White;
            lbMsg.Location = new Point(33, 105);
            lbMsg.Name = "lbMsg";
            lbMsg.Size = new Size(321, 106);
            lbMsg.TabIndex = 3;
            lbMsg.Text = "Sorry, the license information you have entered is incorrect. Please verify your details for accuracy and try again...";
            lbMsg.TextAlign = ContentAlignment.TopCenter;

            licenseContainer.Controls.Add(lbMsg);
            licenseContainer.Dock = DockStyle.Fill;
            licenseContainer.Controls.Add(btnOk);
            licenseContainer.Controls.Add(lbTitle);

            AutoScaleMode = AutoScaleMode.None;
            BackColor = Color.FromArgb(240, 121, 19);
            ClientSize = new Size(390, 298);
            Controls.Add(licenseContainer);
            Font = new Font("Segoe UI", 9F);
            FormBorderStyle = FormBorderStyle.None;
            Name = "UIMessageBox";
            StartPosition = FormStartPosition.CenterParent;
            Text = "UIMessageBox";
            licenseContainer.ResumeLayout(false);
            ResumeLayout(false);
        }

        public UIMessageBox()
        {
            InitializeComponent();
            btnOk.Invalidate();
        }

        /// <summary>
        /// Replaces the default title and message that InitializeComponent sets.
        /// </summary>
        public void SetText(string title, string message)
        {
            lbTitle.Text = title;
            lbMsg.Text = message;
        }

        internal static void ShowMessage(Form owner, string title, string message)
        {
            UIMessageBox messageBox = new UIMessageBox();

            messageBox.SetText(title, message);
            new OverlayForm(owner, messageBox, 0.65F, 5, true);

            messageBox.TopMost = true;
            messageBox.ShowDialog(owner);
        }

        /// <summary>
        /// Setting DialogResult closes the dialog and returns OK from the ShowDialog call in
        /// ShowMessage.
        /// </summary>
        private void btnOk_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.OK;
        }
    }
}
