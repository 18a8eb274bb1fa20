using System.Windows;
using System.Windows.Controls;
using SyreVan.Logging;
using SyreVan.Threading;

namespace SyreVan.Grids.Grid3.App.Windows
{
    /// <summary>The Windows program: the composition root over the WPF dispatcher, and the main window.</summary>
    public static class WindowsProgram
    {
        public static int Run(string dataFolder)
        {
            var application = new Application();
            // The eye gaze screens' colours (positioning guide, monitor).
            application.Resources.MergedDictionaries.Add(new ResourceDictionary { Source = new System.Uri("pack://application:,,,/SyreVan.EyeGaze.Desktop;component/UI/Resources/EyeGazeBrushes.xaml") });
            using (var root = new CompositionRoot(dataFolder, new DesktopLogger(), new WpfDispatcher(application.Dispatcher)))
            {
                var started = root.Start();
                var window = new Window
                {
                    Title = "Grids",
                    Width = 1024,
                    Height = 768,
                    Content = new TextBlock { Text = started ? root.DataFolder : "The data folder could not be opened.", Margin = new Thickness(12) },
                };
                return application.Run(window);
            }
        }
    }
}
