using System;
using System.Windows.Input;
using SyreVan.ComponentModel;
using SyreVan.Grids.Grid3.Framework.UI.Commands;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.AutoContent;
using SyreVan.Grids.Storage.PlugIns.AutoContent;
using SyreVan.Translation;

namespace SyreVan.Grids.Grid3.Modules.GridEditor.ViewModels.Sidebar {
    /// <summary>
    /// Provides paging sidebar view.
    /// </summary>
    /// <remarks>
    /// This UI layer wrapper allows multiple paging views to work from the 
    /// same underlying data with UI-specific commands.
    /// </remarks>
    public class AutoContentPaginationSidebarViewModel : ViewModelBase {
        private readonly AutoContentPaginator _paginator;
        private CommandBase _goToPageCommand;

        /// <summary>
        /// Short message to the user that gives paging information
        /// </summary>
        public string Description =>
            string.Format(StringTranslator.T("Showing page {0} of {1}", "Word List Editor"),
                          _paginator.CurrentPage + 1, Math.Max(1, _paginator.PageCount));

        private bool CanGoNext => _paginator.CurrentPage < _paginator.PageCount - 1;
        private bool CanGoPrevious => _paginator.CurrentPage > 0;

        /// <summary>Goes to first/last/next/previous page.</summary>
        public ICommand GoToPageCommand => _goToPageCommand ??= new DelegateCommand<AutoContentPageDirection>(
            d => _paginator.GoToPage(d),
            d =>
                {
                    switch(d) {
                        case AutoContentPageDirection.First: 
                        case AutoContentPageDirection.PreviousPage:
                            return CanGoPrevious;
                        case AutoContentPageDirection.Last:
                        case AutoContentPageDirection.NextPage:
                            return CanGoNext;
                        default:
                            return true;
                    }
                });

        /// <summary>Creates a paging sidebar for content provided by the
        /// given <paramref name="paginator"/>.</summary>
        public AutoContentPaginationSidebarViewModel(AutoContentPaginator paginator) {
            _paginator = paginator;

            AddDisposableEventHandler(
                h => _paginator.PropertyChanged += h,
                h => _paginator.PropertyChanged -= h,
                OnPaginatorPropertyChanged);
        }

        private void OnPaginatorPropertyChanged(object sender, 
                                                System.ComponentModel.PropertyChangedEventArgs e) {
            NotifyOfPropertyChange("Description");
            _goToPageCommand?.RaiseCanExecuteChanged();
        }
    }
}
