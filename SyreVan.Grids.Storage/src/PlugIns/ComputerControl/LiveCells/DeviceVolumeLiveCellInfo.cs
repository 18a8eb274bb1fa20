/*
 * Describes the device volume live cell through one shared instance. It gives the cell's texts,
 * its device category, a fixed sort order and an editable caption, and it names one command that
 * belongs to the cell.
 */
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Grids.Storage.PlugIns.Framework.SpecialCells;
using SyreVan.Translation;
using System.Collections.Generic;

namespace SyreVan.Grids.Storage.PlugIns.ComputerControl.LiveCells
{
    public class DeviceVolumeLiveCellInfo : LiveCellInfoDefinitionBase
    {
        #region Instancing

        /// <summary>
        /// The private constructor makes this field the only instance, and it is created when the
        /// class is initialized.
        /// </summary>
        public static readonly DeviceVolumeLiveCellInfo Instance = new DeviceVolumeLiveCellInfo();

        private DeviceVolumeLiveCellInfo()
        {

        }

        #endregion

        #region Overrides of LiveCellInfoDefinitionBase

        public override string CellSubType
        {
            // The only identifier here with a "Cell" suffix; the other sub-types shown do not have
            // one.
            get { return "ComputerControl.DeviceVolumeCell"; }
        }

        public override string DisplayName
        {
            get { return "Device volume".T("Live Cell Types"); }
        }

        public override string ShortDescription
        {
            get { return "Displays the current device volume and whether the device is muted.".T("Live Cell Types"); }
        }

        public override string LongDescription
        {
            // Same text and context as ShortDescription.
            get { return "Displays the current device volume and whether the device is muted.".T("Live Cell Types"); }
        }

        public override CommandCategory Category
        {
            // Filed under the device category rather than a computer control category, even though
            // it sits in the ComputerControl namespace.
            get { return CommandCategories.Grid3Device; }
        }

        public override int SortOrder
        {
            get { return 20; }
        }

        public override bool IsCaptionEditable
        {
            get { return true; }
        }

        public override IEnumerable<CommandDefinition> Commands
        {
            // Builds a new one-element array on every read, each holding the shared
            // DeviceVolumeCommandDefinition instance.
            get { return new[] { DeviceVolumeCommandDefinition.Instance }; }
        }

        #endregion
    }
}
