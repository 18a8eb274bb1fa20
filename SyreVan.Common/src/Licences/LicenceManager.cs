/*
 * Stand-in for the machine's licensing service, which holds the licences activated on this computer
 * and checks unlock codes. That service is the maker's and can't be had, so this stand-in refuses:
 * no product is licensed on this machine and every unlock fails. Initialising only logs.
 */
using System;

namespace SyreVan.Licences
{
    public sealed class LicenceManager : ILicenceSource, IDisposable
    {
        public LicenceManager(bool initialise)
        {
            if (initialise)
            {
                Logger.Instance.Info("Licence store: nothing to initialise, no licensing service on this machine.");
            }
        }

        public Licence GetLicence(string licenceCode)
        {
            return new Licence(LicenceStates.Unlicenced, 0);
        }

        public Licence UnlockLicence(string userKey, string unlockCode, string markerFile)
        {
            Logger.Instance.Warn("Licence unlock refused: no licensing service on this machine.");
            return new Licence(LicenceStates.Invalid, 0);
        }

        public void Dispose()
        {
        }
    }
}
