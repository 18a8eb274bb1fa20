/*
 * Backs the details tab where the user names a grid being created, renamed or copied within a grid
 * set. The constructor passes the base the names of every grid already in the grid set, plus two
 * flags that are true only for the Rename and Copy detail types. When the selected result is a
 * blank grid, the row and column setters write the size back into that result and re-render its
 * thumbnail. TrimNewName also strips trailing dots from the typed name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SyreVan.Grids.Grid3.Modules.GridEditor.ViewModels.Tabs;
using SyreVan.Grids.Grid3.Modules.GridViewer.ViewModels;
using SyreVan.Grids.Grid3.Modules.Windows.Framework.ViewModels;
using SyreVan.Grids.Grid3.Modules.Windows.GridSet.ViewModels;
using SyreVan.Grids.Grid3.Modules.Windows.GridSet.ViewModels.Bindings;
using SyreVan.Grids.Grid3.Modules.GridThumbnail.Services;
using SyreVan.Grids.Storage.Grid3.Grids;
using SyreVan.Translation;

namespace SyreVan.Grids.Grid3.Modules.Windows.Grid.ViewModels
{
    public class NewGridDetailsTabViewModel : RenameBrowserTabViewModelBase
    {
        private readonly string _name;
        private readonly GridSetViewModel _gridSetViewModel;

        public override string Name
        {
            get
            {
                return _name;
            }
        }

        /// <summary>
        /// Offers 1 to 20 inclusive, because Enumerable.Range(1, 20) yields twenty values starting
        /// at 1.
        /// </summary>
        public IEnumerable<int> RowOptions
        {
            get { return Enumerable.Range(1, 20); }
        }

        public IEnumerable<int> ColumnOptions
        {
            get { return Enumerable.Range(1, 20); }
        }

        public BackstageTabViewModel BackstageTabViewModel { get; set; }

        public string NewNameLabel
        {
            get
            {
                return StringTranslator.T("Name for new grid", "Grid Browser Window");
            }
        }

        public bool ShowBlankGridSettings
        {
            get
            {
                // The blank-size controls are shown only for a blank-grid result, since only that
                // result type carries rows and columns.
                return SelectedItem is GridBrowserBlankGridResult;
            }
        }

        public NewGridDetailsTabViewModel(BrowserWindowViewModelBase window, GridDetailsType details, GridBrowserNewGridResult result, GridSetViewModel gridSetViewModel, BackstageTabViewModel backstageTabViewModel = null)
            : base(window, result, StringTranslator.T("grid", "Grid Browser Window"), null, gridSetViewModel.StorageGridSet.Grids.Select(g => g.Name), details == GridDetailsType.Rename, details == GridDetailsType.Copy)
        {
            _name = EnumTranslator.GetTranslation(details);
            _gridSetViewModel = gridSetViewModel;

            // SelectedItem must be set before the size properties below, because their setters
            // call OnBlankGridSizeChanged, which reads SelectedItem.
            SelectedItem = result;

            var blankSizeResult = SelectedItem as GridBrowserBlankGridResult;
            if (blankSizeResult != null)
            {
                // Rows are assigned while the column field is still 0, so that first call skips
                // rendering. For a 4 by 5 blank result, setting rows leaves columns at 0 and
                // nothing happens, and setting columns then writes 4 and 5 back and renders once.
                BlankGridRows = blankSizeResult.Rows;
                BlankGridColumns = blankSizeResult.Columns;
            }

            BackstageTabViewModel = backstageTabViewModel;
        }

        private int _blankGridRows;

        public int BlankGridRows
        {
            get { return _blankGridRows; }
            set
            {
                _blankGridRows = value;
                NotifyOfPropertyChange(nameof(BlankGridRows));
                OnBlankGridSizeChanged();
            }
        }

        private int _blankGridColumns;

        public int BlankGridColumns
        {
            get { return _blankGridColumns; }
            set
            {
                _blankGridColumns = value;
                NotifyOfPropertyChange(nameof(BlankGridColumns));
                OnBlankGridSizeChanged();
            }
        }

        private void OnBlankGridSizeChanged()
        {
            var blankSizeResult = SelectedItem as GridBrowserBlankGridResult;
            if (blankSizeResult != null)
            {
                // A zero in either dimension skips the write-back and the render, which covers the
                // partly initialised state during construction.
                if (BlankGridRows != 0 && BlankGridColumns != 0)
                {
                    blankSizeResult.Rows = BlankGridRows;
                    blankSizeResult.Columns = BlankGridColumns;

                    byte[] pngData;
                    GridThumbnailRenderingUtils.TryRenderThumbnail(blankSizeResult.ViewModel, true, out pngData);
                    // An empty byte array stands in when rendering produced no data, so the symbol
                    // is still replaced.
                    blankSizeResult.ImageSymbol = new Symbols.DataSymbol(pngData ?? new byte[0], blankSizeResult.Caption);
                }
            }
        }

        public override string TrimNewName()
        {
            // Each pass drops one trailing whitespace character or dot, so "Plan. ." becomes
            // "Plan", and a name made only of dots and spaces becomes empty.
            var result = base.TrimNewName();

            //Let users paste the title of an unsaved document that has a '.' at the end (we don't want to complain about this)
            while (result.Length > 0 && (Char.IsWhiteSpace(result[result.Length - 1]) || '.' == result[result.Length - 1]))
                result = result.Substring(0, result.Length - 1);

            return result;
        }
    }
}
