/*
 * Stand-in for MahApps.Metro (not served): the window base class SyreVan.FluentUI's MetroWindow derives from.
 * It is a plain WPF window; SyreVan.FluentUI's theme gives its own window a template.
 */
using System.Windows;

namespace MahApps.Metro.Controls
{
    public class MetroWindow : Window
    {
    }
}
