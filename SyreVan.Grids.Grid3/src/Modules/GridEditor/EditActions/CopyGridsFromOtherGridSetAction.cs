/*
 * Copies a chosen set of grids from another grid set into the destination grid collection as one
 * undoable edit. Execute first picks a non-clashing name for every grid to be copied, then copies
 * the grids under those names and points each copied cell's base style at a matching or newly
 * added destination style. It then adds the copies, rewrites grid-name command parameters through
 * the rename map and may update the destination licence key. The rename map and the added-styles
 * list are filled by execute and read by undo, so undo relies on execute having run.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SyreVan.Grids.Storage.Common;
using SyreVan.Grids.Storage.Grid3;
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Grids.Storage.Grid3.Grids;
using SyreVan.Grids.Storage.Grid3.Styles;
using SyreVan.Grids.Storage.PlugIns.Navigation;
using SyreVan.Grids.Grid3.Modules.GridEditor.ViewModels.Tabs;
using SyreVan.Grids.Grid3.Modules.GridViewer.ViewModels;
using SyreVan.Grids.Grid3.Modules.GridViewer.Utils;

namespace SyreVan.Grids.Grid3.Modules.GridEditor.EditActions
{
    public class CopyGridsFromOtherGridSetAction : GridSetEditAction
    {
         readonly BackstageGridsViewModel _backstageGridsViewModel;
         readonly string _sourceGridSetLicenceKey;
         readonly StyleData _sourceGridSetStyles;
         readonly List<GridContainer> _gridsToCopy;
         readonly GridViewModelCollection _destinationGrids;
        /// <summary>
        /// Maps each source grid name to the name its copy gets in the destination. Jump-target
        /// rewriting reads it, and undo uses its values to delete the copies.
        /// </summary>
        readonly Dictionary<string, string> _gridRenameMap = new Dictionary<string, string>();
        /// <summary>
        /// Styles cloned into the destination style collection during execute, kept so undo can
        /// remove exactly these instances.
        /// </summary>
        readonly List<GridSetStyle> _addedGridSetStyles = new List<GridSetStyle>();
        /// <summary>
        /// Captured when the action is built, not when it runs, so undo restores the key the
        /// destination had at construction time.
        /// </summary>
        readonly string _previousLicenceKey;

        public CopyGridsFromOtherGridSetAction(BackstageGridsViewModel backstageGridsViewModel, GridSet sourceGridSet, List<GridContainer> gridsToCopy, GridViewModelCollection destinationGrids)
        {
            _backstageGridsViewModel = backstageGridsViewModel;
            _sourceGridSetLicenceKey = sourceGridSet.Settings.LicenceKey;
            _sourceGridSetStyles = sourceGridSet.CellStyles;
            _gridsToCopy = gridsToCopy;
            _destinationGrids = destinationGrids;
            _previousLicenceKey = destinationGrids.GridSet.Settings.LicenceKey;
        }

        protected override void OnExecute()
        {
            // Clearing makes a repeated execute start fresh instead of mixing in names and styles
            // from an earlier run.
            _gridRenameMap.Clear();
            _addedGridSetStyles.Clear();
            // Precalculate grid name mapping
            foreach (GridContainer gridToCopy in _gridsToCopy)
            {
                // Names are chosen in source order, and each choice also avoids names already
                // given to earlier copies, so two copies are never given the same name.
                _gridRenameMap[gridToCopy.Name] = GetUniqueGridName(_gridRenameMap, gridToCopy.Name);
            }

            var copiedGridContainers = _gridsToCopy.Select(g => g.Copy(_destinationGrids.GridSet, _gridRenameMap[g.Name])).ToList();

            // Runs before the copies are added, so their cells already reference destination style
            // keys when they enter the collection.
            _addedGridSetStyles.AddRange(MapGridSetStyles(copiedGridContainers, _sourceGridSetStyles, _destinationGrids.GridSet.CellStyles));

            _destinationGrids.AddRange(copiedGridContainers);
            // Gathers the commands of every cell of every copy, treating a null cell command list
            // as empty, plus each grid's own commands.
            FixJumpCommandTargets(copiedGridContainers.SelectMany(g => g.Grid.Cells.SelectMany(x => x.Content.Commands ?? Enumerable.Empty<Command>()).Concat(g.Grid.Commands)));

            // The key starts as the source key, and CanImport may replace it through the ref
            // parameter. A false result aborts with an exception, and an empty result leaves the
            // destination key untouched.
            var importLicenceKey = _sourceGridSetLicenceKey;
            if (!CanImport(_sourceGridSetLicenceKey, ref importLicenceKey))
            {
                throw new InvalidOperationException();
            }

            if (!string.IsNullOrEmpty(importLicenceKey))
            {
                _destinationGrids.GridSet.Settings.LicenceKey = importLicenceKey;
            }

        }

        /// <summary>
        /// Rewrites BasedOnStyle of each copied cell in place and returns the styles that had to be
        /// created. cellStyleMap caches the outcome per source key, so each distinct source style
        /// is looked up once however many cells use it. A key missing from the source styles
        /// throws. E.g. 40 cells on two source styles, one of which Matches a destination style,
        /// cost two lookups and return one new style.
        /// </summary>
        private static IEnumerable<GridSetStyle> MapGridSetStyles(IEnumerable<GridContainer> copiedGrids, StyleData sourceGridSetStyles, StyleData destinationGridSetStyles)
        {
            var addedGridSetStyles = new List<GridSetStyle>();
            var cellStyleMap = new Dictionary<string, string>();
            foreach (var c in copiedGrids.SelectMany(g => g.Grid.Cells))
            {
                var cellStyleKey = c.Content.Style.BasedOnStyle;
                if (!cellStyleMap.ContainsKey(cellStyleKey))
                {
                    var sourceGridSetStyle = sourceGridSetStyles.Styles.FirstOrDefault(s => s.Key == cellStyleKey);
                    if (sourceGridSetStyle == null)
                    {
                        throw new Exception($"Could not find grid set style {cellStyleKey} cell({c.X},{c.Y}) is based on when making copy of grid");
                    }
                    var destinationGridSetStyle = destinationGridSetStyles.Styles.FirstOrDefault(s => s.Matches(sourceGridSetStyle));

                    if (destinationGridSetStyle != null)
                    {
                        cellStyleMap[cellStyleKey] = destinationGridSetStyle.Key;
                    }
                    else
                    {
                        var newGridSetStyle = CreateCopyGridSetStyle(sourceGridSetStyle, destinationGridSetStyles);
                        cellStyleMap[cellStyleKey] = newGridSetStyle.Key;
                        addedGridSetStyles.Add(newGridSetStyle);
                    }
                }

                c.Content.Style.BasedOnStyle = cellStyleMap[cellStyleKey];
            }

            return addedGridSetStyles;
        }

        /// <summary>
        /// Returns true, leaving the ref key as it is, when either key is null or empty or both are
        /// equal. When two different keys both start with "VHEO", the ref key becomes "VHEOX" and
        /// the result is true; any other pair returns false.
        /// </summary>
        public static bool CanImport(string sourceLicenceKey, ref string destinationLicenceKey)
        {
            //override for any licence codes allowed to override
            if (string.IsNullOrEmpty(destinationLicenceKey) || string.IsNullOrEmpty(sourceLicenceKey) || destinationLicenceKey == sourceLicenceKey)
            {
                return true;
            }
            if (destinationLicenceKey.StartsWith("VHEO") && sourceLicenceKey.StartsWith("VHEO"))
            {
                destinationLicenceKey = "VHEOX";
                return true;
            }
            return false;
        }

        private void FixJumpCommandTargets(IEnumerable<Command> commands)
        {
            foreach (var command in commands)
            {
                // Only commands whose definition carries a grid name are changed. A name not in
                // the rename map, such as a jump to a grid that was not copied, is written back
                // unchanged.
                if (command.CommandDefinition is IGridNameCommandDefinition)
                {
                    var oldGridName = BaseGridNameCommandDefinition.GetGridName(command.Parameters);

                    var newGridName = _gridRenameMap.ContainsKey(oldGridName) ? _gridRenameMap[oldGridName] : oldGridName;


                    BaseGridNameCommandDefinition.SetGridName(command.Parameters, newGridName);
                }
            }
        }

        /// <summary>
        /// Treats as taken both the destination grid set's names and the names already assigned in
        /// nameMap. It appends " 2", " 3" and so on until the name is free, comparing without case.
        /// E.g. with "Home" and "home 2" present, "Home" becomes "Home 3".
        /// </summary>
        private string GetUniqueGridName(Dictionary<string, string> nameMap, string gridName)
        {
            var existingNames = _destinationGrids.GridSet.GridNames.Union(nameMap.Values).ToList();
            var nonConflictingName = gridName;
            int i = 2;
            while (existingNames.Any(x => x.Equals(nonConflictingName, StringComparison.OrdinalIgnoreCase)))
            {
                nonConflictingName = $"{gridName} {i++}";
            }
            return nonConflictingName;
        }

        private static GridSetStyle CreateCopyGridSetStyle(GridSetStyle sourceGridSetStyle, StyleData destinationGridSetStyles)
        {
            var copy = sourceGridSetStyle.Clone();

            // The clone's name is made unique among the display names of the destination styles
            // before the clone is added there.
            copy.Name = CollectionHelper.GetUniqueItemName(copy.DisplayName, true, destinationGridSetStyles.Styles.Select(s => s.DisplayName));
            copy.Key = null; //The setter of the Name property above fixes the key, so set it back to null

            // The style joins the destination collection immediately, during mapping, rather than
            // when the grids are added.
            destinationGridSetStyles.Styles.Add(copy);

            return copy;
        }

        protected override void OnUndo()
        {
            // Deletes each copy by the name it was given, which the rename map holds as its
            // values.
            foreach (var newGridName in _gridRenameMap.Values)
            {
                _destinationGrids.Delete(newGridName);
            }

            foreach (var style in _addedGridSetStyles)
            {
                _destinationGrids.GridSet.CellStyles.Styles.Remove(style);
            }

            _destinationGrids.GridSet.Settings.LicenceKey = _previousLicenceKey;

            // Make sure no grids are still selected in the backstage
            _backstageGridsViewModel.SelectedItem = null;
        }
    }
}
