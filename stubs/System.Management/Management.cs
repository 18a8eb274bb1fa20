// Stands in for System.Management (WMI, a Windows service) off Windows: the searcher the eye gaze drivers use to
// list the USB devices and read the computer's model. Its repository holds the instances of each WMI class that
// this machine has: none until a test plugs a device in with Repository.Add.
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace System.Management
{
    public class ManagementBaseObject : IDisposable
    {
        private readonly IReadOnlyDictionary<string, object> _properties;

        internal ManagementBaseObject(IReadOnlyDictionary<string, object> properties)
        {
            _properties = properties;
        }

        public object this[string propertyName] => GetPropertyValue(propertyName);

        public object GetPropertyValue(string propertyName)
        {
            if (!_properties.TryGetValue(propertyName, out var value))
                throw new ManagementException("Not found");
            return value;
        }

        public void Dispose()
        {
        }
    }

    public class ManagementObject : ManagementBaseObject
    {
        internal ManagementObject(IReadOnlyDictionary<string, object> properties) : base(properties)
        {
        }
    }

    public class ManagementException : Exception
    {
        public ManagementException(string message) : base(message)
        {
        }
    }

    public class ManagementObjectCollection : IEnumerable<ManagementBaseObject>, IDisposable
    {
        private readonly List<ManagementBaseObject> _items;

        internal ManagementObjectCollection(List<ManagementBaseObject> items)
        {
            _items = items;
        }

        public int Count => _items.Count;
        public IEnumerator<ManagementBaseObject> GetEnumerator() => _items.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

        public void Dispose()
        {
        }
    }

    public class ManagementObjectSearcher : IDisposable
    {
        private readonly string _query;

        public ManagementObjectSearcher(string queryString)
        {
            _query = queryString;
        }

        /// <summary>Runs a "SELECT ... FROM Class" query over the repository.</summary>
        public ManagementObjectCollection Get()
        {
            // Only a bare SELECT ... FROM Class with nothing after the class name parses here; a
            // WHERE clause or any other WQL that Windows WMI accepts throws Invalid query instead.
            var match = Regex.Match(_query, @"^\s*SELECT\s+.+?\s+FROM\s+(\w+)\s*$", RegexOptions.IgnoreCase);
            if (!match.Success)
                throw new ManagementException("Invalid query");
            return new ManagementObjectCollection(Repository.Instances(match.Groups[1].Value)
                .Select(p => (ManagementBaseObject)new ManagementObject(p)).ToList());
        }

        public void Dispose()
        {
        }
    }

    /// <summary>The WMI instances of this machine.</summary>
    public static class Repository
    {
        private static readonly List<(string Class, Dictionary<string, object> Properties)> _instances = new();

        public static void Add(string className, IDictionary<string, object> properties)
        {
            lock (_instances) _instances.Add((className, new Dictionary<string, object>(properties, StringComparer.OrdinalIgnoreCase)));
        }

        public static void Clear()
        {
            lock (_instances) _instances.Clear();
        }

        internal static List<IReadOnlyDictionary<string, object>> Instances(string className)
        {
            lock (_instances)
                return _instances.Where(i => string.Equals(i.Class, className, StringComparison.OrdinalIgnoreCase))
                    .Select(i => (IReadOnlyDictionary<string, object>)i.Properties).ToList();
        }
    }
}
