/*
 * Holds the request, status and license strings taken from a JSON reply.
 */
using System.ComponentModel;
using Guna.UI2.Licensing.LightJson;

namespace Guna.UI2.Licensing
{
    #region

    struct LicenseResponse
    {
        string request;
        internal string Request
        {
            get { return request; }
            set { request = value; }
        }
        string license;
        internal string License
        {
            get { return license; }
            set { license = value; }
        }
        string status;
        internal string Status
        {
            get { return status; }
            set { status = value; }
        }

        /// <summary>
        /// Builds a response by reading the request, status and license keys from the given JSON
        /// text, in that order.
        /// </summary>
        internal static LicenseResponse Parse(string  json)
        {
            var result = new LicenseResponse();
            // The text is parsed again before each key lookup because value is overwritten by the
            // previous key's result.
            var value = JsonValue.Parse(json);
            value = value["request"];
            result.Request = value.AsString;
            value = JsonValue.Parse(json);
            value = value["status"];
            result.Status = value.AsString;
            value = JsonValue.Parse(json);
            value = value["license"];
            result.License = value.AsString;
            return result;
        }
    }
    #endregion
}
