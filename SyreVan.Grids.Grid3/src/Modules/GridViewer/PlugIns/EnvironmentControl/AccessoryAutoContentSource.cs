/*
 * Builds the list of accessory buttons for one accessory action definition. It keeps only the
 * accessory archive's settings whose type matches the definition's accessory type, wraps each one
 * in an AccessoryCellContent and sorts the result by caption. The constructor fills the list
 * straight away and GetItems hands it out. Refresh rebuilds the list and raises a change
 * notification. GetCommands turns an accessory cell into its select command.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.AutoContent;
using SyreVan.Grids.Grid3.Framework.Storage;
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Grids.Storage.PlugIns.EnvironmentControl;
using SyreVan.Grids.Storage.PlugIns.Framework.SpecialCells;
using SyreVan.Grids.Storage.Grid3.ComputerSettings.EnvironmentControl;

namespace SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.EnvironmentControl
{
    /// <summary>
    /// Gives a grid of buttons that each control an accessory from the collection.
    /// </summary>
    internal class AccessoryAutoContentSource : AutoContentSource
    {
        private readonly AccessoryActionCommandDefinition _definition;
        private List<AccessoryCellContent> _accessories;

        /// <summary>
        /// Creates an accessory button with an appropriate label and symbol, but no real settings.
        /// </summary>
        public static CellContentBase CreateSampleContent(AccessoryActionCommandDefinition definition, int index)
        {
            // The settings carry only a friendly name, built from the definition's display name
            // and the index; for example, "Light" with index 3 gives "Light 3".
            return new AccessoryCellContent(definition, new AccessorySettings()
                                                        {
                                                            FriendlyName = string.Format("{0} {1}", ((CommandDefinition)definition).DisplayName, index)
                                                        });
        }

        public override AutoContentInfoDefinitionBase CellInfo
        {
            // The info is looked up by the definition given to the constructor.
            get { return EnvironmentControlConstants.AccessoryAutoContentInfos[_definition]; }
        }

        public override IEnumerable<CellContentBase> GetItems(out CellContentBase optionalLastPageItem)
        {
            // No extra item is reserved for the last page.
            optionalLastPageItem = null;
            // Returns the list built by the most recent PopulateAccessories call.
            return _accessories;
        }

        public AccessoryAutoContentSource(AccessoryActionCommandDefinition definition)
        {
            _definition = definition;
            // The list must exist before GetItems is called, so it is built during construction.
            PopulateAccessories();
        }

        private void PopulateAccessories()
        {
            // The list is replaced, not edited in place. OrderBy is stable, so accessories with
            // equal captions keep their archive order.
            _accessories = GridApp.AccessoriesArchive.AccessorySettings
                .Where(x => x.Type == _definition.AccessoryType)
                .Select(x => new AccessoryCellContent(_definition, x))
                .OrderBy(x => x.Caption)
                .ToList();
        }

        public override void Refresh()
        {
            PopulateAccessories();
            // Listeners are told only after the new list is in place, so they read the rebuilt
            // items.
            RaiseAutoContentChanged(false, true);
        }

        public override IEnumerable<Command> GetCommands(CellContentBase cellContent)
        {
            // Cells of any other type yield an empty sequence.
            var accessoryCell = cellContent as AccessoryCellContent;
            if (accessoryCell != null)
                yield return accessoryCell.CreateCommand();
        }
    }
}
