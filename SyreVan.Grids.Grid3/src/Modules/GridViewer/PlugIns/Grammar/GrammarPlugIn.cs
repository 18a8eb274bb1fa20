/*
 * Grammar plug-in whose only behaviour is, on each grid change, to refresh the grammar cells other
 * than prediction cells through GrammarHelper.
 */
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Framework;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Framework.Workspace;

namespace SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Grammar
{
    public class GrammarPlugIn : PlugInBase
    {
        public GrammarPlugIn(GrammarPlugInDefinition definition, GridViewer gridViewer) : base(definition, gridViewer)
        {
        }

        protected override void OnGridChanged(GridChangedEventArgs gridChangedEventArgs)
        {
            GrammarHelper.UpdateGrammarCellsExcludingPredictionCells(GridViewer);
        }
    }
}
