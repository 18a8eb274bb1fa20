using System;
using SyreVan.Logging;

namespace SyreVan.Grids.Grid3.App
{
    /// <summary>
    /// Starts the program from the data folder named by its first argument. On Windows it shows the
    /// main window; elsewhere it runs headless: it logs to the console what it shows and says, and takes
    /// each line of its input as a touch on a cell or a command (see HeadlessGridWindow).
    /// </summary>
    public static class Program
    {
        [STAThread]
        public static int Main(string[] args)
        {
            string dataFolder = args.Length > 0 ? args[0] : null;
#if WINDOWS
            return Windows.WindowsProgram.Run(dataFolder);
#else
            using (var root = new CompositionRoot(dataFolder, new DesktopLogger(Console.Out), new HeadlessDispatcher()))
            {
                if (!root.Start())
                {
                    return 2;
                }
                root.Run(Console.In);
                return 0;
            }
#endif
        }
    }
}
