/*
 * Holds the per-grid settings that CellConverter.Convert needs for each cell. These are the
 * grid-level context, the grid name, the coordinate and scan-block converters, and the workspace
 * kind, state and position. Every property is assigned only in the constructor, so one instance
 * can be shared across all cells of a grid.
 */
using SyreVan.Grids.Storage.Grid2.UserSettings;

namespace SyreVan.Grids.Storage.Conversion.Grid2ToGrid3.Grids
{
    public class CellConverterContext
    {
        public GridConverterContext GridContext { get; private set; }
        /// <summary>
        /// Used as the key into the Grid 2 user's grids when CreateContent looks at the other cells
        /// of the same grid.
        /// </summary>
        public string GridName { get; private set; }
        public CoordinateConverter CoordinateConverter { get; private set; }
        public ScanBlockConverter ScanBlockConverter { get; private set; }
        public Workspace Workspace { get; private set; }
        public Grid2WorkspaceState WorkspaceState { get; private set; }
        /// <summary>
        /// WorkspaceX and WorkspaceY are compared directly with a Grid 2 cell's unconverted X and
        /// Y.
        /// </summary>
        public int WorkspaceX { get; private set; }
        public int WorkspaceY { get; private set; }

        public CellConverterContext(
            GridConverterContext gridContext,
            string gridName,
            CoordinateConverter coordinateConverter,
            ScanBlockConverter scanBlockConverter,
            Workspace workspace,
            Grid2WorkspaceState workspaceState,
            int workspaceX,
            int workspaceY)
        {
            GridContext = gridContext;
            GridName = gridName;
            CoordinateConverter = coordinateConverter;
            ScanBlockConverter = scanBlockConverter;
            Workspace = workspace;
            WorkspaceState = workspaceState;
            WorkspaceX = workspaceX;
            WorkspaceY = workspaceY;
        }
    }
}
