/*
 * Base class for one section of the grid set report: a title plus a UI-bound list of items.
 * Analyse runs the subclass's DoAnalysis and turns any exception into a log entry and an error
 * line, so a failing section does not stop the report. Every item goes through AddItem, which
 * queues the add on the UI dispatcher, so DoAnalysis can run on a background thread. The helpers
 * build markdown lines and expandable grid lists whose entries are links that jump to a grid.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using SyreVan.ComponentModel;
using SyreVan.Grids.Grid3.Modules.GridViewer.ViewModels;
using SyreVan.Grids.Grid3.Modules.Windows.Framework.ViewModels;
using SyreVan.Services;
using SyreVan.Threading;
using SyreVan.Translation;
using SyreVan.Grids.Grid3.Modules.Windows.GridSet.ViewModels;

namespace SyreVan.Grids.Grid3.Modules.GridSetSettings.ViewModels.ReportSections
{
    public abstract class ReportSectionViewModel : ViewModelBase
    {
        public string Title { get; private set; }
        public ObservableCollection<object> Items { get; private set; }

        public ReportSectionViewModel( string title )
        {
            this.Title = title;
            this.Items = new ObservableCollection<object>();
        }

        /// <summary>
        /// Items added before a failure are kept, and the error line is appended after them.
        /// </summary>
        public void Analyse(GridSetViewModel gridSet)
        {
            try
            {
                DoAnalysis( gridSet );
            }
            catch( Exception ex )
            {
                Logger.Instance.ErrorFormat( "Exception during {0} analysis: {1}", Title, ex );
                AddItem( StringTranslator.T( "An error occurred with this part of the analysis", "Grid Set Report" ) );
            }
        }

        /// <summary>
        /// This runs on whatever thread calls Analyse, which in the report tab is a pool thread.
        /// Implementations must add results through AddItem, not to Items directly.
        /// </summary>
        protected abstract void DoAnalysis(GridSetViewModel gridSet );

        /// <summary>
        /// With embolden set, emphasis markup in the text is parsed. Otherwise the text is shown
        /// literally.
        /// </summary>
        private static MarkdownText CreateMarkdownText(string literalText, bool embolden)
        {
            return new MarkdownText( literalText,
                textParsingOptions: embolden ? MarkdownText.TextParsingOptions.Emphasis : MarkdownText.TextParsingOptions.None );
        }

        protected void AddItem(string item, bool embolden = false)
        {
            AddItem( CreateMarkdownText( item, embolden ) );
        }

        protected void AddItem(object item)
        {
            // The add is queued, not invoked, so this returns before the item is in Items.
            ServiceContainer.GlobalInstance.GetService<IDispatcher>().QueueOnUIThread( () => Items.Add( item ) );
        }

        protected void AddGridList(string text, IEnumerable<string> gridNames, bool embolden = false)
        {
            // Grid names are sorted with the default string comparer, and each one becomes a link
            // to its grid.
            AddItem( new ReportExpandableItemViewModel( CreateMarkdownText( text, embolden ), wrap: false,
                items: gridNames.OrderBy( g => g ).Select( g => CreateGridLink( g ) )
            ) );
        }

        protected void AddGridList(string text, IEnumerable<Tuple<string, IEnumerable<object>>> gridDetails)
        {
            // The header text is parsed as full markdown. Each tuple becomes a nested expandable
            // item, headed by a link to the grid and listing that grid's details with wrapping on.
            // The outer list is sorted by grid name.
            AddItem( new ReportExpandableItemViewModel( new MarkdownText( text, textParsingOptions: MarkdownText.TextParsingOptions.Full ), wrap: false,
                items: gridDetails.OrderBy( g => g.Item1 ).Select( x => new ReportExpandableItemViewModel( CreateGridLink( x.Item1 ), wrap: true, items: x.Item2 ) )
            ) );
        }

        protected MarkdownLink CreateGridLink(string gridName, string text = null)
        {
            // The link text defaults to the grid name. The closure keeps the name and navigates to
            // that grid when the link is clicked.
            return new MarkdownLink( text ?? gridName, null, () => GridApp.Navigation.JumpToGrid( gridName ) );
        }
    }
}
