/*
 * Stand-in for Microsoft.Management.Infrastructure (the WMI client). The served package calls the
 * native WMI/OMI client library, which this machine doesn't have. This session answers the one WQL
 * query form the program sends, SELECT ... FROM Win32_PnPEntity [WHERE Property="value"], from the
 * serial ports the kernel lists under sysfs (SYSFS_PATH, else /sys): a USB port gets the DeviceID
 * Windows gives it (USB\VID_vvvv&PID_pppp&MI_ii\serial) and a Name that ends in its device path.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;

namespace Microsoft.Management.Infrastructure
{
    public sealed class CimSession : IDisposable
    {
        private const string PortsClassGuid = "{4d36e978-e325-11ce-bfc1-08002be10318}";
        private static readonly Regex Query = new(@"^\s*SELECT\s+.+?\s+FROM\s+(?<class>\w+)(\s+WHERE\s+(?<key>\w+)\s*=\s*[""'](?<value>[^""']*)[""'])?\s*$",
            RegexOptions.IgnoreCase);

        private CimSession()
        {
        }

        /// <summary>
        /// A non-empty computer name throws CimException here, while the library's
        /// CimSession.Create opens a session to that remote computer.
        /// </summary>
        public static CimSession Create(string computerName)
        {
            if (!string.IsNullOrEmpty(computerName))
            {
                throw new CimException($"Remote WMI sessions are not available: {computerName}");
            }
            return new CimSession();
        }

        /// <summary>
        /// The namespace is ignored and the select list is not applied: only Win32_PnPEntity with
        /// at most one Property="value" test, compared without case, is answered, and each instance
        /// carries just Name, DeviceID and ClassGuid; the library runs any WQL query in the
        /// namespace given.
        /// </summary>
        public IEnumerable<CimInstance> QueryInstances(string namespaceName, string queryDialect, string queryExpression)
        {
            var match = Query.Match(queryExpression);
            if (!queryDialect.Equals("WQL", StringComparison.OrdinalIgnoreCase) || !match.Success)
            {
                throw new CimException($"Invalid query: {queryExpression}");
            }
            if (!match.Groups["class"].Value.Equals("Win32_PnPEntity", StringComparison.OrdinalIgnoreCase))
            {
                throw new CimException($"Invalid class: {match.Groups["class"].Value}");
            }

            var entities = SerialPorts();
            if (match.Groups["key"].Success)
            {
                entities = entities.Where(e => string.Equals(e.CimInstanceProperties[match.Groups["key"].Value]?.Value as string,
                    match.Groups["value"].Value, StringComparison.OrdinalIgnoreCase));
            }
            return entities.ToList();
        }

        /// <summary>
        /// Only serial ports are listed, where the real Win32_PnPEntity class holds every Plug and
        /// Play device of the machine.
        /// </summary>
        private static IEnumerable<CimInstance> SerialPorts()
        {
            var ttyClass = Path.Combine(Environment.GetEnvironmentVariable("SYSFS_PATH") ?? "/sys", "class", "tty");
            if (!Directory.Exists(ttyClass))
            {
                yield break;
            }
            foreach (var tty in Directory.GetDirectories(ttyClass).OrderBy(d => d))
            {
                var device = Path.Combine(tty, "device");
                if (!Directory.Exists(device))
                {
                    continue;
                }
                var name = Path.GetFileName(tty);
                var usbInterface = new DirectoryInfo(device).ResolveLinkTarget(true)?.FullName ?? device;
                var usbDevice = Path.GetDirectoryName(usbInterface);
                string deviceId;
                string description;
                if (File.Exists(Path.Combine(usbInterface, "bInterfaceNumber")) && File.Exists(Path.Combine(usbDevice, "idVendor")))
                {
                    string Read(string dir, string file) => File.Exists(Path.Combine(dir, file)) ? File.ReadAllText(Path.Combine(dir, file)).Trim() : null;
                    deviceId = $@"USB\VID_{Read(usbDevice, "idVendor").ToUpperInvariant()}&PID_{Read(usbDevice, "idProduct").ToUpperInvariant()}" +
                               $@"&MI_{Read(usbInterface, "bInterfaceNumber")}\{Read(usbDevice, "serial") ?? name}";
                    description = "USB Serial Device";
                }
                else
                {
                    deviceId = $@"SERIAL\{name.ToUpperInvariant()}";
                    description = "Communications Port";
                }
                yield return new CimInstance(new Dictionary<string, object>
                {
                    ["Name"] = $"{description} (/dev/{name})",
                    ["DeviceID"] = deviceId,
                    ["ClassGuid"] = PortsClassGuid,
                });
            }
        }

        public void Dispose()
        {
        }
    }

    public class CimException : Exception
    {
        public CimException(string message) : base(message)
        {
        }
    }

    public sealed class CimInstance : IDisposable
    {
        internal CimInstance(IDictionary<string, object> properties)
        {
            CimInstanceProperties = new CimKeyedCollection<CimProperty>(properties.Select(p => new CimProperty(p.Key, p.Value)), p => p.Name);
        }

        public CimKeyedCollection<CimProperty> CimInstanceProperties { get; }

        public void Dispose()
        {
        }
    }

    public sealed class CimProperty
    {
        internal CimProperty(string name, object value)
        {
            Name = name;
            Value = value;
        }

        public string Name { get; }
        public object Value { get; }
    }

    public sealed class CimKeyedCollection<T> : IEnumerable<T>
    {
        private readonly List<T> _items;
        private readonly Func<T, string> _key;

        internal CimKeyedCollection(IEnumerable<T> items, Func<T, string> key)
        {
            _items = items.ToList();
            _key = key;
        }

        /// <summary>The item of that name (names compare without case), or null.</summary>
        public T this[string name] => _items.FirstOrDefault(i => string.Equals(_key(i), name, StringComparison.OrdinalIgnoreCase));

        public IEnumerator<T> GetEnumerator() => _items.GetEnumerator();
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => GetEnumerator();
    }
}
