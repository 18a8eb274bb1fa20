/*
 * Base class for the providers that supply items to auto-content cells; a subclass must give
 * CellInfo and GetItems and can override the defaults for visibility, automatic more, indexing,
 * commands and sort order. Changes are announced through RaiseAutoContentChanged. While any handle
 * returned by SuppressAutoContentChangedEvents is still undisposed, raised changes are dropped,
 * not queued.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using SyreVan.ComponentModel;
using SyreVan.Grids.Grid3.Modules.GridViewer.ViewModels;
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Grids.Storage.Grid3.Grids;
using SyreVan.Grids.Storage.PlugIns.Framework;
using SyreVan.Grids.Storage.PlugIns.Framework.SpecialCells;


namespace SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.AutoContent
{
    public abstract class AutoContentSource : DisposableBase
    {
        public event EventHandler<AutoContentChangedEventArgs> AutoContentChanged;

        /// <summary>
        /// Each entry is one active suppression. Raising is blocked while the list has any entry,
        /// so nested suppressions only end when the last one is disposed.
        /// </summary>
        private readonly List<IDisposable> _autoContentChangedEventSuppressers = new List<IDisposable>();

        public virtual bool AlwaysVisible => false;

        public virtual bool IsAutomaticMoreEnabled => true;

        /// <summary>
        /// By default the indexing comes from the cell info, so a subclass that changes CellInfo
        /// changes this too.
        /// </summary>
        public virtual AutoContentIndexing Indexing => CellInfo.Indexing;

        public virtual bool ShouldExecuteUserCommands => true;

        public virtual bool AllowUpdateVerbCells => true;

        public virtual IEnumerable<Command> GetCommands(CellContentBase cellContent)
        {
            yield break;
        }

        /// <summary>
        /// Throws InvalidOperationException unless Indexing includes Sortable; when it does, the
        /// base gives every item 0, so items do not differ in order until a subclass overrides
        /// this.
        /// </summary>
        public virtual int GetSortOrder(CellContentBase cellContent)
        {
            if (!Indexing.HasFlag(AutoContentIndexing.Sortable))
            {
                throw new InvalidOperationException();
            }
            return 0;
        }

        internal void RaiseAutoContentChanged(bool goToFirstPage,
                                              bool allowRaiseTargetsAvailableEvent = true)
        {
            // A change raised while suppressed is lost, so a caller ending a suppression that
            // needs listeners to update must raise or Refresh afterwards.
            if (_autoContentChangedEventSuppressers.Any() == false)
            {
                AutoContentChanged?.Invoke(this, new AutoContentChangedEventArgs(goToFirstPage, allowRaiseTargetsAvailableEvent));
            }
        }

        /// <summary>
        /// Announces a change that keeps the current page and allows the targets-available event.
        /// </summary>
        public virtual void Refresh()
        {
            this.RaiseAutoContentChanged(false, true);
        }

        public virtual void OnGridChanged(Grid grid)
        {
        }

        /// <summary>
        /// The caller must dispose the returned handle to end the suppression. Each call makes its
        /// own object, so disposing one removes only its own entry.
        /// </summary>
        public IDisposable SuppressAutoContentChangedEvents()
        {
            var suppressor = new AutoContentChangedEventSuppresser(this);
            _autoContentChangedEventSuppressers.Add(suppressor);
            return suppressor;
        }

        private class AutoContentChangedEventSuppresser : IDisposable
        {
            readonly AutoContentSource _source;

            public AutoContentChangedEventSuppresser(AutoContentSource source)
            {
                _source = source;
            }

            public void Dispose()
            {
                _source._autoContentChangedEventSuppressers.Remove(this);
            }
        }

        public abstract AutoContentInfoDefinitionBase CellInfo { get; }

        /// <summary>
        /// optionalLastPageItem lets a source hand over an extra item alongside the list; the
        /// sources shown here set it to null.
        /// </summary>
        public abstract IEnumerable<CellContentBase> GetItems(out CellContentBase optionalLastPageItem);
    }
}
