using System.Windows;
using System.Windows.Media;

namespace SyreVan.UI
{
    /// <summary>Finds elements up and down the WPF visual tree.</summary>
    public static class VisualTreeUtility
    {
        /// <summary>The nearest ancestor of type <typeparamref name="T"/> (the element itself first, when <paramref name="includeSelf"/>), or null.</summary>
        public static T GetParent<T>(DependencyObject element, bool includeSelf) where T : DependencyObject
        {
            var current = includeSelf ? element : GetParent(element);
            while (current != null && !(current is T))
                current = GetParent(current);
            return (T)current;
        }

        /// <summary>The first descendant of type <typeparamref name="T"/>, searched breadth first, or null.</summary>
        public static T FindChild<T>(this DependencyObject element) where T : DependencyObject
        {
            var queue = new System.Collections.Generic.Queue<DependencyObject>();
            queue.Enqueue(element);
            while (queue.Count > 0)
            {
                var current = queue.Dequeue();
                for (int i = 0; i < VisualTreeHelper.GetChildrenCount(current); i++)
                {
                    var child = VisualTreeHelper.GetChild(current, i);
                    if (child is T found)
                        return found;
                    queue.Enqueue(child);
                }
            }
            return null;
        }

        private static DependencyObject GetParent(DependencyObject element)
        {
            return element is Visual || element is System.Windows.Media.Media3D.Visual3D
                ? VisualTreeHelper.GetParent(element)
                : LogicalTreeHelper.GetParent(element);
        }
    }
}
