/*
 * Shows the license details panel after activation. SetData copies a LicenseInfo into the header
 * labels and detail list, and caches the status, type and key. The action button uses those cached
 * values: for a licensed, non-trial license it starts a deactivation driven by two timers that
 * poll Manager.State; otherwise it opens the main panel.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

[ToolboxItem(false)]
internal partial class ActivationSuccessControl : UserControl
{
    public LicenseSettings Manager;

    /// <summary>
    /// Cached by SetData so the click and timer handlers can make the licensed, non-trial decision
    /// without the LicenseInfo.
    /// </summary>
    private string licenseStatus = string.Empty;
    private string licenseType = string.Empty;
    private string licenseKey = string.Empty;

    public ActivationSuccessControl(LicenseSettings manager)
    {
        Manager = manager;
        DoubleBuffered = true;
        InitializeComponent();
        activationFooter1.HomeUrl = Manager.WebsiteUrl;
        activationFooter1.SupportUrl = Manager.SupportUrl;
        activationFooter1.PurchaseUrl = Manager.PrivacyUrl;
        activationFooter1.SetVersionText(string.Format("{0} {1}\nLicense Engine {2}", Manager.ProductName, Manager.ProductVersion, Manager.Version));
    }

    private void btnAction_Click(object sender, EventArgs e)
    {
        if (licenseStatus == LicenseConstants.StatusLicensed && licenseType != "Trial")
        {
            // Deactivation is not invoked here; timer2 retries on each tick until the manager
            // reports idle.
            timer2.Start();
        }
        else
        {
            Manager.ShowMainPanel.Invoke();
        }
    }

    public void SetData(LicenseInfo info, string details)
    {
        licenseStatus = info.Status;
        licenseType = info.Type;
        licenseKey = info.Key;

        if (info.Status == LicenseConstants.StatusLicensed && info.Type != "Trial")
        {
            lbTitle.Text = "License activated!";
            btnAction.Text = "&Deactivate";
        }
        else
        {
            btnAction.Text = "&Activate Now";
            lbTitle.Text = "License: " + info.Status;
        }

        lbSubtitle.Text = info.Note;
        list.Status = info.Status;
        list.Email = info.Email;
        list.LicenseKey = info.Key;
        // For example, 2 used of 3 allowed gives "2 of 3 devices".
        list.Activations = string.Format("{0} of {1} devices", info.UsedDevices.ToString(), info.MaxDevices.ToString());
        list.RemainingDays = info.DaysLeft.ToString() + " days";
        // Weekday name, two-digit day, full month name and four-digit year, formatted with the
        // current culture.
        list.ExpiryDate = info.ExpiryDate.ToString("dddd, dd MMMM yyyy");
        BringToFront();
    }

    public void SetHeader(string name, bool closable)
    {
        lbName.Text = name;
        ctrlClose.Visible = closable;
    }

    private void timer2_Tick(object sender, EventArgs e)
    {
        if (licenseStatus != LicenseConstants.StatusLicensed || licenseType == "Trial")
            return;

        // The button stays disabled until timer1 sees the manager idle again.
        btnAction.Enabled = false;
        if (!timer1.Enabled)
            timer1.Start();

        if (Manager.State == LicenseConstants.StateIdle)
        {
            // Runs once, because timer2 stops right after the call, so a busy manager only delays
            // the deactivation.
            Manager.DeactivateHandler.Invoke(licenseKey);
            timer2.Stop();
        }
    }

    private void timer1_Tick(object sender, EventArgs e)
    {
        // timer1 ticks every 500 ms and re-enables the button once the manager is idle.
        if (Manager.State == LicenseConstants.StateIdle)
        {
            btnAction.Enabled = true;
            timer2.Stop();
        }
    }
}
