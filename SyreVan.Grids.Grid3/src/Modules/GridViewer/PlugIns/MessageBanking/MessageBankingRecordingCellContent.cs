/*
 * Cell content for one recording, keeping its transcript beside the caption and sorting after
 * category cells with order 2. Its symbol is null when the grid set hides symbols. Otherwise it is
 * the best symbol the predictor finds for the caption text, falling back to a recording-file
 * symbol.
 */
using SyreVan.Grids.Grid3.Framework.Util;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Framework.Media;
using SyreVan.Grids.Grid3.Modules.GridViewer.ViewModels;
using SyreVan.Symbols;
using SyreVan.Text.ObjectModel;

namespace SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.MessageBanking;

class MessageBankingRecordingCellContent : MediaCellContentBase
{
    public MessageBankingRecordingCellContent(string caption, string transcript, GridSetViewModel gridSet) : base(caption, GetSymbol(caption, gridSet))
    {
        SortOrder = 2;
        Transcript = transcript;
    }

    public string Transcript { get; }
    
    private static ISymbol GetSymbol(string caption, GridSetViewModel gridSet)
    {
        if (!gridSet.Settings.ShowSymbols)
        {
            return null;
        }
        
        return TextUtility.CreateDocument(caption, gridSet.TextProcessor).GetBestSymbol(gridSet.TextProcessor.Predictor) ?? new LibrarySymbol("[GRID3X]file_recording.wmf");
    }
}
