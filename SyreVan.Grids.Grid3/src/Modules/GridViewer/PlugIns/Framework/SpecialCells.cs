/*
 * Three holders, each pairing a special cell's info definition with the factory that builds its
 * view model: workspace, live and auto content cells. Each exposes its specific Info type
 * publicly. Each also implements ISpecialCellInfo.Info explicitly, so callers using the interface
 * see the base definition type.
 */
using System;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.AutoContent;
using SyreVan.Grids.Storage.PlugIns.Framework;
using SyreVan.Grids.Storage.PlugIns.Framework.SpecialCells;

namespace SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Framework
{
    public class WorkspaceCell : ISpecialCellInfo
    {
        public SpecialCellInfoDefinitionBase Info { get; }
        ISpecialCellInfoDefinition ISpecialCellInfo.Info => Info;
        /// <summary>
        /// The private setter means the fabricator is only assigned in the constructor.
        /// </summary>
        public WorkspaceFabrication<IPlugIn> ViewModelFabricator { get; private set; }

        public WorkspaceCell(SpecialCellInfoDefinitionBase info, WorkspaceFabrication<IPlugIn> fabricator)
        {
            Info = info;
            ViewModelFabricator = fabricator;
        }
    }

    public class LiveCell : ISpecialCellInfo
    {
        public ILiveCellInfoDefinition Info { get; }
        ISpecialCellInfoDefinition ISpecialCellInfo.Info => Info;
        public LiveCellFabrication<IPlugIn> ViewModelFabricator { get; private set; }

        /// <summary>
        /// This constructor is internal, as is AutoContentCell's, so only this assembly can create
        /// these cells. WorkspaceCell's constructor is public.
        /// </summary>
        internal LiveCell(ILiveCellInfoDefinition specialCellInfo, LiveCellFabrication<IPlugIn> fabricator)
        {
            Info = specialCellInfo;
            ViewModelFabricator = fabricator;
        }
    }

    public class AutoContentCell : ISpecialCellInfo
    {
        public AutoContentInfoDefinitionBase Info { get; }
        ISpecialCellInfoDefinition ISpecialCellInfo.Info => Info;
        /// <summary>
        /// The factory takes a bool and returns an AutoContentSource; it is stored as given and
        /// never called here.
        /// </summary>
        public Func<bool, AutoContentSource> EditViewModelFabricator { get; private set; }

        internal AutoContentCell(AutoContentInfoDefinitionBase autoContentCellInfo, Func<bool, AutoContentSource> fabricator)
        {
            Info = autoContentCellInfo;
            EditViewModelFabricator = fabricator;
        }
    }
}
