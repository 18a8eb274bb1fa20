/*
 * Exposes the switch adapters as an enumerable of SwitchAdapter through the read-only All
 * property.
 */
using SyreVan.Grids.Storage.Grid3.ComputerSettings;
using System.Collections.Generic;

namespace SyreVan.Grids.Storage.Services
{
    public interface ISwitchAdapterProvider
    {
        #region Properties

        IEnumerable<SwitchAdapter> All { get; }

        #endregion Properties
    }
}
