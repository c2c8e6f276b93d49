using System.Drawing;

internal class LicenseSettings
{
	private string _productId;

	private string _productNumber;

	private string _apiVersion;

	private string _ownerName;

	private string _serverUrl;

	private string _frameworkName;

	private string _companyName;

	private int _checkInterval;

	private bool _isEnabled;

	private string _licensingFormName;

	private string _studentFormName;

	private string _alternateFormName;

	private string _productTitle;

	private string _versionText;

	private string _productShortName;

	private string _homeUrl;

	private string _pricingUrl;

	private string _supportUrl;

	private int _reminderDays;

	private int _graceDays;

	public string ProductId
	{
		get
		{
			return _productId;
		}
		set
		{
			_productId = value;
		}
	}

	public string ProductNumber
	{
		get
		{
			return _productNumber;
		}
		set
		{
			_productNumber = value;
		}
	}

	public string ApiVersion
	{
		get
		{
			return _apiVersion;
		}
		set
		{
			_apiVersion = value;
		}
	}

	public string OwnerName
	{
		get
		{
			return _ownerName;
		}
		set
		{
			_ownerName = value;
		}
	}

	public string ServerUrl
	{
		get
		{
			return _serverUrl;
		}
		set
		{
			_serverUrl = value;
		}
	}

	public string FrameworkName
	{
		get
		{
			return _frameworkName;
		}
		set
		{
			_frameworkName = value;
		}
	}

	public string CompanyName
	{
		get
		{
			return _companyName;
		}
		set
		{
			_companyName = value;
		}
	}

	public int CheckInterval
	{
		get
		{
			return _checkInterval;
		}
		set
		{
			_checkInterval = value;
		}
	}

	public bool IsEnabled
	{
		get
		{
			return _isEnabled;
		}
		set
		{
			_isEnabled = value;
		}
	}

	public string LicensingFormName
	{
		get
		{
			return _licensingFormName;
		}
		set
		{
			_licensingFormName = value;
		}
	}

	public string StudentFormName
	{
		get
		{
			return _studentFormName;
		}
		set
		{
			_studentFormName = value;
		}
	}

	public string AlternateFormName
	{
		get
		{
			return _alternateFormName;
		}
		set
		{
			_alternateFormName = value;
		}
	}

	public string ProductTitle
	{
		get
		{
			return _productTitle;
		}
		set
		{
			_productTitle = value;
		}
	}

	public string VersionText
	{
		get
		{
			return _versionText;
		}
		set
		{
			_versionText = value;
		}
	}

	public string ProductShortName
	{
		get
		{
			return _productShortName;
		}
		set
		{
			_productShortName = value;
		}
	}

	internal string HomeUrl
	{
		get
		{
			return _homeUrl;
		}
		set
		{
			_homeUrl = value;
		}
	}

	internal string PricingUrl
	{
		get
		{
			return _pricingUrl;
		}
		set
		{
			_pricingUrl = value;
		}
	}

	internal string SupportUrl
	{
		get
		{
			return _supportUrl;
		}
		set
		{
			_supportUrl = value;
		}
	}

	internal int ReminderDays
	{
		get
		{
			return _reminderDays;
		}
		set
		{
			_reminderDays = value;
		}
	}

	internal int GraceDays
	{
		get
		{
			return _graceDays;
		}
		set
		{
			_graceDays = value;
		}
	}

	// Members the licence engine and its panels use. Where LicenseProvider already sets a value
	// under another name, the member reads and writes that same value.

	private Color _panelColor = Color.White;

	private Color _borderColor = Color.FromArgb(240, 240, 240);

	private Color _borderColor2 = Color.Fuchsia;

	/// <summary>
	/// The engine's state (LicenseConstants.State*): one request at a time runs from idle.
	/// </summary>
	public string State { get; set; }

	public ActivateCallback ActivateHandler { get; set; }

	public ValidateCallback ValidateHandler { get; set; }

	public DeactivateCallback DeactivateHandler { get; set; }

	public ShowMainPanelCallback ShowMainPanel { get; set; }

	public string ProductName { get => _productTitle; set => _productTitle = value; }

	public string ProductVersion { get => _versionText; set => _versionText = value; }

	/// <summary>
	/// The licence engine's version, sent with each request.
	/// </summary>
	public string Version { get => _apiVersion; set => _apiVersion = value; }

	public string ProductCode { get => _productNumber; set => _productNumber = value; }

	public string EncryptionKey { get => _ownerName; set => _ownerName = value; }

	public string FormNamePrefix { get => _licensingFormName; set => _licensingFormName = value; }

	public int MaxReminders { get => _reminderDays; set => _reminderDays = value; }

	/// <summary>
	/// Seconds before the reminder dialog may be closed.
	/// </summary>
	public int CloseDelay { get => _checkInterval; set => _checkInterval = value; }

	/// <summary>
	/// Seconds from one reminder's closing to the next.
	/// </summary>
	public int ReminderInterval { get => _checkInterval; set => _checkInterval = value; }

	public string WebsiteUrl { get => _homeUrl; set => _homeUrl = value; }

	public string PrivacyUrl { get => _pricingUrl; set => _pricingUrl = value; }

	public Color PanelColor { get => _panelColor; set => _panelColor = value; }

	public Color BorderColor { get => _borderColor; set => _borderColor = value; }

	public Color BorderColor2 { get => _borderColor2; set => _borderColor2 = value; }
}
