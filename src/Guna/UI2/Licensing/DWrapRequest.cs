/*
 * Collects the fields of a licensing request as strings and turns them into JSON text with the
 * LightJson object builder.
 */
using Guna.UI2.Licensing.LightJson;


namespace Guna.UI2.Licensing
{
    internal struct DWrapRequest
    {
        internal string request { get; set; }
        internal string email { get; set; }
        internal string licenseKey { get; set; }
        internal string productTypeId { get; set; }
        internal string machineName { get; set; }
        internal string localDate { get; set; }
        internal string localDateTime { get; set; }
        internal string deviceId { get; set; }
        internal string LicenseEngineVersion { get; set; }

        /// <summary>
        /// Each property is added under a key spelled exactly as the property, in declaration
        /// order, and the chained Add calls build one object; passing true to ToString asks
        /// LightJson for indented output.
        /// </summary>
        internal string ToJson()
        {
            return new LightJson.JsonObject()
                .Add("request", request)
                .Add("email", email)
                .Add("licenseKey", licenseKey)
                .Add("productTypeId", productTypeId)
                .Add("machineName", machineName)
                .Add("localDate", localDate)
                .Add("localDateTime", localDateTime)
                .Add("deviceId", deviceId)
                .Add("LicenseEngineVersion", LicenseEngineVersion)
                .ToString(true);
        }
    }
}
