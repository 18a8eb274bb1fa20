namespace SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Framework.LiveCells
{
    /// <summary>
    /// The contents a live cell has opened, most recent on top: setting the current content opens it over the one
    /// before, popping goes back to that one. The first content stays.
    /// </summary>
    public class LiveCellContentStack<T> where T : class
    {
        private readonly List<T> _stack = new List<T>();

        /// <summary>Raised with the content that was current before.</summary>
        public event EventHandler<T> CurrentContentChanged;

        public LiveCellContentStack(T rootContent)
        {
            _stack.Add(rootContent);
        }

        public T CurrentContent
        {
            get => _stack[_stack.Count - 1];
            set
            {
                var previous = CurrentContent;
                if (value == null || ReferenceEquals(value, previous))
                {
                    return;
                }
                _stack.Add(value);
                CurrentContentChanged?.Invoke(this, previous);
            }
        }

        public bool CanPop => _stack.Count > 1;

        public void Pop()
        {
            if (!CanPop)
            {
                return;
            }
            var previous = CurrentContent;
            _stack.RemoveAt(_stack.Count - 1);
            (previous as IDisposable)?.Dispose();
            CurrentContentChanged?.Invoke(this, previous);
        }
    }
}
