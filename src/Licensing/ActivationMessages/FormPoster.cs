/*
 * Posts a set of name/value fields to a URL and hands the response body and a status string to a
 * caller's callback. SubmitForm first tries a direct HTTP POST, routing its outcome through
 * SubmitState.HandleResult, which retries with a hidden WebBrowser whenever the body comes back
 * empty. The browser path builds an auto-submitting HTML form, runs it on its own STA background
 * thread and pumps messages until BrowserState sees a page without its marker text. Both paths
 * check NetworkStatus.IsOnline before doing any network work.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;
using System.Web;
using System.Windows.Forms;
using SystemInfo;

namespace Licensing.ActivationMessages
{
    internal class FormPoster
    {
        public static void SubmitForm(string url, Dictionary<string, string> fields, Action<string, string> callback)
        {
            SubmitState state = new SubmitState();
            state.Url = url;
            state.Fields = fields;
            state.Callback = callback;
            // The callback passed here is HandleResult, not the caller's, so an empty result never
            // reaches the caller directly but triggers the browser retry first.
            PostWithWebRequest(state.Url, state.Fields, state.HandleResult);
        }

        private static void PostWithWebRequest(string url, Dictionary<string, string> fields, Action<string, string> callback)
        {
            string result = string.Empty;
            // When offline the result is empty, so HandleResult still tries the browser path,
            // which repeats this check and reports to the caller.
            if (!NetworkStatus.IsOnline)
            {
                callback?.Invoke(result, StringCipher.Decrypt("765F0658585E5E51325E2F5E", "0817F2A51701EA892F4BE723"));
                return;
            }
            try
            {
                // These ServicePointManager settings are process-wide and stay in effect for every
                // later request in the process.
                ServicePointManager.Expect100Continue = true;
                ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;
                // The collection from ParseQueryString URL-encodes keys and values when turned
                // into a string, giving a name=value&name=value body.
                NameValueCollection query = HttpUtility.ParseQueryString(string.Empty);
                foreach (KeyValuePair<string, string> field in fields)
                {
                    query.Add(field.Key, field.Value);
                }
                HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);
                byte[] body = Encoding.UTF8.GetBytes(query.ToString());
                request.Method = StringCipher.Decrypt("667H1662", "160E6612");
                request.ContentType = StringCipher.Decrypt("564341585E512046515C581F4H1G4242341H5H5F345E6E46375C265C515E555652", "2731452A285627355C292F1A3E6C42313618202E472B6C40342D5028225A222451");
                // ContentLength is the UTF-8 byte count, which can exceed the character count for
                // non-ASCII values.
                request.ContentLength = body.Length;
                using (Stream requestStream = request.GetRequestStream())
                {
                    requestStream.Write(body, 0, body.Length);
                }
                using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
                {
                    using (StreamReader reader = new StreamReader(response.GetResponseStream()))
                    {
                        result = reader.ReadToEnd();
                    }
                }
            }
            catch
            {
            }
            // Any exception above is swallowed and leaves result empty, so a failed request and an
            // empty response get the same second status.
            if (!string.IsNullOrEmpty(result))
            {
                callback?.Invoke(result, StringCipher.Decrypt("66465756534146", "15345625244635"));
            }
            else
            {
                callback?.Invoke(result, StringCipher.Decrypt("66574642524173535C5C5844775762502351505721", "15244730244705205B282E410424672320562E2451"));
            }
        }

        private static void PostWithBrowser(string url, Dictionary<string, string> fields, Action<string, string> callback)
        {
            BrowserSubmitState state = new BrowserSubmitState();
            state.Url = url;
            state.Fields = fields;
            state.Callback = callback;
            if (!NetworkStatus.IsOnline)
            {
                state.Callback?.Invoke(string.Empty, StringCipher.Decrypt("765F0658585E5E51325E2F5E", "0817F2A51701EA892F4BE723"));
                return;
            }
            // WebBrowser is a COM-based control that needs a single-threaded apartment, and
            // marking the thread as background keeps it from holding the process open.
            Thread thread = new Thread(state.RunBrowser);
            thread.SetApartmentState(ApartmentState.STA);
            thread.IsBackground = true;
            thread.Start();
        }

        private sealed class SubmitState
        {
            public string Url;
            public Dictionary<string, string> Fields;
            public Action<string, string> Callback;

            /// <summary>
            /// Only a non-empty body is passed through with its status; an empty one discards the
            /// status and starts PostWithBrowser with the original URL, fields and caller callback.
            /// </summary>
            internal void HandleResult(string result, string status)
            {
                if (string.IsNullOrEmpty(result))
                {
                    PostWithBrowser(Url, Fields, Callback);
                    return;
                }
                Callback?.Invoke(result, status);
            }
        }

        private sealed class BrowserSubmitState
        {
            public Dictionary<string, string> Fields;
            public string Url;
            public Action<string, string> Callback;

            internal void RunBrowser()
            {
                BrowserState state = new BrowserState();
                state.Owner = this;
                ServicePointManager.Expect100Continue = true;
                ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;
                state.Browser = new WebBrowser();
                state.Browser.ScriptErrorsSuppressed = true;
                string inputs = string.Empty;
                // The marker is written into the generated form page so that the completion event
                // for that page can be told apart from the server's response page.
                state.MarkerText = "IHA(AYDAD)(AYDHA()DYAD(*AHD()~!@";
                foreach (KeyValuePair<string, string> field in Fields)
                {
                    inputs += $"<input type=\"hidden\" name=\"{field.Key}\" value=\"{field.Value}\" />";
                }
                string html = $"<html><body>{state.MarkerText}<form action=\"{Url}\" method=\"POST\">{inputs}" +
                    "<input id=\"_submit\" type=\"submit\"/></form><script type=\"text/javascript\">window.onload=function(){document.getElementById(\"_submit\").click();};</script></body></html>";
                state.IsPending = true;
                state.Browser.DocumentCompleted += state.OnDocumentCompleted;
                // Setting DocumentText loads the page, and its onload script clicks the submit
                // button, posting the hidden inputs to Url.
                state.Browser.DocumentText = html;
                // This loop only ends when OnDocumentCompleted clears IsPending, and DoEvents lets
                // the browser process its messages on this thread meanwhile.
                while (state.IsPending)
                {
                    Application.DoEvents();
                }
            }
        }

        private sealed class BrowserState
        {
            public WebBrowser Browser;
            public string MarkerText;
            public bool IsPending;
            public BrowserSubmitState Owner;

            /// <summary>
            /// A loaded document still containing the marker is the local form page and is ignored;
            /// the first one without it is reported as "Success", after which the browser is
            /// disposed.
            /// </summary>
            internal void OnDocumentCompleted(object sender, WebBrowserDocumentCompletedEventArgs e)
            {
                string documentText = Browser.DocumentText;
                if (!documentText.Contains(MarkerText))
                {
                    IsPending = false;
                    Owner.Callback?.Invoke(documentText, "Success");
                    Browser.Dispose();
                    Browser = null;
                }
            }
        }
    }
}
