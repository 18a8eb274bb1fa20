/*
 * Defines the Photos plug-in and registers its viewer and camera live cells, its auto-content cell
 * with sample content, and its command handler. It creates a PhotosPlugIn for a grid viewer. It
 * also defines the internal command that selects a photos auto-content cell.
 */
using SyreVan.Grids.App.PlugIns;
using SyreVan.Grids.Grid3.Modules.GridViewer;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Framework;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Framework.Media;
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Grids.Storage.PlugIns.Framework;
using SyreVan.Grids.Storage.PlugIns.Photos.AutoContentCells;
using SyreVan.Grids.Storage.PlugIns.Photos.Commands;
using SyreVan.Grids.Storage.PlugIns.Photos.LiveCells;
using SyreVan.Translation;

namespace SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Photos
{
    public class PhotosPlugInDefinition : PlugInDefinitionBase<PhotosPlugIn>
    {
        public override string ID
        {
            get { return "Photos"; }
        }

        /// <summary>
        /// Each registration pairs a cell info singleton with the factory that builds that cell's
        /// view model or sample content.
        /// </summary>
        public PhotosPlugInDefinition()
        {
            RegisterLiveCell(ViewerLiveCellInfo.Instance, PhotoMediaViewModel.Create);
            RegisterLiveCell(CameraLiveCellInfo.Instance, CameraLiveCellViewModel.Create);
            RegisterAutoContentCell(PhotosAutoContentCellInfo.Instance, PhotosAutoContentSource.CreateSampleContent);
            CommandHandler = new PhotosCommandHandler(this);
        }

        /// <summary>
        /// Each call returns a new PhotosPlugIn bound to this definition and the given viewer.
        /// </summary>
        public override IPlugIn CreatePlugIn(GridViewer gridViewer, GridViewerPlugInState plugInState)
        {
            return new PhotosPlugIn(this, gridViewer);
        }

        public override EnabledPlugInSet AvailablePlugInSet
        {
            // The flags are combined with bitwise OR, so the plug-in is available in the Desktop,
            // IOS and MedicareBionics sets.
            get { return EnabledPlugInSet.Desktop | EnabledPlugInSet.IOS | EnabledPlugInSet.MedicareBionics; }
        }
    }

    public class PhotosSelectAutoContentCellCommandDefinition : SelectAutoContentCellCommandDefinition
    {
        /// <summary>
        /// Created on the first read of Instance and reused after that; the private constructor
        /// stops other code from making more instances.
        /// </summary>
        private static PhotosSelectAutoContentCellCommandDefinition _instance;
        public static PhotosSelectAutoContentCellCommandDefinition Instance
        {
            get { return _instance ?? (_instance = new PhotosSelectAutoContentCellCommandDefinition()); }
        }

        public const string CommandID = "internal.photosselectautocontentcell";

        private PhotosSelectAutoContentCellCommandDefinition()
        {
        }

        /// <summary>
        /// Wraps the given cell content in a new command of this definition through the base
        /// class's SetCellContentParameter.
        /// </summary>
        public static Command CreateCommand(CellContentBase cellContent)
        {
            var command = new Command(Instance);
            SetCellContentParameter(command.Parameters, cellContent);
            return command;
        }

        public override string ID { get { return CommandID; } }
    }
}
