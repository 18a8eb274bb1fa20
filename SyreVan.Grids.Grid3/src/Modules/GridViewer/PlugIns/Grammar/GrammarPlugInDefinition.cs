/*
 * Definition for the grammar plug-in. It creates its command handler when constructed, and it
 * builds a new GrammarPlugIn for each viewer, ignoring any saved plug-in state.
 */
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Framework;

namespace SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Grammar
{
    public class GrammarPlugInDefinition : PlugInDefinitionBase<GrammarPlugIn>
    {
        public GrammarPlugInDefinition()
        {
            CommandHandler = new GrammarCommandHandler(this);
        }

        public override string ID => "Verbs";

        public override IPlugIn CreatePlugIn(GridViewer gridViewer, GridViewerPlugInState plugInState)
        {
            return new GrammarPlugIn(this, gridViewer);
        }
    }
}
