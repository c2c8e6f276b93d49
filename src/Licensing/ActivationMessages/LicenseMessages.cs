/*
 * Holds fixed user-facing text for license activation and deactivation outcomes, grouped into
 * three nested classes of static two-element string arrays. Each array pairs a short title at
 * index 0 with a longer explanation at index 1, so a caller picks the entry for an outcome and
 * shows both parts. Nothing here chooses an entry or formats text; that choice lies with whatever
 * code reads these fields.
 */
namespace Licensing.ActivationMessages
{
    /// <summary>
    /// Serves only as a container: it has no members of its own besides the three nested message
    /// groups, and nothing here creates an instance.
    /// </summary>
    internal sealed class LicenseMessages
    {
        /// <summary>
        /// Eight activation outcomes: blocked key, invalid key, activation limit reached, key not
        /// found, server error, no connection, a server error with a code to quote, and timeout.
        /// </summary>
        internal sealed class ProviderActivationMessages
        {
            /// <summary>
            /// Fields are static and not readonly, and each holds one shared array, so assigning to
            /// a field or to one of its elements changes the text for every later reader in the
            /// process.
            /// </summary>
            internal static string[] LicenseBlockedMessage = new string[]{"License Is Blocked", "Your license key is blocked and you cannot proceed with activation. If you think that this is an error please contact us for assistance."};

            internal static string[] LicenseInvalidMessage = new string[]{"License Is Invalid", "Your license key is invalid. Please verify your key for accuracy and refer to the email you received when you purchased the license key."};

            internal static string[] ActivationLimitMessage = new string[]{"Activation Maximum Reached", "You have reached your license key activation maximum. If you think that this is an error, please contact us for immediate assistance."};

            internal static string[] LicenseNotFoundMessage = new string[]{"License Not Found", "The licensing server cannot find your license key. Please verify that you have provided an accurate license key. Refer to the email you received."};

            /// <summary>
            /// The title 'Activation Server Error' also appears on ActionServerErrorMessage, so the
            /// title alone does not tell these two entries apart; only the body text does.
            /// </summary>
            internal static string[] ActivationServerErrorMessage = new string[]{"Activation Server Error", "The activation server has encountered an error. Please verify that you have stable internet connection or contact us for immediate assistance."};

            internal static string[] NoInternetMessage = new string[]{"No Internet Connection", "It looks like you are not connected to the internet. Please verify that you have a stable and working internet connection and try again."};

            /// <summary>
            /// Unlike the entry above, this body asks the user to quote a fixed code string, which
            /// support would match against exactly as written here.
            /// </summary>
            internal static string[] ActionServerErrorMessage = new string[]{"Action Server Error", "The activation server has encountered an error. Please ensure your internet is stable. If not resolved, contact us with this code '404_Not_Found'."};

            internal static string[] ActivationTimeoutMessage = new string[]{"Activation Timeout", "Your activation window period has timed out. Please verify that your internet connection is stable and working to activate your license key."};
        }

        /// <summary>
        /// Another wording of the same eight outcomes as ProviderActivationMessages, in the same
        /// order, so each entry here has a counterpart there with the same meaning and the same
        /// title for the server-error cases.
        /// </summary>
        internal sealed class AlternateActivationMessages
        {
            internal static string[] LicenseKeyBlockedMessage = new string[]{"License Key Blocked", "Your license key has been blocked. Please contact us for assistance or report tous if you think that this is an error."};

            internal static string[] InvalidLicenseKeyMessage = new string[]{"Invalid License Key", "The license key is invalid. Please verify that you have entered a correct license key. You may refer to the email you received."};

            internal static string[] MaximumActivationMessage = new string[]{"Maximum Activation Reached", "You have reached the maximum number of allowed activations. If you think that this is an error, please contact us."};

            internal static string[] LicenseKeyNotFoundMessage = new string[]{"License Not Found", "The license key cannot be found. Please verify your license key for accuracy and refer to the email you received on purchase."};

            internal static string[] ActivationServerResponseMessage = new string[]{"Activation Server Error", "The activation server has responded with an activation error. Please ensure you have stable connection and try again."};

            internal static string[] NoInternetConnectionMessage = new string[]{"No Internet Connection", "It looks like you are not connected to the internet. Please connect to the internet and activate your premium license key."};

            /// <summary>
            /// Shares its title with ActivationServerResponseMessage; only the body names the 404
            /// response and gives the code to quote.
            /// </summary>
            internal static string[] ActivationServerNotFoundMessage = new string[]{"Activation Server Error", "The activation server has responded with a 404 Not Found error. Please report this error to us and quote '404_Not_Found_Error'."};

            internal static string[] ActivationWindowTimeoutMessage = new string[]{"Activation Timeout", "Your activation window has timed out. Please ensure that you have stable internet connection and activate your license key."};
        }

        /// <summary>
        /// Five deactivation outcomes with their own titles; there are no blocked, invalid or limit
        /// entries here, so those outcomes have no deactivation-specific text in this class.
        /// </summary>
        internal sealed class DeactivationMessages
        {
            internal static string[] DeactivationFailedMessage = new string[]{"Deactivation Failed", "Your license key activation request has failed. Please verify that you have provided a correct license key and try again..."};

            internal static string[] DeactivationServerErrorMessage = new string[]{"Deactivation Server Error", "Your have encountered a DNS server issue. Please ensure that you have full internet access and try again or contact us for help."};

            internal static string[] NoInternetAccessMessage = new string[]{"No Internet Connection", "It looks like you do not have internet access or your connection is too weak. Please verify that you have full internet access."};

            internal static string[] ServerNotFoundMessage = new string[]{"404 Not Found Error", "Activation server could not be found. Please report to us with this error code '404_Server_Not_Found' for help with your activation."};

            /// <summary>
            /// This title is unique within the group, while 'No Internet Connection' on
            /// NoInternetAccessMessage repeats a title used in both activation groups.
            /// </summary>
            internal static string[] DeactivationTimeoutMessage = new string[]{"Deactivation Request Timeout", "Your activation window period has timed out. Please retry your activation and ensure that your internet connection is stable."};
        }
    }
}
