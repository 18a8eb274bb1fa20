/*
 * Builds a report tab that analyses a grid set in four sections and lets the user copy the
 * finished report as plain text. The constructor starts a background task chain that analyses the
 * Summary, Grids, Symbols and Styles sections one after another. AddSection puts each section into
 * the UI-bound Sections collection before analysing it, so each section shows up first and its
 * items fill in afterwards. When the chain ends it clears the loading flag and enables the copy
 * button, and CopyToClipboard joins the sections that have items into one string.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using SyreVan.ComponentModel;
using SyreVan.Grids.Grid3.Modules.GridViewer.ViewModels;
using SyreVan.Grids.Grid3.Modules.Windows.Framework.ViewModels;
using SyreVan.Grids.Grid3.Framework.UI;
using SyreVan.Grids.Grid3.Modules.GridEditor.EditActions;
using SyreVan.Grids.Grid3.Modules.GridSetSettings.ViewModels.ReportSections;
using SyreVan.Grids.Grid3.Modules.Windows.Picture.Services;
using SyreVan.Grids.Storage.Common;
using SyreVan.Threading;
using SyreVan.Services;
using SyreVan.Grids.Grid3.Framework.Locales;
using SyreVan.Grids.Grid3.Framework.Translation;
using SyreVan.Text.TextProcessing.Symboliser;
using SyreVan.Translation;
using SyreVan.Text;

namespace SyreVan.Grids.Grid3.Modules.GridSetSettings.ViewModels
{
    public class GridSetReportViewModel : BrowserTabViewModelBase
    {
        private readonly AdditionalButtonsViewModel _additionalButtons;

        public override string Name { get { return StringTranslator.T( "Grid set analysis", "Grid Set Report" ); } }
        public override bool CanScroll { get { return false; } }
        public ObservableCollection<ReportSectionViewModel> Sections { get; private set; }
        public override ViewModelBase AdditionalButtons { get { return _additionalButtons; } }

        public GridSetReportViewModel(BrowserWindowViewModelBase window, GridSetViewModel gridSet, bool hadUnsavedChanges)
            : base( window )
        {
            // The loading indicator stays on until the continuation after the Styles section
            // clears it.
            ResultPanel.IsLoading = true;
            Sections = new ObservableCollection<ReportSectionViewModel>();

            // The copy button starts disabled and is enabled only by the last continuation, after
            // all four sections have run.
            var copyToClipboardCommand = new RelayCommand( async () => await CopyToClipboard() ) { IsEnabled = false };
            _additionalButtons = new AdditionalButtonsViewModel( HorizontalAlignment.Stretch );
            _additionalButtons.Add( StringTranslator.T( "_Copy to Clipboard", "Grid Editor" ), copyToClipboardCommand );

            // Each ContinueWith starts only when the task before it has ended, so the sections are
            // analysed in a fixed order on pool threads. By default a continuation also runs when
            // the task before it faulted.
            Task.Run(() => 
            {
                AddSection( new SummarySectionViewModel( gridSet.DisplayName, hadUnsavedChanges ), gridSet );
            } )
            .ContinueWith( (t) => 
            {
                AddSection( new GridsSectionViewModel(), gridSet );
            } )
            .ContinueWith( (t) =>
            {
                AddSection( new SymbolsSectionViewModel(), gridSet );
            } )
            .ContinueWith( (t) =>
            {
                AddSection( new StylesSectionViewModel(), gridSet );
            } )
            .ContinueWith( t => ResultPanel.IsLoading = false )
            .ContinueWith( t =>
            {
                // The command is bound to a button, so its enabled state is changed on the UI
                // thread.
                InvokeOnUIThread( () =>
                {
                    copyToClipboardCommand.IsEnabled = true;
                } );
            } );
        }

        private void AddSection(ReportSectionViewModel section, GridSetViewModel gridSet)
        {
            // The section is queued for display before Analyse runs on the calling background
            // thread, so the user sees the section title while its items are still being added.
            QueueOnUIThread( () => Sections.Add( section ) );
            section.Analyse( gridSet );
        }

        private async Task CopyToClipboard()
        {
            // The report text starts with the tab title.
            string text = this.Name.ToString();

            //add the non empty sections
            foreach ( var section in Sections.Where( s => s.Items.Any() ) )
            {
                // A blank line separates each section from the text before it.
                text += Environment.NewLine + Environment.NewLine;
                // The Any() filter above matters here: Aggregate without a seed throws on an empty
                // sequence. Items are joined by newlines, so a "Grid sizes" section with two items
                // becomes "Grid sizes", item one and item two on three lines.
                text += section.Title + Environment.NewLine;

                //add each item as a string, aggregate by adding new line to each additional item          
                text += section.Items.Select( x => x.ToString() ).Aggregate( ( a, b ) => a + Environment.NewLine + b );
            }
            ServiceContainer.GlobalInstance.GetService<IClipboardService>().SetClipboard( text );
            
            // The confirmation is shown only after the text has been handed to the clipboard
            // service.
            await MessageBoxUtility.ShowAsync( StringTranslator.T("Grid set analysis copied to clipboard", "Grid Set Report"), StringTranslator.T( "Copy to Clipboard", "Grid Set Report" ), PlatformMessageBoxButton.OK );
        }
    }
}
