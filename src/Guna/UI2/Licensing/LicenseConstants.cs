/// <summary>
/// The strings the licence engine, its panels and the licence server exchange: engine states,
/// licence statuses, request results and the date format. All values are distinct.
/// </summary>
internal static class LicenseConstants
{
    public const string StateIdle = "idle";
    public const string StateActivating = "activate";
    public const string StateDeactivating = "deactivate";
    public const string StateValidating = "validate";
    public const string StateChecking = "check";

    public const string StatusLicensed = "Licensed";
    public const string StatusTrial = "Trial";
    public const string StatusTrialExpired = "Trial Expired";
    public const string StatusBlocked = "Blocked";
    public const string StatusRevoked = "Revoked";
    public const string StatusUnlicensed = "Unlicensed";

    public const string ResultSuccess = "success";
    public const string ResultAlreadyActive = "already_active";
    public const string ResultError = "error";
    public const string ResultUnknownError = "unknown_error";
    public const string ResultNotFound = "not_found";
    public const string ResultServerUnreachable = "server_unreachable";
    public const string ResultNoInternet = "no_internet";
    public const string ResultTimeout = "timeout";
    public const string ResultCancelled = "cancelled";
    public const string ResultBlocked = "license_blocked";
    public const string ResultExpired = "license_expired";
    public const string ResultMismatch = "license_mismatch";

    public const string DateFormat = "yyyy-MM-dd";
}

internal delegate void ActivateCallback(string licenseKey, string email);

internal delegate void ValidateCallback();

internal delegate void DeactivateCallback(string licenseKey);

internal delegate void ShowMainPanelCallback();

internal delegate void LicenseCheckedHandler(LicenseInfo info, string result);

internal delegate void LicenseValidatedHandler(string result);

internal delegate void LicenseDeactivatedHandler(LicenseInfo info, string result);

internal delegate void LicenseActivatedHandler(LicenseInfo info, string result);
