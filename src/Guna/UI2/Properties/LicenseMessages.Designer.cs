namespace Guna.UI2.Properties {
    using System;
    
    
    /// <summary>
    ///   Title and message pairs shown for licence activation and deactivation failures.
    /// </summary>
    internal sealed class LicenseMessages {
        
        internal sealed class ActivationErrors {
            
            static ActivationErrors() {
                Blocked = new string[] {
                        "License Is Blocked",
                        "Your license key is blocked and you cannot proceed with activation. If you think that this is an error " +
                            "please contact us for assistance."};
                Invalid = new string[] {
                        "License Is Invalid",
                        "Your license key is invalid. Please verify your key for accuracy and refer to the email you received whe" +
                            "n you purchased the license key."};
                MaximumReached = new string[] {
                        "Activation Maximum Reached",
                        "You have reached your license key activation maximum. If you think that this is an error, please contact" +
                            " us for immediate assistance."};
                NotFound = new string[] {
                        "License Not Found",
                        "The licensing server cannot find your license key. Please verify that you have provided an accurate lice" +
                            "nse key. Refer to the email you received."};
                ServerError = new string[] {
                        "Activation Server Error",
                        "The activation server has encountered an error. Please verify that you have stable internet connection o" +
                            "r contact us for immediate assistance."};
                NoInternet = new string[] {
                        "No Internet Connection",
                        "It looks like you are not connected to the internet. Please verify that you have a stable and working in" +
                            "ternet connection and try again."};
                ServerNotFound = new string[] {
                        "Action Server Error",
                        "The activation server has encountered an error. Please ensure your internet is stable. If not resolved, " +
                            "contact us with this code \'404_Not_Found\'."};
                Timeout = new string[] {
                        "Activation Timeout",
                        "Your activation window period has timed out. Please verify that your internet connection is stable and w" +
                            "orking to activate your license key."};
            }
            
            internal static string[] Blocked;
            
            internal static string[] Invalid;
            
            internal static string[] MaximumReached;
            
            internal static string[] NotFound;
            
            internal static string[] ServerError;
            
            internal static string[] NoInternet;
            
            internal static string[] ServerNotFound;
            
            internal static string[] Timeout;
        }
        
        internal sealed class LicenseKeyErrors {
            
            static LicenseKeyErrors() {
                Blocked = new string[] {
                        "License Key Blocked",
                        "Your license key has been blocked. Please contact us for assistance or report tous if you think that thi" +
                            "s is an error."};
                Invalid = new string[] {
                        "Invalid License Key",
                        "The license key is invalid. Please verify that you have entered a correct license key. You may refer to t" +
                            "he email you received."};
                MaximumReached = new string[] {
                        "Maximum Activation Reached",
                        "You have reached the maximum number of allowed activations. If you think that this is an error, please c" +
                            "ontact us."};
                NotFound = new string[] {
                        "License Not Found",
                        "The license key cannot be found. Please verify your license key for accuracy and refer to the email you " +
                            "received on purchase."};
                ServerError = new string[] {
                        "Activation Server Error",
                        "The activation server has responded with an activation error. Please ensure you have stable connection a" +
                            "nd try again."};
                NoInternet = new string[] {
                        "No Internet Connection",
                        "It looks like you are not connected to the internet. Please connect to the internet and activate your pr" +
                            "emium license key."};
                ServerNotFound = new string[] {
                        "Activation Server Error",
                        "The activation server has responded with a 404 Not Found error. Please report this error to us and quote" +
                            " \'404_Not_Found_Error\'."};
                Timeout = new string[] {
                        "Activation Timeout",
                        "Your activation window has timed out. Please ensure that you have stable internet connection and activate" +
                            " your license key."};
            }
            
            internal static string[] Blocked;
            
            internal static string[] Invalid;
            
            internal static string[] MaximumReached;
            
            internal static string[] NotFound;
            
            internal static string[] ServerError;
            
            internal static string[] NoInternet;
            
            internal static string[] ServerNotFound;
            
            internal static string[] Timeout;
        }
        
        internal sealed class DeactivationErrors {
            
            static DeactivationErrors() {
                Failed = new string[] {
                        "Deactivation Failed",
                        "Your license key activation request has failed. Please verify that you have provided a correct license k" +
                            "ey and try again..."};
                ServerError = new string[] {
                        "Deactivation Server Error",
                        "Your have encountered a DNS server issue. Please ensure that you have full internet access and try again " +
                            "or contact us for help."};
                NoInternet = new string[] {
                        "No Internet Connection",
                        "It looks like you do not have internet access or your connection is too weak. Please verify that you have" +
                            " full internet access."};
                ServerNotFound = new string[] {
                        "404 Not Found Error",
                        "Activation server could not be found. Please report to us with this error code \'404_Server_Not_Found\' f" +
                            "or help with your activation."};
                Timeout = new string[] {
                        "Deactivation Request Timeout",
                        "Your activation window period has timed out. Please retry your activation and ensure that your internet " +
                            "connection is stable."};
            }
            
            internal static string[] Failed;
            
            internal static string[] ServerError;
            
            internal static string[] NoInternet;
            
            internal static string[] ServerNotFound;
            
            internal static string[] Timeout;
        }
    }
}
