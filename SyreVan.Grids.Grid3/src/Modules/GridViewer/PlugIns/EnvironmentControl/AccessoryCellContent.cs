/*
 * Shows one accessory as a grid cell. The caption is the accessory's friendly name, and the image
 * is the accessory's own resolved image or, when that resolves to null, the action definition's
 * symbol. CreateCommand wraps the stored settings in a select-accessory command.
 */
using SyreVan.Grids.Grid3.Framework.Storage;
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Grids.Storage.Grid3.ComputerSettings.EnvironmentControl;
using SyreVan.Grids.Storage.PlugIns.EnvironmentControl;

namespace SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.EnvironmentControl
{
    public class AccessoryCellContent : CellContentBase
    {
        private readonly AccessorySettings _accessory;

        public AccessorySettings Accessory
        {
            get { return _accessory; }
        }

        /// <summary>
        /// The null-coalescing fallback means an accessory without a resolvable image still gets
        /// the definition's symbol.
        /// </summary>
        public AccessoryCellContent(AccessoryActionCommandDefinition definition, AccessorySettings accessory)
            : base(accessory.FriendlyName, GridImageResolver.ResolveImage(accessory.Image, false) ?? definition.Symbol)
        {
            _accessory = accessory;
        }

        public virtual Command CreateCommand()
        {
            var selectCommand = new Command(SelectAccessoryAutoContentCommandDefinition.Instance);
            // Each call builds a fresh command and stores this cell's accessory in that command's
            // parameter set.
            SelectAccessoryAutoContentCommandDefinition.SetAccessory(selectCommand.Parameters, _accessory);
            return selectCommand;
        }
    }
}
