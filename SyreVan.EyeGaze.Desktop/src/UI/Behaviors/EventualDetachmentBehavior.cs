/*
 * Lets a behavior run setup once, on its element's first Loaded, and run its OnDetaching cleanup
 * when a separate containing element, chosen by the constructor's delegate, is unloaded.
 * OnAttached is sealed, so subclasses put their setup in OnFirstLoaded.
 */
using System;
using System.Windows;
using Microsoft.Xaml.Behaviors;

namespace SyreVan.EyeGaze.Desktop.UI.Behaviors;

public class EventualDetachmentBehavior<T> : Behavior<T> where T : FrameworkElement
{
    private readonly Func<T, FrameworkElement> _getContainingElement;
    private FrameworkElement _containingElement;

    public EventualDetachmentBehavior(Func<T, FrameworkElement> getContainingElement)
    {
        _getContainingElement = getContainingElement;
    }

    protected sealed override void OnAttached()
    {
        AssociatedObject.Loaded += OnLoaded;
    }

    private void OnLoaded(object sender, EventArgs __)
    {
        // Unsubscribing at once means OnFirstLoaded runs only on the first load; a null containing
        // element throws.
        AssociatedObject.Loaded -= OnLoaded;
        _containingElement = _getContainingElement.Invoke(AssociatedObject) ?? throw new NullReferenceException("Containing element may not be null");
        _containingElement.Unloaded += OnContainingElementUnloaded;

        OnFirstLoaded();
    }

    protected virtual void OnFirstLoaded()
    {
    }

    private void OnContainingElementUnloaded(object sender, EventArgs __)
    {
        // OnDetaching is only invoked here; the behavior itself stays attached to its element.
        _containingElement.Unloaded -= OnContainingElementUnloaded;
        OnDetaching();
    }
}
