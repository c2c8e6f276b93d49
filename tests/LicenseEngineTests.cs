using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Windows.Forms;
using Guna.UI2.Licensing;
using Guna.UI2.Licensing.LightJson;
using Guna.UI2.WinForms.Licensing;
using Xunit;

/// <summary>
/// The licence engine against the refusing licence-server stand-in, each test in a scratch working
/// directory (the engine's storage paths are relative here).
/// </summary>
public class LicenseEngineTests : IDisposable {
    /// <summary>
    /// The same value is the owner name and the key that requests and stored records are encrypted
    /// with.
    /// </summary>
    private const string Key = "test-key";
    private readonly string previousDirectory = Environment.CurrentDirectory;
    private readonly HttpListener server;
    private readonly int port;

    public LicenseEngineTests() {
        // A fresh directory per test keeps one test's stored licence from being read by another.
        Environment.CurrentDirectory = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "licence-" + Guid.NewGuid().ToString("N"))).FullName;
        // Installed before any engine exists, so that work it posts comes back through the message
        // loop Ui.Pump drives.
        SynchronizationContext.SetSynchronizationContext(new WindowsFormsSynchronizationContext());
        port = FreePort();
        server = RefusingLicenseServer.Start(port, Key);
    }

    public void Dispose() {
        // Engines keep their reminder timers: no further reminder may open in a later test.
        foreach (var settings in created) settings.MaxReminders = 0;
        server.Close();
        // Some tests switch to a design-time licence context, and the next test must not inherit
        // it.
        LicenseManager.CurrentContext = null;
        var scratch = Environment.CurrentDirectory;
        Environment.CurrentDirectory = previousDirectory;
        Directory.Delete(scratch, true);
    }

    private static int FreePort() {
        // Port 0 lets the system choose a free port, which is released again before the server
        // binds it.
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        int free = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        return free;
    }

    private readonly System.Collections.Generic.List<LicenseSettings> created = new System.Collections.Generic.List<LicenseSettings>();

    private LicenseSettings Settings(string serverUrl = null) => Track(new LicenseSettings {
        ProductId = "TestId", ProductNumber = "7", ApiVersion = "v6.0", OwnerName = Key, ServerUrl = serverUrl ?? "http://127.0.0.1:" + port + "/",
        CheckInterval = 2, ReminderDays = 2, LicensingFormName = "TestLicensingForm", ProductTitle = "Test Product", VersionText = "v1",
        HomeUrl = "http://127.0.0.1/", PricingUrl = "http://127.0.0.1/pricing", SupportUrl = "http://127.0.0.1/support" });

    private LicenseSettings Track(LicenseSettings settings) {
        created.Add(settings);
        return settings;
    }

    /// <summary>
    /// The dialog is named LicensingFormName followed by ProductId.
    /// </summary>
    private static Form Dialog => Application.OpenForms["TestLicensingFormTestId"];

    private static T Part<T>(string name) where T : Control => Priv.Field<T>(Dialog.Controls.OfType<ActivatorControl>().Single(), name);

    /// <summary>
    /// Each step returns true once its condition holds or its action is done.
    /// </summary>
    private static Func<bool>[] ActivateAndExpectRefusal(bool trial) => new Func<bool>[] {
        () => Dialog != null && Dialog.Visible,
        () => {
            Part<HintTextControls.HintTextBox>("txtEmail").Text = "jo@example.com";
            Part<HintTextControls.HintTextBox>("txtLicenseKey").Text = "ABC-123";
            Part<ThemedCheckBox>("cbTrial").Checked = trial;
            Part<StyledButton>("btnActivate").PerformClick();
            return true;
        },
        () => Application.OpenForms.OfType<UIMessageBox>().Any(box => box.Visible),
        () => {
            var box = Application.OpenForms.OfType<UIMessageBox>().Single();
            Assert.Equal("License Is Blocked", Priv.Field<Label>(box, "lbTitle").Text);
            // The server's refusal shows as Blocked, with its second message line.
            Assert.Equal(Guna.UI2.Properties.LicenseMessages.ActivationErrors.Blocked[1], Priv.Field<Label>(box, "lbMsg").Text);
            Priv.Field<StyledButton>(box, "btnOk").PerformClick();
            return true;
        },
        () => Part<StyledButton>("btnActivate").Enabled && Part<StyledButton>("btnActivate").Text == "Activate",
        () => { Dialog.Close(); return true; },
    };

    [Fact]
    public void ActivationFromTheDialogIsRefusedAndNothingIsStored() {
        var settings = Settings();
        var engine = new LicenseEngine(settings);
        Script.Run(15000, () => engine.ShowLicenseForm(true), ActivateAndExpectRefusal(false));
        Assert.Null(Dialog);
        Assert.Equal(LicenseConstants.StateIdle, settings.State);
        // A refused activation stores nothing, so Load gives an empty string.
        Assert.Equal("", LicenseStorage.Load(engine));
        Assert.Equal(LicenseConstants.StatusUnlicensed, Priv.Field<LicenseInfo>(engine, "_licenseInfo").Status);
    }

    [Fact]
    public void TrialRequestFromTheDialogIsRefused() {
        var settings = Settings();
        var engine = new LicenseEngine(settings);
        Script.Run(15000, () => engine.ShowLicenseForm(true), ActivateAndExpectRefusal(true));
        Assert.Equal(LicenseConstants.StateIdle, settings.State);
        Assert.Equal("", LicenseStorage.Load(engine));
    }

    [Fact]
    public void ReminderOpensAtDesignTimeAndClosesOnlyAfterItsCountdown() {
        // In a design-time context the engine opens reminders by itself.
        LicenseManager.CurrentContext = new DesigntimeLicenseContext();
        var settings = Settings();
        var engine = new LicenseEngine(settings);
        int openings = 0;
        Label name = null;
        Script.Run(20000, null,
            () => Dialog != null && Dialog.Visible && Part<Label>("lbName").Text.StartsWith("Can be closed after"),
            () => {
                openings++;
                name = Part<Label>("lbName");
                Assert.True(Dialog.Opacity >= 0.5);
                Assert.False(Part<ControlBoxButton>("ctrlClose").Visible);
                Assert.True(Dialog.TopMost);
                Dialog.Close();
                return true;
            },
            () => { Assert.NotNull(Dialog); return Part<ControlBoxButton>("ctrlClose").Visible; },
            () => { Assert.DoesNotContain("Can be closed", name.Text); Dialog.Close(); return true; },
            () => Dialog == null,
            () => Dialog != null && Dialog.Visible,
            () => { openings++; return true; },
            () => Part<ControlBoxButton>("ctrlClose").Visible,
            () => { Dialog.Close(); return Dialog == null; });
        Ui.Pump(3500); // MaxReminders (2) reached: no third reminder
        Assert.Null(Dialog);
        Assert.Equal(2, openings);
    }

    [Fact]
    public void HandWrittenLicenceRecordDoesNotCount() {
        LicenseManager.CurrentContext = new DesigntimeLicenseContext();
        var settings = Settings();
        var record = "{\"id\":1,\"key\":\"ABC\",\"email\":\"jo@example.com\",\"status\":\"" + LicenseConstants.StatusLicensed + "\",\"expiryDate\":\"2099-01-01\",\"startDate\":\"2020-01-01\",\"activationDate\":\"2020-01-01\"}";
        // The record parses as licensed, but written as plain text it must not license the engine.
        Assert.Equal(LicenseConstants.StatusLicensed, LicenseInfo.Deserialize(record).Status); // the record itself is well formed
        LocalStorage.WriteFile(settings.ProductName, settings.ProductId, "Licensing", "License", record);
        var engine = new LicenseEngine(settings);
        Assert.Equal(LicenseConstants.StatusUnlicensed, Priv.Field<LicenseInfo>(engine, "_licenseInfo").Status);
        // With CloseDelay at 0 the close button appears at once.
        Script.Run(10000, null, () => Dialog != null && Dialog.Visible, () => { settings.CloseDelay = 0; return Part<ControlBoxButton>("ctrlClose").Visible; }, () => { Dialog.Close(); return Dialog == null; });

        var unlicensed = record.Replace(LicenseConstants.StatusLicensed, LicenseConstants.StatusUnlicensed);
        LicenseStorage.Save(engine, unlicensed); // what the engine itself stores is encrypted and loads back
        // The stored file must not hold the record's text in plain form.
        Assert.DoesNotContain("ABC", File.ReadAllText(Directory.GetFiles(".", "*").Concat(Directory.GetFiles(".", "*", SearchOption.AllDirectories)).First(f => f.Contains("Licensing") && f.EndsWith(".license"))));
        Assert.Equal(unlicensed, LicenseStorage.Load(engine));
    }

    [Fact]
    public void ResponsesMapTransportResultsAndPagePhrases() {
        var settings = Settings();
        var engine = new LicenseEngine(settings);
        string result = null;
        engine.LicenseActivated += (info, text) => result = text;
        Func<string, string, string> respond = (page, status) => {
            settings.State = LicenseConstants.StateActivating;
            // Calls the response handler directly. Whatever the result, the state must return to
            // idle.
            Priv.Call(engine, "OnResponseReceived", page, status);
            Assert.Equal(LicenseConstants.StateIdle, settings.State);
            return result;
        };
        Assert.Equal(LicenseConstants.ResultNoInternet, respond("", LicenseConstants.ResultNoInternet));
        Assert.Equal(LicenseConstants.ResultTimeout, respond("", LicenseConstants.ResultTimeout));
        // The page text decides the error: a 404 page, an unknown host, no internet, or an
        // unencrypted reply each map to their own result.
        Assert.Equal(LicenseConstants.ResultNotFound, respond("<h1>404 Not Found</h1>", LicenseConstants.ResultError));
        Assert.Equal(LicenseConstants.ResultServerUnreachable, respond("DNS_PROBE_FINISHED_NXDOMAIN", LicenseConstants.ResultError));
        Assert.Equal(LicenseConstants.ResultNoInternet, respond("DNS_PROBE_FINISHED_NO_INTERNET", LicenseConstants.ResultError));
        Assert.Equal(LicenseConstants.ResultUnknownError, respond("{\"response\": \"not encrypted\"}", LicenseConstants.ResultError));
        // Only a properly encrypted request gets the Blocked refusal. A plain one gets no answer
        // at all.
        var refusal = RefusingLicenseServer.Refuse("request=" + Uri.EscapeDataString(LicenseCrypto.Encrypt("{\"request\":\"activate\"}", Key)), Key);
        Assert.Equal(LicenseConstants.ResultBlocked, respond(refusal, LicenseConstants.ResultError));
        Assert.Null(RefusingLicenseServer.Refuse("request=plain", Key));
    }

    [Fact]
    public void RequestCarriesTheFieldsAndOnlyOneRunsAtATime() {
        var settings = Settings("http://127.0.0.1:" + FreePort() + "/"); // nothing listens there
        var engine = new LicenseEngine(settings);
        settings.State = LicenseConstants.StateActivating;
        // The request decrypts with Key to JSON, and the licence key in it is lower-cased ("AbC-1"
        // becomes "abc-1").
        var json = JsonValue.Parse(LicenseCrypto.Decrypt((string)typeof(LicenseEngine).GetMethod("CreateRequest", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).Invoke(engine, new object[] { "AbC-1", "jo@example.com" }), Key));
        Assert.Equal(new[] { LicenseConstants.StateActivating, "jo@example.com", "abc-1", "7", MachineInfo.GetOperatingSystem(), DateTime.Now.ToString(LicenseConstants.DateFormat), MachineInfo.GetMachineId(), "v6.0" },
            new[] { "request", "email", "licenseKey", "productTypeId", "machineName", "localDate", "deviceId", "LicenseEngineVersion" }.Select(k => json[k].AsString));

        settings.State = LicenseConstants.StateIdle;
        string result = null;
        engine.LicenseActivated += (info, text) => result = text;
        engine.Activate("KEY", "jo@example.com");
        engine.Deactivate("KEY");
        // Deactivate while an activation is running is dropped, so the state stays activating.
        Assert.Equal(LicenseConstants.StateActivating, settings.State); // the second request was dropped
        var end = DateTime.Now.AddSeconds(10);
        while (result == null && DateTime.Now < end) Ui.Pump(50);
        // Nothing listens on that port, and the refused connection is reported as a timeout.
        Assert.Equal(LicenseConstants.ResultTimeout, result); // refused connection
        Assert.Equal(LicenseConstants.StateIdle, settings.State);

        var client = new WebConnection.TimedWebClient();
        int answers = 0;
        client.TimeoutCompleted += (text, status) => answers++;
        var values = new System.Collections.Specialized.NameValueCollection { { "request", "x" } };
        client.PostValues("http://127.0.0.1:" + port + "/", values);
        // The second post replaces the first, so exactly one answer arrives.
        client.PostValues("http://127.0.0.1:" + port + "/", values); // replaces the upload still running
        end = DateTime.Now.AddSeconds(10);
        while (answers == 0 && DateTime.Now < end) Ui.Pump(50);
        Ui.Pump(300);
        Assert.Equal(1, answers);
    }

    [Fact]
    public void LicenceRecordStatusRules() {
        Func<string, int, string> status = (s, days) => LicenseInfo.Deserialize("{\"status\":\"" + s + "\",\"expiryDate\":\"" + DateTime.Today.AddDays(days).ToString(LicenseConstants.DateFormat) + "\",\"startDate\":\"2020-01-01\",\"activationDate\":\"2020-01-01\"}").Status;
        Assert.Equal(LicenseConstants.StatusTrial, status(LicenseConstants.StatusTrial, 5));
        // A trial record that expires today counts as expired.
        Assert.Equal(LicenseConstants.StatusTrialExpired, status(LicenseConstants.StatusTrial, 0));
        Assert.Equal(LicenseConstants.StatusBlocked, status(LicenseConstants.StatusBlocked, 5));
        // Any unknown status, or a record that is not JSON, falls back to unlicensed.
        Assert.Equal(LicenseConstants.StatusUnlicensed, status("anything", 5));
        Assert.Equal(LicenseConstants.StatusUnlicensed, LicenseInfo.Deserialize("not json").Status);
        // Decrypting an empty string gives an empty string rather than an error.
        Assert.Equal("", LicenseCrypto.Decrypt("", Key));
        Assert.Equal("secret", LicenseCrypto.Decrypt(LicenseCrypto.Encrypt("secret", Key), Key));
        // The wrong key must throw rather than return text.
        Assert.ThrowsAny<Exception>(() => LicenseCrypto.Decrypt(LicenseCrypto.Encrypt("secret", Key), "other-key"));
        var constants = typeof(LicenseConstants).GetFields().Select(f => (string)f.GetValue(null)).ToList();
        // All constants are distinct, so a state can never be mistaken for a status or a result.
        Assert.Equal(constants.Count, constants.Distinct().Count());
    }
}
