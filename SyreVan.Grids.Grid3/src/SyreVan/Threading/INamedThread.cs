namespace SyreVan.Threading
{
    /// <summary>A thread with a name that the named-thread factory made for an action.</summary>
    public interface INamedThread
    {
        /// <summary>Starts the thread (a factory starts it itself unless asked not to).</summary>
        void Start();

        /// <summary>Blocks until the thread's work has finished.</summary>
        void Wait();
    }

    /// <summary>A named thread that works through a blocking execution queue.</summary>
    public interface INamedThread<T> : INamedThread
    {
    }
}
