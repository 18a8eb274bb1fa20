namespace SyreVan.ComponentModel
{
    /// <summary>A window that closes with a result.</summary>
    public abstract class DialogViewModelBase<T> : ClosableViewModelBase
    {
        public T DialogResult { get; private set; }

        public Task<bool> RequestCloseWindow(T result)
        {
            DialogResult = result;
            return RequestCloseWindow();
        }
    }
}
