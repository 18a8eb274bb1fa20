/*
 * Records a word processor plug-in's insertion point and the index of its current document, and
 * restores both onto a plug-in later.
 */
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Framework.Workspace;

namespace SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.WordProcessor;

public class WordProcessPlugInState : SymbolWorkspacePlugInState<WordProcessorPlugIn, SymbolWorkspaceCore>
{
    public int DocumentIndex { get; set; }

    protected override void OnCopyFrom(WordProcessorPlugIn plugIn)
    {
        CopyInsertionPoint(plugIn);
        // IndexOf gives -1 when the current item is not in Documents.
        DocumentIndex = plugIn.Documents.IndexOf(plugIn.CurrentItem);
    }

    protected override void OnApplyTo(WordProcessorPlugIn plugIn)
    {
        // The current document is selected before the insertion point is applied.
        plugIn.SetCurrentItemByIndex(DocumentIndex);
        ApplyInsertionPoint(plugIn);
    }
}
