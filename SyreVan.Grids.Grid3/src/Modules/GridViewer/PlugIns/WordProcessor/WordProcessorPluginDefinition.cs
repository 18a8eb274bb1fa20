/*
 * Registers the word processor plug-in: a live cell factory for the documents cell, a workspace
 * factory, a command handler, and a factory for the plug-in itself. Its ID matches the
 * "TextEditor" name the live cell passes to its base.
 */
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Framework;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Framework.Workspace;
using SyreVan.Grids.Storage.PlugIns.WordProcessor.LiveCells;
using SyreVan.Grids.Storage.PlugIns.WordProcessor.WorkspaceCells;

namespace SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.WordProcessor;

public class WordProcessorPluginDefinition : PlugInDefinitionBase<WordProcessorPlugIn>
{
    public WordProcessorPluginDefinition()
    {
        this.RegisterLiveCell(DocumentsLiveCellInfo.Instance, WordProcessorLiveCellViewModel.Create);
        // A null plug-in gives the workspace cell a null core.
        this.RegisterWorkspace(WordProcessorWorkspaceInfo.Instance, (plugIn, parameters) => new SymbolWorkspaceCellViewModel(WordProcessorWorkspaceInfo.Instance, plugIn?.Core, parameters));

        CommandHandler = new WordProcessorCommandHandler(this);
    }

    public override string ID
    {
        get
        {
            return "TextEditor";
        }
    }

    public override IPlugIn CreatePlugIn(GridViewer gridViewer, GridViewerPlugInState plugInState)
    {
        // The state is cast to WordProcessPlugInState, so state of any other type throws
        // InvalidCastException, while null passes through.
        return new WordProcessorPlugIn(this, gridViewer, (WordProcessPlugInState)plugInState);
    }

    public override EnabledPlugInSet AvailablePlugInSet
    {
        get
        {
            // The flags are combined, so the plug-in is offered on each of these three sets.
            return EnabledPlugInSet.Desktop | EnabledPlugInSet.IOS | EnabledPlugInSet.LorreRa;
        }
    }
}
