/*
 * Helpers for auto-content cells: they group cell view models by auto-content subtype in
 * row-then-column order, look up or lazily create the command collection for an auto-content type,
 * and check whether a content model's paginator is set to always be visible.
 * GetAutoContentCommandCollection changes the list it is given, so a second call for the same type
 * returns the collection the first call added.
 */
using System.Collections.Generic;
using System.Linq;

using SyreVan.Annotations;
using SyreVan.Extensions;

using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Grids.Storage.Grid3.Grids;
using SyreVan.Grids.Storage.PlugIns.AutoContent;

using SyreVan.Grids.Grid3.Modules.GridViewer.ViewModels;
using SyreVan.Grids.Grid3.Modules.GridViewer.ViewModels.CellContentViewModels;

namespace SyreVan.Grids.Grid3.Modules.GridViewer.Utils
{
    public static class AutoContentExtensions
    {
        /// <summary>
        /// Little extension method to group and arrange AutoLength cells by their CellSubType.
        /// Useful for doing things like laying out cells in automatic content paginators.
        /// </summary>
        /// <param name="cells">The cell collection.</param>
        /// <returns>A Dictionary of cells versus their CellSubType value.</returns>
        public static Dictionary<string, CellViewModelBase[]> GroupedAutoContentCells(this IEnumerable<CellViewModelBase> cells)
        {
            // Sorting happens before grouping because GroupBy keeps source order within each
            // group, so each array lists cells by row and then by column. Cells whose auto-content
            // type is not AutoContent are dropped, and a null subtype key would make ToDictionary
            // throw.
            return cells.
                Where(c => c.AutoContent.CellType == CellType.AutoContent).
                OrderBy(c => c.Row).
                ThenBy(c => c.Column).
                GroupBy(c => c.AutoContent.CellSubType).
                ToDictionary(t => t.Key, t => t.ToArray());
        }

        public static CommandCollection GetAutoContentCommandCollection(
            [NotNull] this AutoContentCommandCollectionList list,
            [NotNull] string autoContentType
        )
        {
            // When no entry matches the type, a new one is added with a single activate command
            // whose parameters carry the type, so the First call below finds a match.
            if (list.All(x => x.AutoContentType != autoContentType))
            {
                // Add activatecontentcommand if there isn't one yet.
                var activateAutoContentCommand = new Command(ActivateAutoContentCommandDefinition.Instance);
                AutoContentPageCommandDefinitionBase.SetAutoContentType(activateAutoContentCommand.Parameters, autoContentType);
                list.Add(new AutoContentCommandCollection
                {
                    AutoContentType = autoContentType,
                    Commands = new CommandCollection(new[] { activateAutoContentCommand })
                });
            }
            return list.First(x => x.AutoContentType == autoContentType).Commands;
        }

        public static bool IsAutoContentVisible(this IGridViewModel grid, CellContentModel model)
        {
            // Models that are not auto-content, or that have no subtype, count as not visible
            // here; otherwise the paginator keyed by the subtype decides.
            if (model.ContentType != CellType.AutoContent || string.IsNullOrEmpty(model.ContentSubType))
            {
                return false;
            }
            return grid.AutoContentPaginators[model.ContentSubType!].Source.AlwaysVisible;
        }
    }
}
