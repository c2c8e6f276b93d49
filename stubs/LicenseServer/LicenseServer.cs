// Stand-in for the licence server: a small HTTP server on 127.0.0.1 that reads the posted,
// encrypted request and ALWAYS refuses it. It never answers success and never sends a licence
// record. Reply shape, as the licence engine parses it:
//   {"response": Encrypt({"request": <action>, "status": <LicenseConstants.ResultBlocked>, "license": ""})}
// Start: mono LicenseServer.exe [port] [key]   (defaults 8765 and the library's default key)
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;
using System.Web;
using Guna.UI2.Licensing.LightJson;

internal static class RefusingLicenseServer
{
    internal const int DefaultPort = 8765;

    private static void Main(string[] args)
    {
        int port = args.Length > 0 ? int.Parse(args[0]) : DefaultPort;
        // The key LicenseProvider gives the engine (its OwnerName).
        string key = args.Length > 1 ? args[1] : "sample-owner";
        using (HttpListener listener = Start(port, key))
        {
            Console.WriteLine("Refusing licence server on http://127.0.0.1:" + port + "/ (Ctrl+C stops it)");
            Thread.Sleep(Timeout.Infinite);
        }
    }

    /// <summary>
    /// Listens on 127.0.0.1:port and answers every request on a background thread until the
    /// listener is closed.
    /// </summary>
    internal static HttpListener Start(int port, string key)
    {
        var listener = new HttpListener();
        listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
        listener.Start();
        new Thread(() =>
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try { context = listener.GetContext(); }
                catch (Exception) { return; }
                // A client that hangs up before it is read or answered is dropped.
                try { Answer(context, key); }
                catch (Exception) { context.Response.Abort(); }
            }
        }) { IsBackground = true }.Start();
        return listener;
    }

    /// <summary>
    /// The refusal for one posted form body, or null when the body holds no request this key
    /// decrypts.
    /// </summary>
    internal static string Refuse(string formBody, string key)
    {
        try
        {
            string request = HttpUtility.ParseQueryString(formBody)["request"];
            string action = JsonValue.Parse(LicenseCrypto.Decrypt(request, key))["request"].AsString;
            string inner = new JsonObject().Add("request", action).Add("status", LicenseConstants.ResultBlocked).Add("license", "").ToString(false);
            return new JsonObject().Add("response", LicenseCrypto.Encrypt(inner, key)).ToString(false);
        }
        catch (Exception)
        {
            return null;
        }
    }

    private static void Answer(HttpListenerContext context, string key)
    {
        string body;
        using (var reader = new StreamReader(context.Request.InputStream, Encoding.UTF8))
            body = reader.ReadToEnd();
        string reply = Refuse(body, key);
        context.Response.StatusCode = reply == null ? 400 : 200;
        byte[] bytes = Encoding.UTF8.GetBytes(reply ?? "bad request");
        context.Response.ContentType = "application/json";
        context.Response.ContentLength64 = bytes.Length;
        context.Response.OutputStream.Write(bytes, 0, bytes.Length);
        context.Response.Close();
    }
}
