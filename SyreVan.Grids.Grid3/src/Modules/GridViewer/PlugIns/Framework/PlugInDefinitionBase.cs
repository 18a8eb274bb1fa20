using System;
using System.Collections.Generic;
using System.Linq;
using SyreVan.Grids.Grid3.Modules.GridViewer.Commands;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.AutoContent;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Framework.LiveCells;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Framework.Workspace;
using SyreVan.Grids.Grid3.Modules.GridViewer.ViewModels.CellContentViewModels;
using SyreVan.Grids.Storage.Grid3.Grids;
using SyreVan.Grids.Storage.Grid3.Styles;
using SyreVan.Grids.Storage.PlugIns.Framework;
using SyreVan.Grids.Storage.PlugIns.Framework.SpecialCells;

namespace SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Framework
{
    public abstract class PlugInDefinitionBase<T> : IPlugInDefinition where T : IPlugIn
    {
        private readonly List<LiveCell> _liveCellTypes = new List<LiveCell>();
        private readonly List<AutoContentCell> _autoContentCellTypes = new List<AutoContentCell>();
        private readonly List<WorkspaceCell> _workspaceCellTypes = new List<WorkspaceCell>();

        protected PlugInDefinitionBase()
        {
        }

        public abstract string ID { get; }
        public abstract IPlugIn CreatePlugIn(GridViewer gridViewer, GridViewerPlugInState plugInState);

        public IGridCommandHandler ExplorerCommandHandler { get; protected set; }
        public IGridCommandHandler CommandHandler { get; protected set; }

        public IEnumerable<LiveCell> LiveCellTypes
        {
            get { return _liveCellTypes; }
        }
        public IEnumerable<AutoContentCell> AutoContentCellTypes
        {
            get { return _autoContentCellTypes; }
        }
        public IEnumerable<WorkspaceCell> WorkspaceCellTypes
        {
            get { return _workspaceCellTypes; }
        }

        /// <summary>
        /// Registers a specific type of workspace cell that this plug-in supports.
        /// </summary>
        /// <param name="definition">
        /// Definition of the cell. This provides information such as caption, sub-type.
        /// </param>
        /// <param name="fabricator">
        /// Creates the cell at runtime.
        /// </param>
        protected void RegisterWorkspace(WorkspaceInfoDefinitionBase definition, WorkspaceFabrication<T> fabricator)
        {
            _workspaceCellTypes.Add(new WorkspaceCell(definition, (IPlugIn plugIn, WorkspaceFabricationParameters parameters) => fabricator((T) plugIn, parameters)));
        }

        /// <summary>
        /// Registers a specific type of live cell that this plug-in supports.
        /// </summary>
        /// <param name="liveCellInfo">
        /// Definition of the cell. This provides information such as caption, sub-type.
        /// </param>
        /// <param name="fabricator">
        /// Creates the cell at runtime.
        /// </param>
        protected void RegisterLiveCell(ILiveCellInfoDefinition liveCellInfo, LiveCellFabrication<T> fabricator)
        {
            _liveCellTypes.Add(new LiveCell(liveCellInfo, (IPlugIn plugIn, LiveCellFabricationParameters parameters) => fabricator((T) plugIn, parameters)));
        }

        /// <summary>
        /// Registers a specific type of live cell that this plug-in supports when the cell representation is implemented as across multiple cells.
        /// </summary>
        /// <param name="liveCellInfo">
        /// Definition of the cell. This provides information such as caption, sub-type.
        /// </param>
        /// <param name="contentFabricator">
        /// Creates the content for cell at runtime.
        /// </param>
        protected void RegisterLiveCell(ILiveCellInfoDefinition liveCellInfo, LiveCellContentFabrication<T> contentFabricator)
        {
            _liveCellTypes.Add(new LiveCell(liveCellInfo, (IPlugIn plugIn, LiveCellFabricationParameters parameters) => new LiveCellContentViewModel(liveCellInfo.CellSubType, null, null, parameters.Style, parameters.Commands, contentFabricator((T)plugIn, parameters))));
        }

        /// <summary>
        /// Registers a specific type of auto content cell that this plug-in supports.
        /// </summary>
        protected void RegisterAutoContentCell(AutoContentInfoDefinitionBase autoContentCellInfo, Func<int, CellContentBase> thumbnailFabricator, Func<AutoContentSource> editorFabricator = null, bool isAutomaticMoreEnabled = true)
        {
            RegisterAutoContentCell(autoContentCellInfo, fabricator: (isThumbnail) =>
                {
                    if (isThumbnail == false && editorFabricator != null)
                        return editorFabricator();

                    return new EditingAutoContentSource(autoContentCellInfo, thumbnailFabricator, isAutomaticMoreEnabled);
                });
        }

        /// <summary>
        /// Registers a specific type of auto content cell that this plug-in supports.
        /// </summary>
        protected void RegisterAutoContentCell(AutoContentInfoDefinitionBase autoContentCellInfo, Func<int, CellContentBase> thumbnailFabricator)
        {
            RegisterAutoContentCell(autoContentCellInfo, fabricator: (isThumbnail) =>
            {
                return new EditingAutoContentSource(autoContentCellInfo, thumbnailFabricator, true);
            });
        }

        /// <summary>
        /// Registers a specific type of auto content cell that this plug-in supports.
        /// </summary>
        protected void RegisterAutoContentCell(AutoContentInfoDefinitionBase autoContentCellInfo, Func<bool, AutoContentSource> fabricator)
        {
            _autoContentCellTypes.Add(new AutoContentCell(autoContentCellInfo, fabricator));
        }

        /// <summary>
        /// The platforms on which this plugin is permitted to be active
        /// </summary>
        public virtual EnabledPlugInSet AvailablePlugInSet => EnabledPlugInSet.Desktop
                                                              | EnabledPlugInSet.IOS
                                                              | EnabledPlugInSet.Medicare
                                                              | EnabledPlugInSet.MedicareBionics;

        /// <summary>
        /// Check availability of this plugin on the current device
        /// </summary>
        public bool IsPlugInAvailable => AvailablePlugInSet.HasFlag(GridApp.PlugInSet);

        /// <summary>
        /// Checks availability of this plugin on a supplied platform
        /// </summary>
        public bool IsPluginAvailableOnPlatform(EnabledPlugInSet plugInSet) => AvailablePlugInSet.HasFlag(plugInSet);

        /// <summary>
        /// Returns available special cell information for a specific cell type and sub-type
        /// </summary>
        /// <returns> available special cell information for a specific cell type and sub-type </returns>
        public IEnumerable<ISpecialCellInfoDefinition> GetSpecialCellInfo(CellType cellType, string cellSubType)
        {
            switch (cellType)
            {
                case CellType.Workspace:
                    return _workspaceCellTypes.Select(w => w.Info).Where(x => x.CellSubType == cellSubType);
                case CellType.AutoContent:
                    return _autoContentCellTypes.Select(w => w.Info).Where(x => x.CellSubType == cellSubType);
                case CellType.Live:
                    return _liveCellTypes.Select(w => w.Info).Where(x => x.CellSubType == cellSubType);
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }
    }
}
