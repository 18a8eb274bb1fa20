using System;
using SyreVan.ComponentModel;

namespace SyreVan.Grids.Storage.Common
{
    /// <summary>
    /// Hands out tokens that disable something while any of them is held: enabled when no token is out.
    /// </summary>
    public class DisablingTokenSource : IDisposable
    {
        private readonly object _lock = new object();
        private int _tokenCount;

        public event EventHandler<ValueEventArgs<bool>> IsEnabledChanged;

        public bool IsEnabled
        {
            get
            {
                lock (_lock)
                {
                    return _tokenCount == 0;
                }
            }
        }

        public IDisposable GetDisablingToken()
        {
            bool changed;
            lock (_lock)
            {
                changed = _tokenCount++ == 0;
            }

            if (changed)
                IsEnabledChanged?.Invoke(this, new ValueEventArgs<bool>(false));

            return new DisposeAction(ReleaseToken);
        }

        private void ReleaseToken()
        {
            bool changed;
            lock (_lock)
            {
                changed = --_tokenCount == 0;
            }

            if (changed)
                IsEnabledChanged?.Invoke(this, new ValueEventArgs<bool>(true));
        }

        public void Dispose()
        {
            IsEnabledChanged = null;
        }
    }
}
