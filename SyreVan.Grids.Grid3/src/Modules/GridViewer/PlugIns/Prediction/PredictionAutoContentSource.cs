/*
 * Supplies prediction results to the auto-content framework. A caller pushes a new list through
 * UpdatePredictions, which stores it and raises the change notification. The framework then reads
 * the list from GetItems and asks GetCommands for the command of each item.
 */
using System.Collections.Generic;

using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.AutoContent;
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Grids.Storage.PlugIns.Framework.SpecialCells;
using SyreVan.Grids.Storage.PlugIns.Prediction.AutoContentCells;
using SyreVan.Symbols;
using SyreVan.Translation;

namespace SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Prediction
{
    internal class PredictionAutoContentSource: AutoContentSource
    {
        private List<PredictionCellContent> _predictions;
        private bool _isAutomaticMoreEnabled;

        public bool UpdateVerbCells { get; set; }
        public override bool AllowUpdateVerbCells => UpdateVerbCells;

        public override AutoContentInfoDefinitionBase CellInfo => PredictionAutoContentInfo.Instance;

        public override IEnumerable<CellContentBase> GetItems(out CellContentBase optionalLastPageItem)
        {
            optionalLastPageItem = null;
            // Returns null until UpdatePredictions has first been called; no separate last-page
            // item is ever offered.
            return _predictions;
        }

        public static CellContentBase CreateSampleContent(int index)
        {
            // The caption is the translated "Prediction {0}" pattern filled with index, so index 2
            // gives the translated pattern showing 2, paired with the library predict symbol.
            return new CellContent(string.Format(StringTranslator.T("Prediction {0}", "Auto Content", null, null), index),
                new LibrarySymbol(@"[GRID3X]predict.wmf"));
        }

        public PredictionAutoContentSource()
        {
            UpdateVerbCells = true;
        }

        public void UpdatePredictions(List<PredictionCellContent> predictions, bool isAutomaticMoreEnabled, bool allowRaiseTargetsAvailableEvent = true)
        {
            _predictions = predictions;
            _isAutomaticMoreEnabled = isAutomaticMoreEnabled;
            // Both fields are set before the event is raised, so handlers see the new list and the
            // new more-flag.
            RaiseAutoContentChanged(true, allowRaiseTargetsAvailableEvent: allowRaiseTargetsAvailableEvent);
        }

        public override IEnumerable<Command> GetCommands(CellContentBase cellContent)
        {
            // Content of any other type yields no commands; a prediction yields exactly the one
            // command it builds.
            if (!(cellContent is PredictionCellContent predictionItem))
                yield break;

            yield return predictionItem.CreateCommand();
        }

        public override bool AlwaysVisible => true;
        public override bool IsAutomaticMoreEnabled => _isAutomaticMoreEnabled;
    }
}
