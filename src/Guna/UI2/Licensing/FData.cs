/*
 * Turns a JSON license response into a struct of strings and integers by reading each field from
 * the root object under a fixed camelCase key.
 */
using Guna.UI2.Licensing.LightJson;

namespace Guna.UI2.Licensing
{
    internal struct FData
    {
        internal string ExpiryDate { get; set; }
        internal string Status { get; set; }
        internal string Category { get; set; }
        internal string LicenseType { get; set; }
        internal int RemainingActivations { get; set; }
        internal int Activations { get; set; }
        internal string UserId { get; set; }
        internal string Email { get; set; }
        internal string LicenseKey { get; set; }
        internal string ProductType { get; set; }
        internal string ProductName { get; set; }
        internal string LastSeen { get; set; }
        internal string CreatedAt { get; set; }

        /// <summary>
        /// The whole text is parsed once into a root value. Each property is then filled from its
        /// keyed entry through LightJson's AsString or AsInteger conversion, and the struct is
        /// returned by value.
        /// </summary>
        internal static FData FromJson(string a)
        {
            FData mFData = new FData();

            // Parse throws on text that is not valid JSON, so a malformed response ends the call
            // before any field is read.
            LightJson.JsonValue mRoot = LightJson.JsonValue.Parse(a);
            LightJson.JsonValue mItem;

            mItem = mRoot["expiryDate"]; mFData.ExpiryDate = mItem.AsString;
            mItem = mRoot["status"]; mFData.Status = mItem.AsString;
            mItem = mRoot["category"]; mFData.Category = mItem.AsString;
            mItem = mRoot["licenseType"]; mFData.LicenseType = mItem.AsString;
            // This field is read through AsInteger rather than AsString, so the count comes from a
            // JSON number.
            mItem = mRoot["remainingActivations"]; mFData.RemainingActivations = mItem.AsInteger;
            mItem = mRoot["userId"]; mFData.UserId = mItem.AsString;
            mItem = mRoot["email"]; mFData.Email = mItem.AsString;
            mItem = mRoot["licenseKey"]; mFData.LicenseKey = mItem.AsString;
            mItem = mRoot["productType"]; mFData.ProductType = mItem.AsString;
            mItem = mRoot["productName"]; mFData.ProductName = mItem.AsString;
            mItem = mRoot["lastSeen"]; mFData.LastSeen = mItem.AsString;
            mItem = mRoot["createdAt"]; mFData.CreatedAt = mItem.AsString;

            return mFData;
        }
    }
}
