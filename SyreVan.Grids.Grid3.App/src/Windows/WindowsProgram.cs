using System.ComponentModel;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using SyreVan.ComponentModel;
using SyreVan.Grids.Grid3.Modules.Windows.Framework.Services;
using SyreVan.Logging;
using SyreVan.Services;

namespace SyreVan.Grids.Grid3.App.Windows
{
    /// <summary>
    /// The Windows program: the composition root over the WPF dispatcher, the program's main window (the Grid Explorer, Grid Viewer
    /// or Grid Editor, titled as the active view) and a window for each window the program's window manager opens.
    /// </summary>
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
                var window = new Window { Title = "Grids", Width = 1024, Height = 768 };
                var text = new TextBlock { Margin = new Thickness(12), Text = "The data folder could not be opened." };
                window.Content = text;
                if (started && root.MainWindow != null)
                {
                    window.DataContext = root.MainWindow;
                    window.SetBinding(Window.TitleProperty, new Binding("ActiveView.WindowTitle"));
                    text.SetBinding(TextBlock.TextProperty, new Binding("ActiveView.WindowTitle"));
                    window.Closing += (s, e) => e.Cancel = !GridApp.RequestExit();
                    if (ServiceContainer.GlobalInstance.GetService<IWindowManager>() is WindowManager windows)
                    {
                        windows.WindowOpened += (s, e) => application.Dispatcher.BeginInvoke(() => Show(e.Value, window));
                        foreach (var open in windows.OpenWindows)
                            Show(open, window);
                    }
                }
                return application.Run(window);
            }
        }

        /// <summary>Shows a window the window manager holds open until it closes; its close box asks its view model to close.</summary>
        private static void Show(OpenWindow open, Window owner)
        {
            if (open.Closed.IsCompleted)
                return;
            var window = new Window { Title = open.Title, Owner = owner, SizeToContent = SizeToContent.WidthAndHeight, Content = new TextBlock { Margin = new Thickness(12), Text = open.Title } };
            var closed = false;
            window.Closing += (s, e) =>
            {
                if (closed)
                    return;
                e.Cancel = true;
                _ = WindowManager.CloseAsync(open.ViewModel);
            };
            open.Closed.ContinueWith(_ => window.Dispatcher.BeginInvoke(() => { closed = true; window.Close(); }), TaskScheduler.Default);
            window.Show();
        }
    }
}
