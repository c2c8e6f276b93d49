/// <summary>
/// Lazily builds a license engine from fixed product, server and timing settings, caches it in a
/// static field and returns that cached instance on each later read of Manager.
/// </summary>
internal static class LicenseProvider
{
	private static Guna.UI2.Licensing.LicenseEngine _manager;

	internal static Guna.UI2.Licensing.LicenseEngine Manager
	{
		get
		{
			// Construction happens only on first access, when the field is still null; later reads
			// skip to the return.
			if (_manager == null)
			{
				_manager = new Guna.UI2.Licensing.LicenseEngine(new LicenseSettings
				{
					IsEnabled = true,
					ProductId = "Guna.UI2",
					ProductNumber = "1",
					ApiVersion = "v6.0",
					OwnerName = "sample-owner",
					ServerUrl = "https://vendor.example/api/licensing.php",
					FrameworkName = "Guna Framework",
					CompanyName = "Guna",
					CheckInterval = 10,
					ReminderDays = 5,
					GraceDays = 20,
					LicensingFormName = "GunaLicensingForm",
					StudentFormName = "GunaStudentForm",
					ProductTitle = "Guna UI WinForms",
					ProductShortName = "Guna UI",
					VersionText = "v2.0.3.3",
					HomeUrl = "https://vendor.example/",
					PricingUrl = "https://vendor.example/pricing/",
					SupportUrl = "https://vendor.example/"
				});
			}
			return _manager;
		}
	}
}
