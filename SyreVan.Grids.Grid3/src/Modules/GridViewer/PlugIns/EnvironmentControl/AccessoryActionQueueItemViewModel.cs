/*
 * A queue entry that pairs an accessory string with the AccessoryAction to run on it. The display
 * name and image are held by the base QueueItemViewModel, and both values are fixed once
 * constructed.
 */
using SyreVan.Grids.Storage.PlugIns.EnvironmentControl;
using SyreVan.Symbols;

namespace SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.EnvironmentControl
{
    public class AccessoryActionQueueItemViewModel : QueueItemViewModel
    {
        #region Constructors
        public AccessoryActionQueueItemViewModel(string accessory, AccessoryAction action, string name, ISymbol image)
            : base(name, image)
        {
            Accessory = accessory;
            Action = action;
        }
        #endregion

        #region Properties

        public string Accessory { get; private set; }
        public AccessoryAction Action { get; private set; }
        #endregion
    }
}
