/*
 * Lets a user choose how Windows Error Reporting writes local crash dumps for "Grid 3.exe", and
 * exposes that choice to WPF bindings. The DumpType property is the centre: its getter reads the
 * LocalDumps registry key once and caches the result, and its setter writes or deletes that key.
 * Description, PrivacyNotice, CrashDumpEnabled and ShowPrivacyNoticeLink are all derived from
 * DumpType, so the setter raises change notifications for them after every write. Privacy notices
 * are shown as message boxes, and a declined notice cancels the change.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using Microsoft.Win32;

namespace CrashReporting
{
    /// <summary>
    /// The numbers 0, 1 and 2 are written unchanged as the Windows Error Reporting DumpType
    /// registry value. Disabled is never written; it stands for an absent key.
    /// </summary>
    enum DumpType
    {
        Custom = 0,
        Mini = 1,
        Full = 2,
        Disabled = 3,
    }

    class CrashReportingViewModel : System.ComponentModel.INotifyPropertyChanged
    {
        private const string PrivacyNoticeMini =
            "Setting this tool to Mini mode configures Windows to automatically create and store a file on your device when Grid 3 encounters an error and crashes.\r\n" +
            "\r\n" +
            "These files are not accessible by anyone remotely, however a member of the support team may request these to pass on to our software development team to analyse for issues.\r\n" +
            "\r\n" +
            "We hold these files for analysis for up to 30 days and they are only used to identify technical issues.";
        private const string PrivacyNoticeFull =
            "Setting this tool to Full mode configures Windows to automatically create and store a file on your device when Grid 3 encounters an error and crashes.\r\n" +
            "\r\n" +
            "Up to ten of these files are stored on your device locally. In these files is a snapshot of everything Grid 3 was currently handling at the time of the crash, so can potentially contain personal information about you.\r\n" +
            "\r\n" +
            "These files are not accessible by anyone remotely, however a member of the support team may request these to pass on to our software development team to analyse for issues.\r\n" +
            "\r\n" +
            "We hold these files for analysis for up to 30 days and they are only used to identify technical issues.";
        /// <summary>
        /// Path under HKEY_LOCAL_MACHINE where Windows Error Reporting looks up per-executable
        /// LocalDumps settings for Grid 3.exe.
        /// </summary>
        private const string _grid3CrashDumpKey = "SOFTWARE\\Microsoft\\Windows\\Windows Error Reporting\\LocalDumps\\Grid 3.exe";

        private DumpType[] _dumpTypes;
        /// <summary>
        /// Built lazily from the enum's declared values, so it lists all four modes in value order.
        /// </summary>
        public DumpType[] DumpTypes => _dumpTypes ?? (_dumpTypes = Enum.GetValues(typeof(DumpType)).OfType<DumpType>().ToArray());

        /// <summary>
        /// Null means the registry has not been read yet or the cached value is stale; the setter
        /// clears it after each write.
        /// </summary>
        private DumpType? _dumpType;
        public DumpType DumpType
        {
            get
            {
                if (!_dumpType.HasValue)
                {
                    using (var hklm = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Default))
                    {
                        using (var grid3 = hklm.OpenSubKey(_grid3CrashDumpKey))
                        {
                            // A missing key, a missing value or a value that is not a 32-bit
                            // integer all read as Disabled. For example, DumpType = 2 in the key
                            // gives Full.
                            _dumpType = (DumpType)(grid3?.GetValue("DumpType") is int v ? v : (int)DumpType.Disabled);
                        }
                    }
                }

                return _dumpType.Value;
            }
            set
            {
                // The notice must be accepted before the registry is touched. Custom and Disabled
                // have no notice, so they pass straight through.
                if (!ShowPrivacyNotice(value, true))
                {
                    // Privacy notice declined - reset dump type value
                    System.Windows.Threading.Dispatcher.CurrentDispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(() => RaisePropertyChanged(nameof(DumpType))));
                    return;
                }

                switch (value)
                {
                    case DumpType.Custom:
                    case DumpType.Mini:
                    case DumpType.Full:
                        using (var hklm = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Default))
                        {
                            using (var grid3 = hklm.CreateSubKey(_grid3CrashDumpKey))
                            {
                                // Writes the enum's number directly; for example, Mini is stored
                                // as 1.
                                grid3.SetValue("DumpType", (int)value);
                            }
                        }

                        break;
                    case DumpType.Disabled:
                        using (var hklm = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Default))
                        {
                            // Disabling removes the whole per-executable key instead of storing 3,
                            // which is why the getter maps an absent key to Disabled.
                            hklm.DeleteSubKey(_grid3CrashDumpKey);
                        }

                        break;
                }

                // Dropping the cache makes the next get re-read the registry, so the UI shows what
                // was actually stored.
                _dumpType = null;

                RaisePropertyChanged();
                RaisePropertyChanged(nameof(Description));
                RaisePropertyChanged(nameof(CrashDumpEnabled));
                RaisePropertyChanged(nameof(ShowPrivacyNoticeLink));
            }
        }

        public string Description
        {
            get
            {
                switch (this.DumpType)
                {
                    case DumpType.Custom:
                        return
                            "Crash dumps will be written by Windows when Grid 3 crashes. Setting this mode is not supported using this program.";
                    case DumpType.Mini:
                        return
                            "Crash dumps will be written by Windows when Grid 3 crashes. Files are typically tens of megabytes and do not contain personal information.";
                    case DumpType.Full:
                        return
                            "Crash dumps will be written by Windows when Grid 3 crashes. Files may be hundreds of megabytes or more and will contain everything that Grid 3 had in memory at the time of the crash, which may include personal information. The snag screen will be disabled to facilitate generating accurate crash dumps.";
                    case DumpType.Disabled:
                        return "Crash dumps will not be written. This is the default.";
                    default:
                        return string.Empty;
                }
            }
        }

        public string PrivacyNotice => GetPrivacyNotice(this.DumpType);

        /// <summary>
        /// Only Mini and Full have notices. Other modes yield an empty string, which suppresses
        /// both the dialog and the notice link.
        /// </summary>
        private static string GetPrivacyNotice(DumpType dumpType)
        {
            switch (dumpType)
            {
                case DumpType.Mini:
                    return PrivacyNoticeMini;
                case DumpType.Full:
                    return PrivacyNoticeFull;
                default:
                    return string.Empty;
            }
        }

        public bool CrashDumpEnabled => this.DumpType != DumpType.Disabled;

        public bool ShowPrivacyNoticeLink => !string.IsNullOrEmpty(PrivacyNotice);

        /// <summary>
        /// This is the folder Windows Error Reporting uses for local dumps when no DumpFolder value
        /// is set. The key written here sets none.
        /// </summary>
        public string CrashDumpPath => Environment.ExpandEnvironmentVariables("%LOCALAPPDATA%\\CrashDumps");

        public void ShowCrashDumpFolder()
        {
            try
            {
                // UseShellExecute opens the folder through the shell, so it appears in Explorer.
                // An exception is raised when the folder is missing.
                Process.Start(new ProcessStartInfo(CrashDumpPath) { UseShellExecute = true });
            }
            catch (Exception ex)
            {
                MessageBox.Show($"Failed to open crash dump folder: {ex.Message}. Note that the crash dump folder is created by Windows when writing a crash dump, so it may not exist yet.",
                    "Grid 3 Crash Reporting", MessageBoxButton.OK, MessageBoxImage.Warning);
            }
        }

        /// <summary>
        /// CallerMemberName fills in "DumpType" when this is called with no argument from the
        /// DumpType setter.
        /// </summary>
        private void RaisePropertyChanged([CallerMemberName] string propertyName = null) => PropertyChanged?.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Informational only: the dialog offers just OK, and its result is ignored.
        /// </summary>
        public void ShowPrivacyNotice()
        {
            ShowPrivacyNotice(this.DumpType, false);
        }

        /// <summary>
        /// Returns false only when acceptance is required and the user picks Cancel; closing an
        /// OKCancel box also yields Cancel. With no notice for the mode, no dialog appears and the
        /// result is true.
        /// </summary>
        public static bool ShowPrivacyNotice(DumpType dumpType, bool requireAcceptance)
        {
            var privacyNotice = GetPrivacyNotice(dumpType);
            if (!string.IsNullOrEmpty(privacyNotice))
            {
                var button = requireAcceptance ? MessageBoxButton.OKCancel : MessageBoxButton.OK;
                var result = MessageBox.Show(privacyNotice, "Privacy Notice", button);
                if (requireAcceptance && result == MessageBoxResult.Cancel)
                    return false;
            }

            return true;
        }
    }
}
