/*
 * Delete-style tab that explains where a grid-set style is used and offers the other styles as
 * replacements. The constructor picks one of three outcomes. If it is the only style, it cannot be
 * deleted and nothing is listed. If it is unused, the tab shows a message and the list but leaves
 * ShowReplacements false. If it is used, the message names the affected grids and ShowReplacements
 * is true. CreateBrowserWindowViewModel wraps the tab in a single-tab window.
 */
using System;
using System.Threading;
using System.Collections.Generic;
using System.Linq;
using SyreVan.Grids.Storage.Grid3.Styles;
using SyreVan.Grids.Grid3.Modules.GridViewer.ViewModels;
using SyreVan.Grids.Grid3.Modules.GridEditor.EditActions;
using SyreVan.Grids.Grid3.Modules.Windows.Framework.ViewModels;
using SyreVan.Translation;

namespace SyreVan.Grids.Grid3.Modules.Windows.Style.ViewModels
{
    public class ReplaceStyleTabViewModel : BrowserTabViewModelBase
    {
		private readonly GridSetViewModel _gridSet;

		public override string Name => StringTranslator.T("Delete style", "Grid Editor Prompts");
		public Theme Theme => _gridSet.AppearanceSettings.Theme;
        public GridSetStyleViewModel Style { get; }
        public string DeleteMessage { get; }
        public bool ShowReplacements { get; }

		public string ReplaceMessage => string.Format(StringTranslator.T("Select a style for cells that currently use {0}:", "Grid Editor Prompts"), Style.DisplayName);

		public ReplaceStyleTabViewModel(BrowserWindowViewModelBase window, GridSetStyleViewModel style, GridSetViewModel gridSet, IEnumerable<CellViewModelBase> selectedCells)
            : base(window)
        {
			_gridSet = gridSet;
			Style = style;

            // A count of 0 or 1 blocks deletion; returning here skips Search, so no styles are
            // listed.
            if (gridSet.GridSetStyles.Count <= 1)
            {
                DeleteMessage = string.Format(StringTranslator.T("You cannot delete the style {0} while it is the only style in this grid set.", "Grid Editor Prompts"), Style.DisplayName);
                return;
            }
            else
            {
                var cellsBasedOnStyle = ReplaceGridSetStyleEditAction.GetCellsBasedOnStyle(gridSet, style);

                if (!cellsBasedOnStyle.Any())
                {
                    DeleteMessage = string.Format(StringTranslator.T("You are about to delete the style {0}, which is not used for any cells.", "Grid Editor Prompts"), Style.DisplayName);
                    // Returns after searching so the Search at the end doesn't run a second time
                    // and ShowReplacements stays false.
                    Search(true);
                    return;
                }

                // Grids holding cells that use the style, other than the selected cells, each
                // named once and sorted by name. Example: unselected cells on grids B, A and A
                // give [A, B], which picks the two-grid message.
                var gridCellUses = cellsBasedOnStyle.Except(selectedCells).Select(c => c.Grid).Distinct().OrderBy(g => g.Name).ToArray();
               
                if (gridCellUses.Length == 0)
                {
                    DeleteMessage = string.Format(StringTranslator.T("You are about to delete the style {0}, which is only used for the selected cells.", "Grid Editor Prompts"), Style.DisplayName);
                }
                else if (gridCellUses.Length == 1)
                {
                    DeleteMessage = string.Format(StringTranslator.T("You are about to delete the style {0}, which is used on {1}.", "Grid Editor Prompts"), Style.DisplayName, gridCellUses[0].Name);
                }
                else if (gridCellUses.Length == 2)
                {
                    DeleteMessage = string.Format(StringTranslator.T("You are about to delete the style {0}, which is used on {1} and {2}.", "Grid Editor Prompts"), Style.DisplayName, gridCellUses[0].Name, gridCellUses[1].Name);
                }
                else if (gridCellUses.Length == 3)
                {
                    DeleteMessage = string.Format(StringTranslator.T("You are about to delete the style {0}, which is used on {1}, {2} and {3}.", "Grid Editor Prompts"), Style.DisplayName, gridCellUses[0].Name, gridCellUses[1].Name, gridCellUses[2].Name);
                }
                else
                {
                    // Four or more grids: the first two are named and the rest counted, so five
                    // grids read "A, B and 3 other grids".
                    DeleteMessage = string.Format(StringTranslator.T("You are about to delete the style {0}, which is used on {1}, {2} and {3} other grids.", "Grid Editor Prompts"), Style.DisplayName, gridCellUses[0].Name, gridCellUses[1].Name, gridCellUses.Length - 2);
                }

                ShowReplacements = true;
            }

            Search(true);
        }

		protected override void Search(CancellationToken cancellationToken)
		{
			// Runs on the thread pool and lists every style except the one being deleted, ordered
			// by SortId, each result wrapping its style view model.
			System.Threading.Tasks.Task.Run(() => ResultPanel.Add(
                cancellationToken,
                _gridSet.GridSetStyles.Where(s => s != Style).OrderBy(s => s.SortId),
				s => new SearchResultViewModel<GridSetStyleViewModel>(s.DisplayName, null, s, null)));
		}

		/// <summary>
		/// Builds the window that hosts this tab; the lambda receives the window so the tab can be
		/// constructed with it.
		/// </summary>
		public static SingleTabBrowserWindowViewModel CreateBrowserWindowViewModel(GridSetStyleViewModel style, GridSetViewModel gridSet, IEnumerable<CellViewModelBase> selectedCells)
		{
			return new SingleTabBrowserWindowViewModel(
                w => new ReplaceStyleTabViewModel(w, style, gridSet, selectedCells),
				@"\Resources\WindowIcons\edit.png", 
                new Common.Size(570, 400));
		}
	}
}
