/*
 * Keeps one paginator per auto-content type string for a grid and creates each one the first time
 * its type is asked for. The source for a new paginator comes from the running plug-in manager;
 * when there is no manager it comes from the static plug-in definitions, and when neither gives
 * one an empty UnknownAutoContentSource is used. The grid's auto-content cells and page commands
 * are grouped by type once, cached, and shared by every paginator until an invalidation clears the
 * cache. OnGridChanged first tells each existing source about the new grid, then rebuilds the
 * caches and gives each paginator its new cells and page directions.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using SyreVan.ComponentModel;
using SyreVan.Grids.Grid3.Modules.GridViewer.Utils;
using SyreVan.Grids.Grid3.Modules.GridViewer.ViewModels;
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Framework;
using SyreVan.Grids.Storage.PlugIns.AutoContent;
using SyreVan.Grids.Storage.PlugIns.Framework.SpecialCells;

namespace SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.AutoContent
{
    public class AutoContentPaginatorCollection : DisposableBase, IEnumerable<AutoContentPaginator>
    {
        /// <summary>
        /// Keyed by auto-content type; it holds only paginators the indexer has already created.
        /// </summary>
        private readonly Dictionary<string, AutoContentPaginator> _autoContentPaginators = new Dictionary<string, AutoContentPaginator>();
        private readonly GridViewModel _grid;
        private readonly IPlugInManager _plugInManager;
        private readonly bool _useThumbnailContent;
        /// <summary>
        /// Lazy caches built from the grid's cells; null means they must be rebuilt on next use, so
        /// both are cleared together on invalidation.
        /// </summary>
        private Dictionary<string, CellViewModelBase[]> _autoContentCells;
        private Dictionary<string, AutoContentPageDirection[]> _autoContentCommands;

        public bool UseThumbnailContent => _useThumbnailContent;

        public AutoContentPaginatorCollection(GridViewModel grid, IPlugInManager plugInManager, bool useThumbnailContent)
        {
            _grid = grid;
            _plugInManager = plugInManager;
            _useThumbnailContent = useThumbnailContent;
        }

        /// <summary>
        /// Reading an unknown type creates, stores and returns its paginator, so this getter has
        /// side effects and never hands back null for a type it could store.
        /// </summary>
        public AutoContentPaginator this[string autoContentType]
        {
            get
            {
                if (!_autoContentPaginators.ContainsKey(autoContentType))
                {
                    AutoContentSource source = null;
                    if (_plugInManager != null)
                    {
                        // The manager is asked for a source only if some loaded plug-in lists a
                        // cell type whose CellSubType equals the requested type; otherwise source
                        // stays null and the unknown-source path below runs. The cast assumes
                        // every listed Info is a SpecialCellInfoDefinitionBase.
                        if (_plugInManager.PlugIns.SelectMany(p => p.Definition.AutoContentCellTypes).Any(x => ((SpecialCellInfoDefinitionBase)x.Info).CellSubType == autoContentType))
                        {
                            source = _plugInManager.GetPlugInForAutoContent(autoContentType).GetAutoContentSource(autoContentType);
                        }
                    }
                    else
                    {
                        // fall back to creating the AutoContentSource from the static list of plugin definitions
                        var autoContentSource = GridApp.PlugInDefinitions.CreateAutoContentSource(autoContentType, UseThumbnailContent);
                        if (autoContentSource != null)
                        {
                            // Only sources from the static fallback and the unknown source go
                            // through TryAddDisposable; a source from the plug-in manager does
                            // not.
                            TryAddDisposable(() => autoContentSource, out source);
                        }
                    }

                    // Reached when the manager does not list the type or the static definitions
                    // return null. The error is logged and an empty source is put in so a
                    // paginator can still be built.
                    if (source is null)
                    {
                        Logger.Instance.Error($"{nameof(AutoContentPaginator)} could not provide auto content of type '{autoContentType}'");
                        TryAddDisposable(() => new UnknownAutoContentSource(autoContentType), out source);
                    }

                    // The paginator gets the cells and page directions from the shared caches. It
                    // is stored only when TryAddDisposable succeeds.
                    if (TryAddDisposable(() => new AutoContentPaginator(_grid.GridSet.CultureInfo, source, GetCells(autoContentType), GetPageCommands(autoContentType), _grid), out var paginator))
                    {
                        // The new source is told about the current grid before first use, as
                        // OnGridChanged does for sources that already exist.
                        paginator.Source.OnGridChanged(_grid.Model.Grid);
                        _autoContentPaginators.Add(autoContentType, paginator);
                    }
                }
                return _autoContentPaginators[autoContentType];
            }
        }

        public void OnGridChanged()
        {
            var grid = _grid.Model.Grid;
            foreach (var p in this)
            {
                p.Source.OnGridChanged(grid);
            }
            
            InvalidateGridAutoContentCells();
        }

        /// <summary>
        /// Passing a type refreshes only that paginator, creating it if needed; passing null
        /// refreshes every existing one. Both caches are cleared first so the GetCells and
        /// GetPageCommands calls below rebuild them once from the current cells and share the
        /// result across types.
        /// </summary>
        public void InvalidateGridAutoContentCells(string autoContentType = null)
        {
            _autoContentCells = null;
            _autoContentCommands = null;
            // The keys are copied to an array so the loop works on a snapshot of the types that
            // exist when it starts.
            foreach (var t in autoContentType != null ? new[] { autoContentType } : _autoContentPaginators.Keys.ToArray())
            {
                this[t].InvalidateGridAutoContentCells(GetCells(t), GetPageCommands(t));
            }
        }

        private CellViewModelBase[] GetCells(string autoContentType)
        {
            if (_autoContentCells == null)
            {
                _autoContentCells = _grid.Cells.GroupedAutoContentCells();
            }

            // A type with no matching cells gets an empty array, not null.
            return _autoContentCells.TryGetValue(autoContentType, out var cells) ? cells : [];
        }

        private AutoContentPageDirection[] GetPageCommands(string autoContentType)
        {
            if (_autoContentCommands == null)
            {
                // Gathers the command lists of every cell, keeps only page commands, and groups
                // their page directions under the CellSubType of the auto-content type registered
                // for each command definition. For example, two cells holding page commands for
                // type X give X mapped to an array of those two directions in cell order, because
                // a lookup keeps the input order inside each group.
                _autoContentCommands = _grid.Cells.Select(c => c.AutoContent.CommandsContent.Model)
                                                  .Where(c => c != null)
                                                  .SelectMany(c => c)
                                                  .Where(c => c.CommandDefinition is AutoContentPageCommandDefinition)
                                                  .ToLookup(c => ((SpecialCellInfoDefinitionBase)GridApp.AutoContentTypes[c.CommandDefinition]).CellSubType, c => AutoContentPageCommandDefinition.GetPageDirection(c.Parameters))
                                                  .ToDictionary(c => c.Key, c => c.ToArray());
                
            }

            return _autoContentCommands.TryGetValue(autoContentType, out var direction) ? direction : [];
        }

        /// <summary>
        /// Enumerates only paginators already created; it never creates one.
        /// </summary>
        public IEnumerator<AutoContentPaginator> GetEnumerator()
        {
            return _autoContentPaginators.Values.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return _autoContentPaginators.Values.GetEnumerator();
        }
    }
}
