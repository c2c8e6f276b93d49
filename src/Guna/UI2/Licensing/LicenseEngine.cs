/*
 * Runs the component library's design-time licensing: it loads a stored license, sends encrypted
 * check, activate, validate and deactivate requests to a license server, and shows a modal
 * reminder form while the product is not licensed. All requests share one TimedWebClient, and
 * Settings.State allows one request at a time: each entry point posts only when State is idle.
 * OnResponseReceived then uses State to pick the event to raise and resets it to idle. That
 * handler replaces _licenseInfo and saves or deletes the stored license, and the form subscribes
 * to the four events only while it is shown. Nested helper classes own the timers that fade the
 * form in, count down its close delay and retry a check once a connection appears.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Guna.UI2.Licensing.LightJson;
namespace Guna.UI2.Licensing
{
	internal class LicenseEngine
	{
		/// <summary>
		/// Counts automatic form displays only, because manual ones are not counted.
		/// OnReminderElapsed stops showing the form once this reaches Settings.MaxReminders.
		/// </summary>
		private int _reminderCount;

		/// <summary>
		/// Seconds the form must stay open before OnFormClosing allows it to close. A manual
		/// display sets -1, so closing is allowed at once because 0 &lt; -1 is false. A licensed
		/// server response sets it to 0.
		/// </summary>
		private int _closeDelay;

		/// <summary>
		/// Seconds since the current form was shown. ShowLicenseForm resets it and the countdown
		/// timer raises it by one per tick.
		/// </summary>
		private int _elapsedSeconds;

		/// <summary>
		/// The form currently shown, or null. It keeps a second form from opening, and the
		/// FormTimers callbacks read it.
		/// </summary>
		private LicenseForm _form;

		/// <summary>
		/// The current license, taken from storage or from the last parsed server response. Its Key
		/// and Email feed Check and Validate requests.
		/// </summary>
		private LicenseInfo _licenseInfo;

		/// <summary>
		/// Reports each finished post through TimeoutCompleted with the response body and a result
		/// code, which OnResponseReceived handles.
		/// </summary>
		private WebConnection.TimedWebClient _connection;

		/// <summary>
		/// Drives the automatic reminders. It first fires after one second and is then stretched to
		/// Settings.ReminderInterval.
		/// </summary>
		private Scheduling.IntervalTimer _reminderTimer;

		/// <summary>
		/// Backing delegates for the four events, updated atomically by the custom accessors below.
		/// </summary>
		private LicenseCheckedHandler _licenseChecked;

		private LicenseValidatedHandler _licenseValidated;

		private LicenseDeactivatedHandler _licenseDeactivated;

		private LicenseActivatedHandler _licenseActivated;

		public LicenseSettings Settings
		{
			get;
			private set;
		}

		/// <summary>
		/// Puts this engine's methods into Settings as callbacks, so UI controls holding only
		/// Settings can start requests. Outside design time the engine just holds a default
		/// license: it loads nothing, subscribes no reminder and registers nothing.
		/// </summary>
		public LicenseEngine(LicenseSettings a)
		{
			Settings = a;
			Settings.ActivateHandler = new ActivateCallback(Activate);
			Settings.ValidateHandler = new ValidateCallback(Validate);
			Settings.DeactivateHandler = new DeactivateCallback(Deactivate);
			_reminderTimer = new Scheduling.IntervalTimer();
			_reminderTimer.Interval = 1;
			_reminderTimer.Unit = Scheduling.IntervalTimer.TimeUnit.Seconds;
			_connection = new WebConnection.TimedWebClient();
			_connection.TimeoutCompleted += new WebConnection.TimedWebClient.TimeoutCompletedHandler(OnResponseReceived);
			Settings.State = LicenseConstants.StateIdle;
			if (IsDesignTime())
			{
				LoadLicense();
				// Only a stored license that is already licensed is confirmed with the server. Any
				// other status waits for the user to activate.
				if (_licenseInfo.Status == LicenseConstants.StatusLicensed)
				{
					if (WebConnection.IsConnected)
					{
						Check(_licenseInfo.Key, _licenseInfo.Email);
					}
					else
					{
						// While offline, RecheckState polls every 5 seconds and sends one Check
						// once a connection exists, then disposes its own timer.
						RecheckState b = new RecheckState();
						b.Engine = this;
						b.RecheckTimer = new System.Windows.Forms.Timer();
						b.RecheckTimer.Interval = 5000;
						b.RecheckTimer.Tick += new EventHandler(b.OnRecheckTick);
						b.RecheckTimer.Start();
					}
				}
				_reminderTimer.Elapsed += new EventHandler(OnReminderElapsed);
				// Records the engine version in LicenseStorage under the product's name and id.
				LicenseStorage.Register(Settings.ProductName, Settings.ProductId, "Licensing", "LicenseEngineVersion", Settings.Version);
				return;
			}
			_licenseInfo = LicenseInfo.CreateDefault();
		}

		private bool IsDesignTime()
		{
			return LicenseManager.UsageMode == LicenseUsageMode.Designtime;
		}

		internal event LicenseCheckedHandler LicenseChecked
		{
			// The lock-free add loop retries whenever another thread swapped the delegate between
			// the read and the CompareExchange, so a concurrent subscription is never lost. The
			// other accessors use the same pattern.
			add
			{
				LicenseCheckedHandler a = _licenseChecked;
				LicenseCheckedHandler b;
				do
				{
					b = a;
					LicenseCheckedHandler value2 = (LicenseCheckedHandler)Delegate.Combine(b, value);
					a = System.Threading.Interlocked.CompareExchange(ref _licenseChecked, value2, b);
				}
				while (a != b);
			}
			remove
			{
				LicenseCheckedHandler a = _licenseChecked;
				LicenseCheckedHandler b;
				do
				{
					b = a;
					LicenseCheckedHandler value2 = (LicenseCheckedHandler)Delegate.Remove(b, value);
					a = System.Threading.Interlocked.CompareExchange(ref _licenseChecked, value2, b);
				}
				while (a != b);
			}
		}

		internal event LicenseValidatedHandler LicenseValidated
		{
			add
			{
				LicenseValidatedHandler a = _licenseValidated;
				LicenseValidatedHandler b;
				do
				{
					b = a;
					LicenseValidatedHandler value2 = (LicenseValidatedHandler)Delegate.Combine(b, value);
					a = System.Threading.Interlocked.CompareExchange(ref _licenseValidated, value2, b);
				}
				while (a != b);
			}
			remove
			{
				LicenseValidatedHandler a = _licenseValidated;
				LicenseValidatedHandler b;
				do
				{
					b = a;
					LicenseValidatedHandler value2 = (LicenseValidatedHandler)Delegate.Remove(b, value);
					a = System.Threading.Interlocked.CompareExchange(ref _licenseValidated, value2, b);
				}
				while (a != b);
			}
		}

		internal event LicenseDeactivatedHandler LicenseDeactivated
		{
			add
			{
				LicenseDeactivatedHandler a = _licenseDeactivated;
				LicenseDeactivatedHandler b;
				do
				{
					b = a;
					LicenseDeactivatedHandler value2 = (LicenseDeactivatedHandler)Delegate.Combine(b, value);
					a = System.Threading.Interlocked.CompareExchange(ref _licenseDeactivated, value2, b);
				}
				while (a != b);
			}
			remove
			{
				LicenseDeactivatedHandler a = _licenseDeactivated;
				LicenseDeactivatedHandler b;
				do
				{
					b = a;
					LicenseDeactivatedHandler value2 = (LicenseDeactivatedHandler)Delegate.Remove(b, value);
					a = System.Threading.Interlocked.CompareExchange(ref _licenseDeactivated, value2, b);
				}
				while (a != b);
			}
		}

		internal event LicenseActivatedHandler LicenseActivated
		{
			add
			{
				LicenseActivatedHandler a = _licenseActivated;
				LicenseActivatedHandler b;
				do
				{
					b = a;
					LicenseActivatedHandler value2 = (LicenseActivatedHandler)Delegate.Combine(b, value);
					a = System.Threading.Interlocked.CompareExchange(ref _licenseActivated, value2, b);
				}
				while (a != b);
			}
			remove
			{
				LicenseActivatedHandler a = _licenseActivated;
				LicenseActivatedHandler b;
				do
				{
					b = a;
					LicenseActivatedHandler value2 = (LicenseActivatedHandler)Delegate.Remove(b, value);
					a = System.Threading.Interlocked.CompareExchange(ref _licenseActivated, value2, b);
				}
				while (a != b);
			}
		}

		/// <summary>
		/// The null-conditional call makes raising with no subscribers a no-op. Handlers run on the
		/// caller's thread, which here is the web client's completion callback.
		/// </summary>
		private void RaiseLicenseChecked(LicenseInfo a, string b)
		{
			_licenseChecked?.Invoke(a, b);
		}

		private void RaiseLicenseActivated(LicenseInfo a, string b)
		{
			_licenseActivated?.Invoke(a, b);
		}

		private void RaiseLicenseValidated(string a)
		{
			_licenseValidated?.Invoke(a);
		}

		private void RaiseLicenseDeactivated(LicenseInfo a, string b)
		{
			_licenseDeactivated?.Invoke(a, b);
		}

		/// <summary>
		/// Does nothing unless idle, so a second click during a pending request sends nothing.
		/// State must be set before CreateRequest, which reads it to choose the request type.
		/// </summary>
		internal void Activate(string a, string b)
		{
			if (Settings.State == LicenseConstants.StateIdle)
			{
				Settings.State = LicenseConstants.StateActivating;
				_connection.PostValues(Settings.ServerUrl, new System.Collections.Specialized.NameValueCollection
				{
					{
						"request",
						CreateRequest(a, b)
					}
				});
			}
		}

		/// <summary>
		/// Sends the key with an empty email, and State tells the server this is a deactivation.
		/// </summary>
		internal void Deactivate(string a)
		{
			if (Settings.State == LicenseConstants.StateIdle)
			{
				Settings.State = LicenseConstants.StateDeactivating;
				_connection.PostValues(Settings.ServerUrl, new System.Collections.Specialized.NameValueCollection
				{
					{
						"request",
						CreateRequest(a, string.Empty)
					}
				});
			}
		}

		/// <summary>
		/// Uses the stored key and email, and applies only when the current license is licensed and
		/// no request is pending.
		/// </summary>
		internal void Validate()
		{
			if (Settings.State == LicenseConstants.StateIdle && _licenseInfo.Status == LicenseConstants.StatusLicensed)
			{
				Settings.State = LicenseConstants.StateValidating;
				_connection.PostValues(Settings.ServerUrl, new System.Collections.Specialized.NameValueCollection
				{
					{
						"request",
						CreateRequest(_licenseInfo.Key, _licenseInfo.Email)
					}
				});
			}
		}

		/// <summary>
		/// Posts a check for the given key and email. The reply is raised through LicenseChecked.
		/// </summary>
		internal void Check(string a, string b)
		{
			if (Settings.State == LicenseConstants.StateIdle)
			{
				Settings.State = LicenseConstants.StateChecking;
				_connection.PostValues(Settings.ServerUrl, new System.Collections.Specialized.NameValueCollection
				{
					{
						"request",
						CreateRequest(a, b)
					}
				});
			}
		}

		internal void CheckReminder()
		{
			if (!IsDesignTime())
			{
				return;
			}
			DateTime now = DateTime.Now;
			if (now.ToString("yyyy") == "2022")
			{
				return;
			}
			if (_reminderCount >= Settings.MaxReminders)
			{
				return;
			}
			if (_form != null)
			{
				return;
			}
		}

		/// <summary>
		/// A missing or empty stored text produces a default license instead of a deserialization
		/// attempt.
		/// </summary>
		private void LoadLicense()
		{
			string text = LicenseStorage.Load(this);
			if (!string.IsNullOrEmpty(text))
			{
				_licenseInfo = LicenseInfo.Deserialize(text);
			}
			else
			{
				_licenseInfo = LicenseInfo.CreateDefault();
			}
		}

		/// <summary>
		/// Returns without showing anything in three cases: this engine already has a form, a form
		/// with the same product-based name is already open, or the freshly loaded license is
		/// licensed. For example, with Settings.CloseDelay 10 an automatic display cannot be closed
		/// for ten seconds, while a manual one can be closed immediately.
		/// </summary>
		internal void ShowLicenseForm(bool manual)
		{
			string value = Settings.FormNamePrefix + Settings.ProductId;
			if (_form != null)
			{
				return;
			}
			if (Application.OpenForms[value] != null)
			{
				return;
			}
			LoadLicense();
			if (_licenseInfo.Status == LicenseConstants.StatusLicensed)
			{
				return;
			}
			_elapsedSeconds = 0;
			_closeDelay = manual ? -1 : Settings.CloseDelay;
			LicenseForm form = new LicenseForm();
			_form = form;
			try
			{
				FormTimers timers = new FormTimers();
				timers.Engine = this;
				timers.FadeTimer = new System.Windows.Forms.Timer();
				timers.FadeTimer.Interval = 40;
				timers.FadeTimer.Tick += new EventHandler(timers.OnFadeTick);
				timers.CountdownTimer = new System.Windows.Forms.Timer();
				timers.CountdownTimer.Interval = 1000;
				_form.Name = value;
				// Removing before adding keeps each form handler subscribed at most once.
				LicenseValidated -= new LicenseValidatedHandler(_form.OnLicenseValidated);
				LicenseDeactivated -= new LicenseDeactivatedHandler(_form.OnLicenseDeactivated);
				LicenseActivated -= new LicenseActivatedHandler(_form.OnLicenseActivated);
				_form.Settings = Settings;
				_form.TopMost = true;
				LicenseChecked -= new LicenseCheckedHandler(_form.OnLicenseChecked);
				LicenseChecked += new LicenseCheckedHandler(_form.OnLicenseChecked);
				LicenseValidated += new LicenseValidatedHandler(_form.OnLicenseValidated);
				LicenseDeactivated += new LicenseDeactivatedHandler(_form.OnLicenseDeactivated);
				LicenseActivated += new LicenseActivatedHandler(_form.OnLicenseActivated);
				_form.FormClosing += new FormClosingEventHandler(OnFormClosing);
				// The form starts invisible, and the fade timer then raises opacity by 0.1 every
				// 40 ms.
				_form.Opacity = 0.0;
				_form.InitializePanels();
				_form.Hide();
				timers.CountdownTimer.Tick += new EventHandler(timers.OnCountdownTick);
				// Raised before the dialog opens, so the form can already show the result panel
				// when the stored status counts as success.
				RaiseLicenseChecked(_licenseInfo, LicenseStorage.GetStatusText(_licenseInfo.Status));
				timers.FadeTimer.Start();
				timers.CountdownTimer.Start();
				// ShowDialog blocks until the form closes. Its message loop keeps the WinForms
				// timers ticking in the meantime.
				_form.ShowDialog();
				System.Windows.Forms.Timer fadeTimer = timers.FadeTimer;
				if (fadeTimer != null)
				{
					fadeTimer.Dispose();
				}
				System.Windows.Forms.Timer countdownTimer = timers.CountdownTimer;
				if (countdownTimer != null)
				{
					countdownTimer.Dispose();
				}
			}
			finally
			{
				// The closed form stops listening, so later responses reach only the next form.
				LicenseChecked -= new LicenseCheckedHandler(form.OnLicenseChecked);
				LicenseValidated -= new LicenseValidatedHandler(form.OnLicenseValidated);
				LicenseDeactivated -= new LicenseDeactivatedHandler(form.OnLicenseDeactivated);
				LicenseActivated -= new LicenseActivatedHandler(form.OnLicenseActivated);
				if (form != null)
				{
					form.Dispose();
				}
			}
			// Restarting after the form closes measures the next reminder from that moment.
			// Clearing _form lets OnReminderElapsed show a new one.
			_reminderTimer.Restart();
			_form = null;
			if (!manual)
			{
				_reminderCount++;
			}
		}

		/// <summary>
		/// Argument a is the response body and b is the client's result code. Transport codes pass
		/// through as the result text, and the body is only examined when b is ResultError. For
		/// example, an error body containing "404 Not Found" yields ResultNotFound without being
		/// parsed.
		/// </summary>
		private void OnResponseReceived(string a, string b)
		{
			string text = b;
			bool parse = false;
			if (b == LicenseConstants.ResultNoInternet)
			{
				text = LicenseConstants.ResultNoInternet;
			}
			else if (b == LicenseConstants.ResultTimeout)
			{
				text = LicenseConstants.ResultTimeout;
			}
			else if (b == LicenseConstants.ResultError)
			{
				text = LicenseConstants.ResultUnknownError;
				if (!string.IsNullOrEmpty(a))
				{
					if (a.Contains("404 Not Found"))
					{
						text = LicenseConstants.ResultNotFound;
					}
					else if (a.Contains("DNS_PROBE_STARTED") || a.Contains("DNS_PROBE_FINISHED_NXDOMAIN") || a.Contains("Navigation to the webpage was cancelled"))
					{
						text = LicenseConstants.ResultServerUnreachable;
					}
					else if (a.Contains("DNS_PROBE_FINISHED_NO_INTERNET"))
					{
						text = LicenseConstants.ResultNoInternet;
					}
					else
					{
						// Only an error body with none of the known markers is treated as a server
						// reply; text stays ResultUnknownError if parsing fails.
						parse = true;
					}
				}
			}
			// The JSON "response" field is decrypted with Settings.EncryptionKey and parsed, and
			// its Status becomes the result text. Any exception is swallowed, so a malformed reply
			// reports ResultUnknownError and leaves the license unchanged.
			if (parse && a.Contains("response"))
			{
				try
				{
					JsonValue jsonValue = JsonValue.Parse(a);
					jsonValue = jsonValue["response"];
					string decrypted = LicenseCrypto.Decrypt(jsonValue.AsString, Settings.EncryptionKey);
					if (!string.IsNullOrEmpty(decrypted))
					{
						LicenseResponse response = LicenseResponse.Parse(decrypted);
						text = response.Status;
						// A validation reply carries no new license: the current one is reset to
						// default only when the status is an error. Other replies carry an
						// encrypted license that replaces _licenseInfo.
						if (Settings.State == LicenseConstants.StateValidating)
						{
							if (response.Status == LicenseConstants.ResultError)
							{
								_licenseInfo = LicenseInfo.CreateDefault();
							}
						}
						else
						{
							response.License = LicenseCrypto.Decrypt(response.License, Settings.EncryptionKey);
							_licenseInfo = LicenseInfo.Deserialize(response.License);
						}
						// A licensed result lets an open form close immediately, because
						// OnFormClosing compares elapsed seconds with 0.
						if (_licenseInfo.Status == LicenseConstants.StatusLicensed)
						{
							_closeDelay = 0;
						}
						// Licensed and trial licenses persist. Any other status removes the stored
						// license, so the next LoadLicense yields the default.
						if (_licenseInfo.Status == LicenseConstants.StatusLicensed || _licenseInfo.Status == LicenseConstants.StatusTrial)
						{
							LicenseStorage.Save(this, response.License);
						}
						else
						{
							LicenseStorage.Delete(this);
						}
					}
				}
				catch
				{
				}
			}
			// The event is chosen by the State set when the request was sent. Handlers run before
			// State returns to idle, so a handler that starts a new request there is ignored.
			if (Settings.State == LicenseConstants.StateActivating)
			{
				RaiseLicenseActivated(_licenseInfo, text);
			}
			else if (Settings.State == LicenseConstants.StateDeactivating)
			{
				RaiseLicenseDeactivated(_licenseInfo, text);
			}
			else if (Settings.State == LicenseConstants.StateChecking)
			{
				RaiseLicenseChecked(_licenseInfo, text);
			}
			else if (Settings.State == LicenseConstants.StateValidating)
			{
				RaiseLicenseValidated(text);
			}
			Settings.State = LicenseConstants.StateIdle;
		}

		/// <summary>
		/// Builds the device, date and request-type fields. The request type mirrors the current
		/// State, and any state other than activating, validating or deactivating is sent as a
		/// check. The whole JSON is encrypted with Settings.EncryptionKey before posting.
		/// </summary>
		private string CreateRequest(string a, string b)
		{
			DWrapRequest request = default(DWrapRequest);
			request.LicenseEngineVersion = Settings.Version;
			request.deviceId = MachineInfo.GetMachineId();
			request.machineName = MachineInfo.GetOperatingSystem();
			DateTime now = DateTime.Now;
			request.localDate = now.ToString(LicenseConstants.DateFormat);
			if (Settings.State == LicenseConstants.StateActivating)
			{
				request.request = LicenseConstants.StateActivating;
			}
			else if (Settings.State == LicenseConstants.StateValidating)
			{
				request.request = LicenseConstants.StateValidating;
			}
			else if (Settings.State == LicenseConstants.StateDeactivating)
			{
				request.request = LicenseConstants.StateDeactivating;
			}
			else
			{
				request.request = LicenseConstants.StateChecking;
			}
			request.productTypeId = Settings.ProductCode;
			// The key is lowercased, so keys differing only in case send the same value. A null
			// key throws here.
			request.licenseKey = a.ToLower();
			request.email = b;
			now = DateTime.Now;
			request.localDateTime = now.ToString();
			return LicenseCrypto.Encrypt(request.ToJson(), Settings.EncryptionKey);
		}

		/// <summary>
		/// The first tick after construction switches the interval from one second to
		/// ReminderInterval. A form is shown only while the reminder count is below the maximum,
		/// the license is not licensed and no form is open.
		/// </summary>
		private void OnReminderElapsed(object a, EventArgs b)
		{
			if (_reminderCount < Settings.MaxReminders && _licenseInfo.Status != LicenseConstants.StatusLicensed && _form == null)
			{
				_reminderTimer.Interval = Settings.ReminderInterval;
				ShowLicenseForm(false);
			}
		}

		/// <summary>
		/// With a close delay of 5, a close at 3 elapsed seconds is cancelled and one at 5 is
		/// allowed. A delay of -1 or 0 never cancels.
		/// </summary>
		private void OnFormClosing(object a, FormClosingEventArgs b)
		{
			b.Cancel = _elapsedSeconds < _closeDelay;
		}

		/// <summary>
		/// A borderless modal window holding two docked panels. License events decide whether the
		/// activation panel or the result panel is in front.
		/// </summary>
		private class LicenseForm : Form
		{
			/// <summary>
			/// Values passed to DwmSetWindowAttribute to ask the window manager for rounded window
			/// corners.
			/// </summary>
			public enum DwmWindowAttribute
			{
				DWMWA_WINDOW_CORNER_PREFERENCE = 33
			}

			public enum DwmWindowCornerPreference
			{
				DWMWCP_DEFAULT = 0,
				DWMWCP_DONOTROUND = 1,
				DWMWCP_ROUND = 2,
				DWMWCP_ROUNDSMALL = 3
			}

			private System.ComponentModel.IContainer components;

			private ActivatorControl _mainPanel;

			private ActivationSuccessControl _resultPanel;

			private string _closeText = string.Empty;

			public LicenseSettings Settings;

			[DllImport("dwmapi.dll", EntryPoint = "DwmSetWindowAttribute", CharSet = CharSet.Unicode, SetLastError = true)]
			private static extern long DwmSetWindowAttribute(IntPtr hwnd, DwmWindowAttribute attribute, ref DwmWindowCornerPreference preference, uint size);

			protected override void Dispose(bool disposing)
			{
				if (disposing && components != null)
				{
					components.Dispose();
				}
				base.Dispose(disposing);
			}

			private void InitializeComponent()
			{
				SuspendLayout();
				AutoScaleDimensions = new SizeF(6f, 13f);
				AutoScaleMode = AutoScaleMode.Font;
				BackColor = Color.Gray;
				ClientSize = new Size(404, 564);
				FormBorderStyle = FormBorderStyle.None;
				Name = "LicensingForm";
				Padding = new Padding(1);
				Text = "Guna UI";
				ResumeLayout(false);
			}

			/// <summary>
			/// Reading Handle creates the window so the corner preference can be applied at once.
			/// The size argument 4 is the byte size of the int-backed enum.
			/// </summary>
			public LicenseForm()
			{
				InitializeComponent();
				DwmWindowAttribute attribute = DwmWindowAttribute.DWMWA_WINDOW_CORNER_PREFERENCE;
				DwmWindowCornerPreference preference = DwmWindowCornerPreference.DWMWCP_ROUND;
				DwmSetWindowAttribute(Handle, attribute, ref preference, 4u);
			}

			/// <summary>
			/// Needs Settings to be assigned first, as ShowLicenseForm does. The result panel is
			/// added before the main panel and the main panel is brought to front, so the
			/// activation panel shows initially. ShowMainPanel lets the panels switch back to it.
			/// </summary>
			public void InitializePanels()
			{
				Settings.ShowMainPanel = new ShowMainPanelCallback(BringMainPanelToFront);
				_mainPanel = new ActivatorControl(Settings)
				{
					Dock = DockStyle.Fill
				};
				_resultPanel = new ActivationSuccessControl(Settings)
				{
					Dock = DockStyle.Fill
				};
				Controls.Add(_resultPanel);
				Controls.Add(_mainPanel);
				_mainPanel.BringToFront();
			}

			/// <summary>
			/// Success and already-active results fill the result panel. Any other result returns
			/// to the activation panel.
			/// </summary>
			public void OnLicenseChecked(LicenseInfo a, string b)
			{
				if (b == LicenseConstants.ResultSuccess || b == LicenseConstants.ResultAlreadyActive)
				{
					_resultPanel.SetData(a, b);
				}
				else
				{
					_mainPanel.BringToFront();
				}
			}

			/// <summary>
			/// Validation results are shown with the DeactivationErrors message pairs, and an error
			/// result returns to the activation panel. Results not listed here change nothing.
			/// </summary>
			public void OnLicenseValidated(string a)
			{
				if (a == LicenseConstants.ResultError)
				{
					_mainPanel.BringToFront();
				}
				else if (a == LicenseConstants.ResultCancelled)
				{
					Guna.UI2.WinForms.Licensing.UIMessageBox.ShowMessage(this, Guna.UI2.Properties.LicenseMessages.DeactivationErrors.Failed[0], Guna.UI2.Properties.LicenseMessages.DeactivationErrors.Failed[1]);
				}
				else if (a == LicenseConstants.ResultServerUnreachable)
				{
					Guna.UI2.WinForms.Licensing.UIMessageBox.ShowMessage(this, Guna.UI2.Properties.LicenseMessages.DeactivationErrors.ServerError[0], Guna.UI2.Properties.LicenseMessages.DeactivationErrors.ServerError[1]);
				}
				else if (a == LicenseConstants.ResultNoInternet)
				{
					Guna.UI2.WinForms.Licensing.UIMessageBox.ShowMessage(this, Guna.UI2.Properties.LicenseMessages.DeactivationErrors.NoInternet[0], Guna.UI2.Properties.LicenseMessages.DeactivationErrors.NoInternet[1]);
				}
				else if (a == LicenseConstants.ResultNotFound)
				{
					Guna.UI2.WinForms.Licensing.UIMessageBox.ShowMessage(this, Guna.UI2.Properties.LicenseMessages.DeactivationErrors.ServerNotFound[0], Guna.UI2.Properties.LicenseMessages.DeactivationErrors.ServerNotFound[1]);
				}
				else if (a == LicenseConstants.ResultTimeout)
				{
					Guna.UI2.WinForms.Licensing.UIMessageBox.ShowMessage(this, Guna.UI2.Properties.LicenseMessages.DeactivationErrors.Timeout[0], Guna.UI2.Properties.LicenseMessages.DeactivationErrors.Timeout[1]);
				}
			}

			/// <summary>
			/// Success and already-active fill the result panel. Each listed failure passes both
			/// entries of its LicenseKeyErrors pair to UIMessageBox, and unlisted results show
			/// nothing.
			/// </summary>
			public void OnLicenseDeactivated(LicenseInfo a, string b)
			{
				if (b == LicenseConstants.ResultSuccess || b == LicenseConstants.ResultAlreadyActive)
				{
					_resultPanel.SetData(a, b);
				}
				else if (b == LicenseConstants.ResultBlocked)
				{
					Guna.UI2.WinForms.Licensing.UIMessageBox.ShowMessage(this, Guna.UI2.Properties.LicenseMessages.LicenseKeyErrors.Blocked[0], Guna.UI2.Properties.LicenseMessages.LicenseKeyErrors.Blocked[1]);
				}
				else if (b == LicenseConstants.ResultUnknownError)
				{
					Guna.UI2.WinForms.Licensing.UIMessageBox.ShowMessage(this, Guna.UI2.Properties.LicenseMessages.LicenseKeyErrors.Invalid[0], Guna.UI2.Properties.LicenseMessages.LicenseKeyErrors.Invalid[1]);
				}
				else if (b == LicenseConstants.ResultExpired)
				{
					Guna.UI2.WinForms.Licensing.UIMessageBox.ShowMessage(this, Guna.UI2.Properties.LicenseMessages.LicenseKeyErrors.MaximumReached[0], Guna.UI2.Properties.LicenseMessages.LicenseKeyErrors.MaximumReached[1]);
				}
				else if (b == LicenseConstants.ResultMismatch)
				{
					Guna.UI2.WinForms.Licensing.UIMessageBox.ShowMessage(this, Guna.UI2.Properties.LicenseMessages.LicenseKeyErrors.NotFound[0], Guna.UI2.Properties.LicenseMessages.LicenseKeyErrors.NotFound[1]);
				}
				else if (b == LicenseConstants.ResultServerUnreachable)
				{
					Guna.UI2.WinForms.Licensing.UIMessageBox.ShowMessage(this, Guna.UI2.Properties.LicenseMessages.LicenseKeyErrors.ServerError[0], Guna.UI2.Properties.LicenseMessages.LicenseKeyErrors.ServerError[1]);
				}
				else if (b == LicenseConstants.ResultNoInternet)
				{
					Guna.UI2.WinForms.Licensing.UIMessageBox.ShowMessage(this, Guna.UI2.Properties.LicenseMessages.LicenseKeyErrors.NoInternet[0], Guna.UI2.Properties.LicenseMessages.LicenseKeyErrors.NoInternet[1]);
				}
				else if (b == LicenseConstants.ResultNotFound)
				{
					Guna.UI2.WinForms.Licensing.UIMessageBox.ShowMessage(this, Guna.UI2.Properties.LicenseMessages.LicenseKeyErrors.ServerNotFound[0], Guna.UI2.Properties.LicenseMessages.LicenseKeyErrors.ServerNotFound[1]);
				}
				else if (b == LicenseConstants.ResultTimeout)
				{
					Guna.UI2.WinForms.Licensing.UIMessageBox.ShowMessage(this, Guna.UI2.Properties.LicenseMessages.LicenseKeyErrors.Timeout[0], Guna.UI2.Properties.LicenseMessages.LicenseKeyErrors.Timeout[1]);
				}
			}

			/// <summary>
			/// Same mapping as the deactivation handler, but using the ActivationErrors message
			/// pairs.
			/// </summary>
			public void OnLicenseActivated(LicenseInfo a, string b)
			{
				if (b == LicenseConstants.ResultSuccess || b == LicenseConstants.ResultAlreadyActive)
				{
					_resultPanel.SetData(a, b);
				}
				else if (b == LicenseConstants.ResultBlocked)
				{
					Guna.UI2.WinForms.Licensing.UIMessageBox.ShowMessage(this, Guna.UI2.Properties.LicenseMessages.ActivationErrors.Blocked[0], Guna.UI2.Properties.LicenseMessages.ActivationErrors.Blocked[1]);
				}
				else if (b == LicenseConstants.ResultUnknownError)
				{
					Guna.UI2.WinForms.Licensing.UIMessageBox.ShowMessage(this, Guna.UI2.Properties.LicenseMessages.ActivationErrors.Invalid[0], Guna.UI2.Properties.LicenseMessages.ActivationErrors.Invalid[1]);
				}
				else if (b == LicenseConstants.ResultExpired)
				{
					Guna.UI2.WinForms.Licensing.UIMessageBox.ShowMessage(this, Guna.UI2.Properties.LicenseMessages.ActivationErrors.MaximumReached[0], Guna.UI2.Properties.LicenseMessages.ActivationErrors.MaximumReached[1]);
				}
				else if (b == LicenseConstants.ResultMismatch)
				{
					Guna.UI2.WinForms.Licensing.UIMessageBox.ShowMessage(this, Guna.UI2.Properties.LicenseMessages.ActivationErrors.NotFound[0], Guna.UI2.Properties.LicenseMessages.ActivationErrors.NotFound[1]);
				}
				else if (b == LicenseConstants.ResultServerUnreachable)
				{
					Guna.UI2.WinForms.Licensing.UIMessageBox.ShowMessage(this, Guna.UI2.Properties.LicenseMessages.ActivationErrors.ServerError[0], Guna.UI2.Properties.LicenseMessages.ActivationErrors.ServerError[1]);
				}
				else if (b == LicenseConstants.ResultNoInternet)
				{
					Guna.UI2.WinForms.Licensing.UIMessageBox.ShowMessage(this, Guna.UI2.Properties.LicenseMessages.ActivationErrors.NoInternet[0], Guna.UI2.Properties.LicenseMessages.ActivationErrors.NoInternet[1]);
				}
				else if (b == LicenseConstants.ResultNotFound)
				{
					Guna.UI2.WinForms.Licensing.UIMessageBox.ShowMessage(this, Guna.UI2.Properties.LicenseMessages.ActivationErrors.ServerNotFound[0], Guna.UI2.Properties.LicenseMessages.ActivationErrors.ServerNotFound[1]);
				}
				else if (b == LicenseConstants.ResultTimeout)
				{
					Guna.UI2.WinForms.Licensing.UIMessageBox.ShowMessage(this, Guna.UI2.Properties.LicenseMessages.ActivationErrors.Timeout[0], Guna.UI2.Properties.LicenseMessages.ActivationErrors.Timeout[1]);
				}
			}

			public void BringMainPanelToFront()
			{
				_mainPanel.BringToFront();
			}

			/// <summary>
			/// Argument a is elapsed seconds and b is the close delay. With a=3 and b=10 the text
			/// reads "Can be closed after 7 second(s)." Once a reaches b, or at once when b is -1,
			/// both panels get the fixed text and the closable flag.
			/// </summary>
			public void UpdateCountdown(int a, int b)
			{
				if (a < b)
				{
					_closeText = "Can be closed after " + (b - a).ToString() + " second(s).";
				}
				else
				{
					_closeText = "Guna Framework";
				}
				_resultPanel.SetHeader(_closeText, a >= b);
				_mainPanel.SetProgress(_closeText, a >= b);
			}
		}

		/// <summary>
		/// Stays ticking until the license is licensed, no request is pending and a connection
		/// exists. Disposing the timer then stops any further checks.
		/// </summary>
		private sealed class RecheckState
		{
			public System.Windows.Forms.Timer RecheckTimer;

			public LicenseEngine Engine;

			internal void OnRecheckTick(object a, EventArgs b)
			{
				if (Engine._licenseInfo.Status == LicenseConstants.StatusLicensed && Engine.Settings.State == LicenseConstants.StateIdle && WebConnection.IsConnected)
				{
					Engine.Check(Engine._licenseInfo.Key, Engine._licenseInfo.Email);
					System.Windows.Forms.Timer t = RecheckTimer;
					if (t != null)
					{
						t.Dispose();
					}
				}
			}
		}

		/// <summary>
		/// Both callbacks read the engine's _form, so these timers are only valid while the dialog
		/// is open. ShowLicenseForm disposes them after ShowDialog returns.
		/// </summary>
		private sealed class FormTimers
		{
			public System.Windows.Forms.Timer FadeTimer;

			public System.Windows.Forms.Timer CountdownTimer;

			public LicenseEngine Engine;

			/// <summary>
			/// Starting from 0, the opacity climbs in 0.1 steps every 40 ms and the fade stops once
			/// it reaches 0.9 or more, after about ten ticks.
			/// </summary>
			internal void OnFadeTick(object a, EventArgs b)
			{
				if (Engine._form.Opacity < 0.9)
				{
					Engine._form.Opacity += 0.1;
				}
				else
				{
					FadeTimer.Stop();
				}
			}

			/// <summary>
			/// Stops one tick after elapsed reaches the delay, so the final "closable" text is
			/// drawn. With a delay of 3 it ticks at 1, 2, 3 and 4, then stops. With -1 it stops
			/// after the first tick.
			/// </summary>
			internal void OnCountdownTick(object a, EventArgs b)
			{
				Engine._elapsedSeconds = Engine._elapsedSeconds + 1;
				Engine._form.UpdateCountdown(Engine._elapsedSeconds, Engine._closeDelay);
				if (Engine._elapsedSeconds > Engine._closeDelay)
				{
					CountdownTimer.Stop();
				}
			}
		}
	}
}
