/*
 * Registers a desktop logger, then picks a mode from the argument count. With fewer than two
 * arguments it builds the licence manager in initialise mode and exits 0. Otherwise it passes the
 * first two arguments, and an optional third, to an unlock step, exiting 1 only if that step
 * fails. The using block disposes the manager on every return.
 */
using System;

using SyreVan;
using SyreVan.Services;
using SyreVan.Licences;
using SyreVan.Logging;

namespace SyreVan.Licences.Activator
{
    internal static class Program
    {
        [STAThread]
        static int Main(string[] args)
        {
            // Initialise logger
            ServiceContainer.GlobalInstance.AddService<ILogger>(new DesktopLogger());

            // A null array or a single argument selects initialise mode, so args {"K"} ignores
            // "K".
            bool initialise = (args == null || args.Length < 2);

            using (LicenceManager lics = new LicenceManager(initialise))
            {
                if (initialise)
                {
                    Logger.Instance.Info("Initialised all products.");
                    return 0;
                }
                else
                {
                    Logger.Instance.Info("Unlocking licence");
                    if (!UnlockLicence(lics, args[0], args[1], args.Length > 2 ? args[2] : null))
                    {
                        Logger.Instance.Error("Failed to unlock licence");
                        return 1;
                    }
                }
                return 0;
            }
        }

        private static bool UnlockLicence(
            LicenceManager licenceManager,
            String userKey,
            String unlockCode,
            String markerFile)
        {
            // Passing "-" for both codes makes haveCodes false. The result is then true even
            // though the unlock still runs with the dashes.
            bool haveCodes = (userKey != "-" || unlockCode != "-");
            Licence newLicence = licenceManager.UnlockLicence(userKey, unlockCode, markerFile);
            bool unlocked = (newLicence != null && newLicence.LicenceState == LicenceStates.Valid);
            return (!haveCodes || unlocked);
        }
    }
}
