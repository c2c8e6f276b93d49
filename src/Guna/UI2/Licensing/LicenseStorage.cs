using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using Guna.UI2.Licensing;
using Guna.UI2.Licensing.LightJson;

/// <summary>
/// Symmetric cipher for licence requests, replies and the stored record: AES with a key derived
/// from the settings' key (SHA-256), a random IV in front of the ciphertext, all in Base64.
/// </summary>
internal static class LicenseCrypto
{
    public static string Encrypt(string plain, string key)
    {
        using (Aes aes = Aes.Create())
        {
            aes.Key = DeriveKey(key);
            aes.GenerateIV();
            using (var output = new MemoryStream())
            {
                output.Write(aes.IV, 0, aes.IV.Length);
                using (var crypto = new CryptoStream(output, aes.CreateEncryptor(), CryptoStreamMode.Write))
                {
                    byte[] bytes = Encoding.UTF8.GetBytes(plain ?? string.Empty);
                    crypto.Write(bytes, 0, bytes.Length);
                }
                return Convert.ToBase64String(output.ToArray());
            }
        }
    }

    /// <summary>
    /// An empty cipher text gives an empty string; text that is not this cipher's output throws.
    /// </summary>
    public static string Decrypt(string cipher, string key)
    {
        if (string.IsNullOrEmpty(cipher))
            return string.Empty;
        byte[] data = Convert.FromBase64String(cipher);
        using (Aes aes = Aes.Create())
        {
            byte[] iv = new byte[aes.BlockSize / 8];
            if (data.Length <= iv.Length)
                throw new CryptographicException("Cipher text too short.");
            Array.Copy(data, iv, iv.Length);
            aes.Key = DeriveKey(key);
            aes.IV = iv;
            using (ICryptoTransform decryptor = aes.CreateDecryptor())
            {
                byte[] plain = decryptor.TransformFinalBlock(data, iv.Length, data.Length - iv.Length);
                return Encoding.UTF8.GetString(plain);
            }
        }
    }

    private static byte[] DeriveKey(string key)
    {
        using (SHA256 sha = SHA256.Create())
            return sha.ComputeHash(Encoding.UTF8.GetBytes(key ?? string.Empty));
    }
}

/// <summary>
/// Reads the licence record JSON that LicenseInfo.Deserialize turns into a licence.
/// </summary>
internal static class LicenseParser
{
    internal class Record
    {
        public int Id;
        public string Key, Name, Email, Product, Version, Machine, Note, Status;
        public string ExpiryDate, StartDate, ActivationDate;
    }

    internal static Record Parse(string json)
    {
        Record record = new Record();
        // The whole record is parsed once; each field is then read from this root by its key.
        JsonValue root = JsonValue.Parse(json);
        record.Id = root["id"].AsInteger;
        record.Key = root["key"].AsString;
        record.Name = root["name"].AsString;
        record.Email = root["email"].AsString;
        record.Product = root["product"].AsString;
        record.Version = root["version"].AsString;
        record.Machine = root["machine"].AsString;
        record.Note = root["note"].AsString;
        record.Status = root["status"].AsString;
        record.ExpiryDate = root["expiryDate"].AsString;
        record.StartDate = root["startDate"].AsString;
        record.ActivationDate = root["activationDate"].AsString;
        return record;
    }
}

/// <summary>
/// The engine's files, kept through LocalStorage under the product's name and id. The licence
/// record is stored encrypted with LicenseCrypto under the settings' key, so only a record the
/// engine saved reads back.
/// </summary>
internal static class LicenseStorage
{
    private const string LicenseFolder = "Licensing";
    private const string LicenseFile = "License";

    public static void Register(string fileType, string folder, string subFolder, string extension, string content)
    {
        LocalStorage.WriteFile(fileType, folder, subFolder, extension, content);
    }

    public static void Save(LicenseEngine engine, string record)
    {
        LocalStorage.WriteFile(engine.Settings.ProductName, engine.Settings.ProductId, LicenseFolder, LicenseFile, LicenseCrypto.Encrypt(record, engine.Settings.EncryptionKey));
    }

    /// <summary>
    /// The stored record, or an empty string when there is none or it is not one this engine
    /// saved.
    /// </summary>
    public static string Load(LicenseEngine engine)
    {
        try
        {
            return LicenseCrypto.Decrypt(LocalStorage.ReadFile(engine.Settings.ProductName, engine.Settings.ProductId, LicenseFolder, LicenseFile), engine.Settings.EncryptionKey);
        }
        catch (Exception)
        {
            return string.Empty;
        }
    }

    public static void Delete(LicenseEngine engine)
    {
        LocalStorage.WriteFile(engine.Settings.ProductName, engine.Settings.ProductId, LicenseFolder, LicenseFile, string.Empty);
    }

    /// <summary>
    /// The check result a stored status stands for: an unlicensed store is no success, any stored
    /// licence is.
    /// </summary>
    public static string GetStatusText(string status)
    {
        return status == LicenseConstants.StatusUnlicensed ? LicenseConstants.ResultError : LicenseConstants.ResultSuccess;
    }
}
