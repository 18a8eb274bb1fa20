/*
 * Base for grid set category results that supplies overridable defaults for the label (the display
 * name), the system flag (true) and the symbol colour (black), plus a settable activate command.
 * It owns a cancellation token source for subclasses, registered for disposal and cancelled by a
 * dispose action whose exceptions are swallowed.
 */
using System;
using System.Threading;
using System.Windows.Input;
using SyreVan.Common;
using SyreVan.ComponentModel;
using SyreVan.Grids.Grid3.Modules.Windows.Framework.ViewModels;
using SyreVan.Symbols;

namespace SyreVan.Grids.Grid3.Modules.Windows.GridSet.ViewModels
{
    public class GridSetCategoryResultViewModelBase : CategoryResultViewModelBase
    {
        protected readonly CancellationTokenSource _cancellationTokenSource;

        /// <summary>
        /// The caption is passed as both of the base's first two arguments, with no symbol.
        /// </summary>
        public GridSetCategoryResultViewModelBase(string caption, string slug, int sortOrder, CategoryResultViewModelBase parent) :
            base(caption, caption, slug, sortOrder, null, parent)
        {
            _cancellationTokenSource = AddDisposable(new CancellationTokenSource());

            AddDisposeAction(() =>
            {
                try
                {
                    _cancellationTokenSource.Cancel();
                }
                catch (Exception)
                {
                }
            });
        }

        virtual public string CategoryLabel => DisplayName;

        virtual public bool IsSystemCategory => true;

        virtual public Color SymbolColor => Colors.Black;

        public ICommand ActivateCommand { get; set; }
    }
}
