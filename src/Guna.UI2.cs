/// <summary>
/// Gathers facts about the local machine, posts form values to a web address under a time limit,
/// and reads and writes small text files under the user profile. MachineInfo builds a machine name,
/// a hashed id and a description that adds the registry BIOS manufacturer and version.
/// TimedWebClient reports each post's outcome to TimeoutCompleted subscribers as a response string
/// plus a status constant. A WinForms timer checks a 20-second Deadline every 100 ms. LocalStorage
/// stores each file at
/// %USERPROFILE%\.&lt;fileType&gt;\&lt;folder&gt;\&lt;subFolder&gt;\.&lt;extension&gt; and creates
/// those folders before writing or reading.
/// </summary>
internal static class MachineInfo
{
    public static string GetMachineName()
    {
        return System.Environment.MachineName;
    }

    /// <summary>
    /// A stable id for this machine: a hash of its name and user-independent traits, as hex.
    /// </summary>
    public static string GetMachineId()
    {
        // Traits join as, for example, "PC1|8|Win32NT". SHA-256 gives 32 bytes, which BitConverter
        // prints as 64 uppercase hex digits with dashes. Once the dashes are removed, the first 32
        // digits (16 bytes) form the id. The id stays the same across users and restarts but
        // changes if the name or core count changes.
        string traits = string.Join("|", GetMachineName(), System.Environment.ProcessorCount, System.Environment.OSVersion.Platform);
        using (var sha = System.Security.Cryptography.SHA256.Create())
            return System.BitConverter.ToString(sha.ComputeHash(System.Text.Encoding.UTF8.GetBytes(traits))).Replace("-", "").Substring(0, 32);
    }

    public static string GetOperatingSystem()
    {
        return System.Environment.OSVersion.VersionString;
    }

    public static string GetMachineDescription()
    {
        // On a machine whose BIOS key lists maker "Acme" and version "V1", the result is "PC1 -
        // Acme, V1". With neither value present, or if the registry read throws, only the name is
        // returned.
        object systemManufacturer = default, systemVersion = default;
        string bios = string.Empty;
        
        try
        {
            Microsoft.Win32.RegistryKey key = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(@"HARDWARE\DESCRIPTION\System\BIOS", Microsoft.Win32.RegistryKeyPermissionCheck.ReadSubTree);
            if (key != null)
            {
                systemManufacturer = key.GetValue("SystemManufacturer");
                if (systemManufacturer != null)
                    bios += systemManufacturer.ToString();
                
                systemVersion = key.GetValue("SystemVersion");

                if (systemVersion != null)
                    bios += ", " + systemVersion.ToString();

                if (bios != string.Empty)
                    bios = " - " + bios;
                key.Dispose();
            }
        }
        catch { }

        return GetMachineName() + bios;
    }
}

internal static class WebConnection
{
    /// <summary>
    /// The connection flags come back through the out parameter and are discarded; the second
    /// argument is the reserved value 0.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("wininet.dll")]
    extern private static bool InternetGetConnectedState(out int p0, int p1);

    public static bool IsConnected
    {
        get
        {
            return InternetGetConnectedState(out _, 0);
        }
    }

    internal class TimedWebClient : System.Net.WebClient
    {
        /// <summary>
        /// Backing delegate for TimeoutCompleted. It is read with ?. before each raise, so posting
        /// with no subscribers is harmless.
        /// </summary>
        private TimeoutCompletedHandler timeoutCompleted;

        /// <summary>
        /// Restarted by every PostValues call and polled by OnTimerTick and OnUploadValuesCompleted
        /// to decide whether a result is still wanted.
        /// </summary>
        private Timing.Deadline timeout;

        private System.Windows.Forms.Timer timer;
        // A post made while the cancelled upload before it is still finishing; it is sent when
        // that upload completes.
        private System.Uri pendingAddress;
        private System.Collections.Specialized.NameValueCollection pendingValues;

        internal delegate void TimeoutCompletedHandler(string result, string webStatus);

        /// <summary>
        /// Lock-free subscribe and unsubscribe: each loop builds a new delegate and swaps it in
        /// only if the field still holds the value read. If another thread changed it in between,
        /// the loop retries.
        /// </summary>
        internal event TimeoutCompletedHandler TimeoutCompleted
        {
            add
            {
                var handler = this.timeoutCompleted;
                TimeoutCompletedHandler value2;
                do
                {
                    value2 = handler;
                    var value3 = (TimeoutCompletedHandler)System.Delegate.Combine(value2, value);
                    handler = System.Threading.Interlocked.CompareExchange(ref this.timeoutCompleted, value3, value2);
                }
                while (handler != value2);
            }
            remove
            {
                var handler = this.timeoutCompleted;
                TimeoutCompletedHandler value2;
                do
                {
                    value2 = handler;
                    var value3 = (TimeoutCompletedHandler)System.Delegate.Remove(value2, value);
                    handler = System.Threading.Interlocked.CompareExchange(ref this.timeoutCompleted, value3, value2);
                }
                while (handler != value2);
            }
        }

        private Timing.Deadline Timeout
        {
            get
            {
                return timeout;
            }

            set
            {
                timeout = value;
            }
        }

        public TimedWebClient()
        {
            timer = new System.Windows.Forms.Timer();
            timer.Interval = 100;
            timer.Tick += new System.EventHandler(OnTimerTick);

            UploadValuesCompleted += new System.Net.UploadValuesCompletedEventHandler(OnUploadValuesCompleted);

            Timeout = new Timing.Deadline()
            {
                Value = 20,
                Unit = Timing.Deadline.TimeUnit.Seconds
            };
        }

        /// <summary>
        /// Without a connection, subscribers get an empty result and ResultNoInternet
        /// synchronously, and nothing is sent or timed.
        /// </summary>
        internal void PostValues(string address, System.Collections.Specialized.NameValueCollection values)
        {
            if (!WebConnection.IsConnected)
            {
                timeoutCompleted?.Invoke("", LicenseConstants.ResultNoInternet);

                return;
            }

            // Stops any timer left from an earlier post before the deadline restarts, so the new
            // post gets the full 20 seconds.
            timer?.Stop();
            Timeout.Start();

            // These ServicePointManager settings are process-wide and affect every later HTTP
            // connection, not just this client.
            System.Net.ServicePointManager.SecurityProtocol = System.Net.SecurityProtocolType.Tls12;
            System.Net.ServicePointManager.Expect100Continue = true;

            var u = new System.Uri(address);

            timer?.Start();
            // Cancels any upload still running on this client, since WebClient rejects a second
            // concurrent async call. The cancel finishes asynchronously, so while it does this post
            // waits and is sent from its completion.
            CancelAsync();
            if (IsBusy)
            {
                pendingAddress = u;
                pendingValues = values;
                return;
            }
            UploadValuesAsync(u, values);
        }

        /// <summary>
        /// Once the deadline passes, the timer stops, the upload is cancelled and ResultTimeout is
        /// reported. The cancelled completion that follows reports nothing further.
        /// </summary>
        private void OnTimerTick(object sender, System.EventArgs e)
        {
            if (Timeout.IsExpired)
            {
                timer?.Stop();
                CancelAsync();

                timeoutCompleted?.Invoke("", LicenseConstants.ResultTimeout);
            }
        }

        private void OnUploadValuesCompleted(object sender, System.Net.UploadValuesCompletedEventArgs e)
        {
            // The upload a later post replaced reports nothing; the waiting post is sent now.
            if (pendingValues != null)
            {
                // The pending values are cleared before resending, so the resent upload's own
                // completion passes this check and is reported normally.
                var values = pendingValues;
                pendingValues = null;
                UploadValuesAsync(pendingAddress, values);
                return;
            }

            // A completion is reported only if the upload was not cancelled and the deadline has
            // not passed, so a late arrival after a timeout is dropped. Reading e.Result throws
            // when the upload failed. The catch then reports that failure as ResultTimeout with an
            // empty result.
            if (!e.Cancelled && !Timeout.IsExpired)
            {
                timer?.Stop();

                try
                {
                    timeoutCompleted?.Invoke(System.Text.Encoding.UTF8.GetString(e.Result), LicenseConstants.ResultError);
                }
                catch
                {
                    timeoutCompleted?.Invoke("", LicenseConstants.ResultTimeout);
                }
            }
        }
    }
}

internal static class LocalStorage
{
    private static string GetBasePath()
    {
        return System.Environment.ExpandEnvironmentVariables("%USERPROFILE%");
    }

    public static void WriteFile(string fileType, string folder, string subFolder, string extension, string content)
    {
        string fileTypeFolder;
        string pathAndFile;

        var downloadPath = GetBasePath();

        // EnsureDirectory creates the whole folder chain first. The dot folder is added to the
        // path only if the deepest folder exists afterwards.
        if (EnsureDirectory(fileType, folder, subFolder))
            fileTypeFolder = "." + fileType.ToLower().Replace(".", "");
        else
            fileTypeFolder = "";

        // Example: fileType "My.App", folder "a", subFolder "b", extension "TXT" gives
        // %USERPROFILE%\.myapp\a\b\.txt. The fileType is lowercased with its dots removed.
        pathAndFile = string.Join(@"\", downloadPath, fileTypeFolder, folder, subFolder, "." + extension.ToLower());

        System.IO.File.WriteAllText(pathAndFile, content);
    }

    /// <summary>
    /// Creates each level from the dot folder down. It returns whether the deepest folder exists,
    /// which WriteFile uses to pick its path.
    /// </summary>
    private static bool EnsureDirectory(string fileType, string folder, string subFolder)
    {
        string pathAndFileType, pathAndFile;

        var downloadPath = GetBasePath();

        var fileTypeName = "." + fileType.ToLower().Replace(".", "");
        var fileTypePath = string.Join(@"\", downloadPath, fileTypeName);

        if (!System.IO.Directory.Exists(fileTypePath))
            System.IO.Directory.CreateDirectory(fileTypePath);

        pathAndFileType = string.Join(@"\", downloadPath, fileTypeName, folder);

        if (!System.IO.Directory.Exists(pathAndFileType))
            System.IO.Directory.CreateDirectory(pathAndFileType);

        pathAndFile = string.Join(@"\", downloadPath, fileTypeName, folder, subFolder);

        if (!System.IO.Directory.Exists(pathAndFile))
            System.IO.Directory.CreateDirectory(pathAndFile);

        return System.IO.Directory.Exists(pathAndFile);
    }

    public static string ReadFile(string fileType, string folder, string subFolder, string extension)
    {
        string pathAndFile;
        var downloadPath = GetBasePath();

        var fileTypeName = "." + fileType.ToLower().Replace(".", "");

        pathAndFile = string.Join(@"\", downloadPath, fileTypeName, folder, subFolder, "." + extension.ToLower());

        // Even a read creates the folder chain, so reading never fails for a missing directory.
        EnsureDirectory(fileType, folder, subFolder);

        // A missing file yields "", so callers cannot tell it apart from an empty file.
        if (System.IO.File.Exists(pathAndFile)) return System.IO.File.ReadAllText(pathAndFile);
            else return "";
    }
}
