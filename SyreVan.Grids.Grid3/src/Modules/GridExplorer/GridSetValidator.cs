/*
 * Checks the licence attached to a gridset and turns its state into one of three outcomes: the
 * gridset passes silently, the user gets a notification, or a GridSetLicenceException is thrown. A
 * gridset with no licence key passes at once. Otherwise the product licence manager from the
 * global service container ensures the product is installed, then fetches its licence and product
 * name. Activated and subscribed licences return early, so logging and notifying happen only for
 * the other states.
 */
using System;
using SyreVan.Common;
using SyreVan.Grids.Grid3.Framework.Licencing;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Framework;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Framework.Services;
using SyreVan.Grids.Storage.Grid3;
using SyreVan.Services;
using SyreVan.Symbols;
using SyreVan.Translation;

namespace SyreVan.Grids.Grid3.Modules.GridExplorer
{
    public static class GridSetValidator
    {
        public static void Validate(GridSet gridSet, bool notifyBeforeExceptions = false)
        {
            var key = gridSet.Settings.LicenceKey;
            if (string.IsNullOrEmpty(key))
            {
                return; // No licence key specified
            }

            var productManager = ServiceContainer.GlobalInstance.GetService<IProductLicenceManager>();
            string msg = null;
            bool throwException = false;

            productManager.EnsureProductInstalled(key);
            var licence = productManager.GetLicence(key);

            // Falls back to the gridset's display name when the manager gives no product name.
            var productName = productManager.GetProductName(key) ?? gridSet.DisplayName;

            switch (licence.LicenceState)
            {
                case LicenceStates.Activated:
                case LicenceStates.Subscribed:
                    return;
                // Not-activated and expired licences share one message, and both block use by
                // throwing.
                case LicenceStates.NotActivated:
                case LicenceStates.Expired:
                    msg = String.Format(StringTranslator.T("The licence for {0} is not activated on this computer.", "Grid Explorer"),
                                        productName);
                    throwException = true;
                    break;
                // Demo licences never throw. The reminder is left out only when the
                // GetGrid3Licence licence is also in demo and
                // ProductLicenceIncludedWithGrid3Licence reports this key as included.
                case LicenceStates.Demo:
                    if (productManager.GetGrid3Licence().LicenceState != LicenceStates.Demo ||
                        !productManager.ProductLicenceIncludedWithGrid3Licence(key))
                    {
                        msg = StringTranslator.GetPlural(
                            StringTranslator.T("You are currently evaluating {0}. You have {1} days remaining.", "Grid Explorer"),
                            productName, licence.DemoDaysRemaining);
                    }
                    break;
                default:
                    msg = StringTranslator.T("There was an error checking the gridset licence.", "Licences");
                    throwException = true;
                    break;
            }

            Logger.Instance.InfoFormat(
                "User is not licenced for '{0}'. Licence state: '{1}'. Demo days remaining: {2}",
                key, licence.LicenceState, licence.DemoDaysRemaining);

            // When notifyBeforeExceptions is false, a blocking message reaches only the exception.
            // A demo reminder is enqueued whenever one was built.
            if (notifyBeforeExceptions || !throwException)
            {
                if (!String.IsNullOrEmpty(msg))
                {
                    Notification.Enqueue(msg, new LibrarySymbol("[GRID3X]gridexplorer.wmf"), Colors.DarkGray,
                                         null, null);
                }
            }

            // Thrown after the notification step, so with notifyBeforeExceptions set the user sees
            // the message even though validation fails.
            if (throwException)
            {
                throw new GridSetLicenceException(msg);
            }
        }
    }

}
