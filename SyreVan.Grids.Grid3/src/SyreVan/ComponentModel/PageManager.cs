/*
 * Keeps a stack of pages whose last entry is the current page, and raises PageChanged with the old
 * and new current page whenever an operation leaves a different page on top. GoToPage either
 * pushes a new page or, for a page already in the history, drops everything above it; GoBack pops
 * one page if the current page allows it; GoToRoot keeps only the first page.
 */
namespace SyreVan.ComponentModel
{
    /// <summary>
    /// The pages a window has shown, most recent last: going to a page already shown goes back to it, going back
    /// leaves the current page.
    /// </summary>
    public class PageManager<T> where T : ClosableViewModelBase
    {
        private readonly List<T> _history = new List<T>();

        public event EventHandler<ValueChangedEventArgs<T>> PageChanged;

        public IEnumerable<T> PageHistory => _history;

        public T CurrentPage => _history.LastOrDefault();

        public PageTransitionType LastTransition { get; private set; }

        public void GoToPage(T page, PageTransitionType transition, bool clearHistory = false, bool animateIfBack = false)
        {
            var previous = CurrentPage;
            if (clearHistory)
            {
                _history.Clear();
            }
            // After clearHistory the index is -1, so the page is pushed alone. With history A, B,
            // C, GoToPage(A) leaves only A.
            int index = _history.IndexOf(page);
            if (index >= 0)
            {
                _history.RemoveRange(index + 1, _history.Count - index - 1);
            }
            else if (page != null)
            {
                // A null page is not pushed, but the transition is still recorded.
                _history.Add(page);
            }
            LastTransition = transition;
            RaisePageChanged(previous);
        }

        public Task GoBack(bool animate = true)
        {
            var previous = CurrentPage;
            // The only remaining page is never popped, and a page whose ShouldPopHistory is false
            // stays on top.
            if (_history.Count > 1 && previous.ShouldPopHistory)
            {
                _history.RemoveAt(_history.Count - 1);
                LastTransition = animate ? PageTransitionType.Right : PageTransitionType.Pop;
                RaisePageChanged(previous);
            }
            return Task.CompletedTask;
        }

        public void GoToRoot(bool animate = true)
        {
            var previous = CurrentPage;
            if (_history.Count > 1)
            {
                _history.RemoveRange(1, _history.Count - 1);
                LastTransition = animate ? PageTransitionType.Right : PageTransitionType.Pop;
                RaisePageChanged(previous);
            }
        }

        private void RaisePageChanged(T previous)
        {
            // Compared by reference. Going to the page already on top raises no event, though
            // LastTransition has still changed.
            if (!ReferenceEquals(previous, CurrentPage))
            {
                PageChanged?.Invoke(this, new ValueChangedEventArgs<T>(previous, CurrentPage));
            }
        }
    }
}
