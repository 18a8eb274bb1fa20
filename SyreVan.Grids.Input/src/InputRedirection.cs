/*
 * Holds two settable callbacks, one that redirects input and one that receives a
 * TargetChangingEventArgs when the target changes, behind a single shared instance. On Android,
 * Instance returns the object owned by InputManager.Current. On other platforms it returns a
 * lazily created static singleton.
 */
namespace SyreVan.Grids.Input
{
    using System;
    using System.Threading;
    using SyreVan.Grids.Input.Processors.Pointer.ActivationStrategies;
    using SyreVan.Grids.Storage;
    using SyreVan.Grids.Storage.Common;
    using SyreVan.Grids.Storage.Grid3.ComputerSettings;

    public class InputRedirection
    {
        public Action RedirectInput { get; set; }

        public Action<TargetChangingEventArgs> ChangeTarget { get; set; }

        public static InputRedirection Instance
        {
            get
            {
                if (PlatformUtility.PlatformType == PlatformType.Android)
                {
                    return InputManager.Current.InputRedirection;
                }

                if (_instance == null)
                {
                    // CompareExchange stores the new object only if _instance is still null, so
                    // threads racing on first access all get the same instance and any extra one
                    // is dropped.
                    Interlocked.CompareExchange(ref _instance, new InputRedirection(), null);
                }

                return _instance;
            }
        }

        private static InputRedirection _instance;
    }
}
