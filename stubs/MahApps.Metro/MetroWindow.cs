/*
 * Stand-in for MahApps.Metro (not served): the window base class 006's MetroWindow derives from.
 * It is a plain WPF window; 006's theme gives its own window a template.
 */
using System.Windows;

namespace MahApps.Metro.Controls
{
    public class MetroWindow : Window
    {
    }
}
