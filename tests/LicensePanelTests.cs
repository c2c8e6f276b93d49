using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Xunit;

/// <summary>
/// Drives the licence panels through their private fields and records what reaches the settings'
/// handlers.
/// </summary>
public class LicensePanelTests {
    /// <summary>
    /// The engine starts idle, because the activation panel holds a request back until the state is
    /// idle.
    /// </summary>
    private static LicenseSettings Settings() => new LicenseSettings { ProductTitle = "Test Product", VersionText = "v1", ApiVersion = "v6.0", HomeUrl = "http://127.0.0.1/home", SupportUrl = "http://127.0.0.1/support", PricingUrl = "http://127.0.0.1/pricing", State = LicenseConstants.StateIdle };

    [Fact]
    public void MainPanelMarksBadInputAndRequestsActivationOrTrial() {
        var settings = Settings();
        var calls = new List<string>();
        settings.ActivateHandler = (key, email) => calls.Add(key + "|" + email);
        using (var form = Ui.ShowForm(420, 580)) {
            var panel = new ActivatorControl(settings) { Dock = DockStyle.Fill };
            form.Controls.Add(panel);
            Ui.Pump();
            var email = Priv.Field<HintTextControls.HintTextBox>(panel, "txtEmail");
            var key = Priv.Field<HintTextControls.HintTextBox>(panel, "txtLicenseKey");
            var button = Priv.Field<StyledButton>(panel, "btnActivate");
            var trial = Priv.Field<ThemedCheckBox>(panel, "cbTrial");

            // The click disables the button at once, and the red mark appears only after the
            // panel's timers run. So the button check comes before the wait.
            email.Text = "not-an-email";
            key.Text = "KEY-1";
            button.PerformClick();
            Assert.False(button.Enabled);
            Script.Run(5000, null, () => button.Enabled && Input.Count(Input.Screen(email), Color.Tomato) > 100); // the panel's timers have run
            Assert.Equal(Color.Tomato, email.BorderColor);
            Assert.True(Input.Count(Input.Screen(email), Color.Tomato) > 100); // the frame shows the mark
            Assert.True(button.Enabled);

            // The mixed-case address is handed on lower-cased, as the expected calls show.
            email.Text = "Jo@Example.com";
            // An empty key is marked on its own box, not on the email box.
            key.Text = "";
            button.PerformClick();
            Script.Run(5000, null, () => button.Enabled);
            Assert.Equal(Color.Tomato, key.BorderColor);

            key.Text = "KEY-2";
            button.PerformClick();
            Script.Run(5000, null, () => button.Enabled);
            // After each request the button reads "Activate" again.
            Assert.Equal("Activate", button.Text);

            // Checking the trial box disables the key box. The stale "KEY-2" is then not sent, so
            // the last call carries an empty key.
            trial.Checked = true;
            Assert.False(key.Enabled);
            button.PerformClick();
            Script.Run(5000, null, () => button.Enabled);
            Assert.Equal(new[] { "KEY-1|not-an-email", "|jo@example.com", "KEY-2|jo@example.com", "|jo@example.com" }, calls);
        }
    }

    [Fact]
    public void MainPanelWaitsForTheEngineToBeIdle() {
        var settings = Settings();
        // A click made while the state is activating is held back, not dropped. It fires exactly
        // once, after the state goes back to idle.
        settings.State = LicenseConstants.StateActivating;
        int calls = 0;
        settings.ActivateHandler = (key, email) => calls++;
        using (var form = Ui.ShowForm(420, 580)) {
            var panel = new ActivatorControl(settings);
            form.Controls.Add(panel);
            Priv.Field<HintTextControls.HintTextBox>(panel, "txtEmail").Text = "jo@example.com";
            Priv.Field<HintTextControls.HintTextBox>(panel, "txtLicenseKey").Text = "KEY";
            Priv.Field<StyledButton>(panel, "btnActivate").PerformClick();
            Ui.Pump(400);
            Assert.Equal(0, calls);
            settings.State = LicenseConstants.StateIdle;
            Ui.Pump(400);
            Assert.Equal(1, calls);
        }
    }

    [Fact]
    public void ResultPanelShowsTheLicenceAndOffersDeactivationOrActivation() {
        var settings = Settings();
        string deactivated = null;
        bool mainPanel = false;
        settings.DeactivateHandler = key => deactivated = key;
        settings.ShowMainPanel = () => mainPanel = true;
        using (var form = Ui.ShowForm(420, 580)) {
            var panel = new ActivationSuccessControl(settings) { Dock = DockStyle.Fill };
            form.Controls.Add(panel);
            Ui.Pump();
            // An expiry ten days ahead should read "10 days" remaining.
            var expiry = DateTime.Today.AddDays(10);
            var info = new LicenseInfo { Status = LicenseConstants.StatusLicensed, Key = "KEY-9", Email = "jo@example.com", ExpiryDate = expiry, UsedDevices = 1, MaxDevices = 3 };
            panel.SetData(info, LicenseConstants.ResultSuccess);
            var list = Priv.Field<ActivationList>(panel, "list");
            var button = Priv.Field<StyledButton>(panel, "btnAction");
            Assert.Equal("License activated!", Priv.Field<Label>(panel, "lbTitle").Text);
            Assert.Equal("&Deactivate", button.Text);
            // "1 of 3 devices" comes from UsedDevices 1 and MaxDevices 3. The expiry uses the long
            // day-name date format.
            Assert.Equal(new[] { LicenseConstants.StatusLicensed, "jo@example.com", "KEY-9", "1 of 3 devices", "10 days", expiry.ToString("dddd, dd MMMM yyyy") },
                new[] { list.Status, list.Email, list.LicenseKey, list.Activations, list.RemainingDays, list.ExpiryDate });
            button.PerformClick();
            Ui.Pump(300);
            Assert.Equal("KEY-9", deactivated);
            // The button stays disabled after the deactivation request.
            Assert.False(button.Enabled);

            // A status other than licensed switches the title to "License: " plus the status, and
            // turns the button into an activation button.
            panel.SetData(new LicenseInfo { Status = LicenseConstants.StatusTrialExpired }, LicenseConstants.ResultSuccess);
            Assert.Equal("&Activate Now", button.Text);
            Assert.Equal("License: " + LicenseConstants.StatusTrialExpired, Priv.Field<Label>(panel, "lbTitle").Text);
            // Re-enabled by hand, because the deactivation click above left the button disabled.
            button.Enabled = true;
            button.PerformClick();
            Assert.True(mainPanel);
        }
    }

    [Fact]
    public void MessageBoxShowsOverADimmedOwnerAndClosesWithOk() {
        using (var owner = Ui.ShowForm(600, 500, FormBorderStyle.Sizable)) {
            Guna.UI2.WinForms.Licensing.UIMessageBox box = null;
            OverlayForm overlay = null;
            // The checks run while ShowMessage is still in progress. The box is found through
            // Application.OpenForms, and pressing OK inside the callback is what lets it close.
            Script.Run(5000, () => Guna.UI2.WinForms.Licensing.UIMessageBox.ShowMessage(owner, "T", "M"),
                () => (box = Application.OpenForms.OfType<Guna.UI2.WinForms.Licensing.UIMessageBox>().FirstOrDefault()) != null && box.Visible,
                () => {
                    overlay = Application.OpenForms.OfType<OverlayForm>().Single();
                    Assert.Same(owner, overlay.Owner);
                    Assert.False(overlay.Enabled);
                    Assert.Equal(0.65, overlay.Opacity, 2); // the dimmed layer the box asks for
                    Assert.True(box.TopMost);
                    Assert.Equal("T", Priv.Field<Label>(box, "lbTitle").Text);
                    Assert.Equal("M", Priv.Field<Label>(box, "lbMsg").Text);
                    Priv.Field<StyledButton>(box, "btnOk").PerformClick();
                    return true;
                });
            Ui.Pump(100);
            Assert.Equal(DialogResult.OK, box.DialogResult);
            // The dimming layer is hidden again once the box closes.
            Assert.False(overlay.Visible);
        }
    }
}
