/*
 * Keeps platform settings that are set once at startup; PlatformType and everything that depends
 * on it fail with NullReferenceException until those settings are set.
 */
using SyreVan.Grids.Storage;
using SyreVan.Threading;
using System;
using System.Threading.Tasks;

namespace SyreVan.Grids.Storage {
	public static class PlatformUtility
	{
        private static IPlatformSettings _platformSettings;

        public static PlatformType PlatformType { get { return _platformSettings.PlatformType; } }

        /// <summary>The encoding of names in archives shared between platforms.</summary>
        public static System.Text.Encoding CrossPlatformEncoding => System.Text.Encoding.UTF8;

        public static void OneTimeInitializePlatformSettings(IPlatformSettings platformSettings)
        {
            // The first settings passed win.
            if (_platformSettings == null)
                _platformSettings = platformSettings;
        }

        public static string AppName
        {
            get
            {
                return PlatformType == PlatformType.iOS ? "Grid" : "Grid 3";
            }
        }

        public static void RunInBackgroundOnIOS(Action action)
        {
            if (PlatformType == PlatformType.iOS)
            {
                // On iOS, an action started on the UI thread is queued to the thread pool and the
                // method returns without waiting; elsewhere, the action runs synchronously on the
                // caller's thread.
                if(SyreVan.Services.ServiceContainer.GlobalInstance.GetService<IDispatcher>().CurrentlyOnUIThread)
                {
                    Task.Run(action);
                    return;
                }
            }
            action();
        }
    }
}
