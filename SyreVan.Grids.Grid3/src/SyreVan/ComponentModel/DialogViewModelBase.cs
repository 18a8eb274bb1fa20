namespace SyreVan.ComponentModel
{
    /// <summary>A window that closes with a result; once it has closed, its result stays.</summary>
    public abstract class DialogViewModelBase<T> : ClosableViewModelBase
    {
        private bool _closed;

        public T DialogResult { get; private set; }

        public async Task<bool> RequestCloseWindow(T result)
        {
            if (_closed)
            {
                return true;
            }
            DialogResult = result;
            return _closed = await RequestCloseWindow();
        }
    }
}
