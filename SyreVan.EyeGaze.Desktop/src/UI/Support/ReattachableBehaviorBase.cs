using System.Windows;
using Microsoft.Xaml.Behaviors;

namespace SyreVan.UI.Behaviors
{
    /// <summary>
    /// A behaviour that sets itself up each time its element is loaded and cleans up each time it is unloaded
    /// (or detached), so it survives the element leaving and re-entering the visual tree.
    /// </summary>
    public abstract class ReattachableBehaviorBase<T> : Behavior<T> where T : FrameworkElement
    {
        private bool _loaded;

        protected override void OnAttached()
        {
            base.OnAttached();
            AssociatedObject.Loaded += HandleLoaded;
            AssociatedObject.Unloaded += HandleUnloaded;
            if (AssociatedObject.IsLoaded)
            {
                HandleLoaded(AssociatedObject, new RoutedEventArgs(FrameworkElement.LoadedEvent));
            }
        }

        protected override void OnDetaching()
        {
            AssociatedObject.Loaded -= HandleLoaded;
            AssociatedObject.Unloaded -= HandleUnloaded;
            HandleUnloaded(AssociatedObject, null);
            base.OnDetaching();
        }

        private void HandleLoaded(object sender, RoutedEventArgs e)
        {
            if (_loaded) return;
            _loaded = true;
            OnLoaded(sender, e);
        }

        private void HandleUnloaded(object sender, RoutedEventArgs e)
        {
            if (!_loaded) return;
            _loaded = false;
            OnCleanup();
        }

        protected virtual void OnLoaded(object sender, RoutedEventArgs e)
        {
        }

        protected virtual void OnCleanup()
        {
        }
    }
}
