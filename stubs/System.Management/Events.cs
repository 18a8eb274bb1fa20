// Stands in for the WMI event watchers of System.Management off Windows: the input layer watches the
// switch-port events of one tablet model in the root\WMI namespace. This machine's repository has only the
// default namespace (root\cimv2) and no event providers, so connecting elsewhere fails as WMI does.
namespace System.Management
{
    public class ManagementScope
    {
        public ManagementScope(string path)
        {
            Path = path;
        }

        public string Path { get; }

        public void Connect()
        {
            if (!Path.TrimEnd('\\').EndsWith(@"root\cimv2", StringComparison.OrdinalIgnoreCase))
                throw new ManagementException("Invalid namespace");
        }
    }

    public class EventQuery
    {
        public EventQuery(string query)
        {
            QueryString = query;
        }

        public string QueryString { get; }
    }

    public class EventArrivedEventArgs : EventArgs
    {
    }

    public delegate void EventArrivedEventHandler(object sender, EventArrivedEventArgs e);

    public class ManagementEventWatcher
    {
        public ManagementEventWatcher(ManagementScope scope, EventQuery query)
        {
            scope.Connect();
        }

        public event EventArrivedEventHandler EventArrived;

        public void Start()
        {
        }

        public void Stop()
        {
        }

        public void Dispose()
        {
        }
    }
}
