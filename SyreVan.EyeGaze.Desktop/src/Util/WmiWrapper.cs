/*
 * Reads the computer's model name from WMI's Win32_ComputerSystemProduct class on first use and
 * keeps it for later reads.
 */
using System.Management;

namespace SyreVan.Configuration
{
    /// <summary>What Windows' management service (WMI) tells of this computer.</summary>
    public static class WmiWrapper
    {
        /// <summary>
        /// Backs the property. Because ??= assigns only when this is null, a null result is not
        /// kept and the next read queries WMI again.
        /// </summary>
        private static string _computerSystemProductName;

        /// <summary>The computer's model name, null where it can't be read.</summary>
        public static string ComputerSystemProductName => _computerSystemProductName ??= ReadComputerSystemProductName();

        private static string ReadComputerSystemProductName()
        {
            try
            {
                using var searcher = new ManagementObjectSearcher("SELECT * FROM Win32_ComputerSystemProduct");
                using var collection = searcher.Get();
                // Takes the first product whose Name is non-empty; if there is none, the result is
                // null.
                return collection.Cast<ManagementBaseObject>().Select(p => p["Name"] as string).FirstOrDefault(n => !string.IsNullOrEmpty(n));
            }
            catch (Exception e)
            {
                Logger.Instance.Error($"Failed to read the computer's model name - {e.Message}");
                return null;
            }
        }
    }
}
