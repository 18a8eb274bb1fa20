/*
 * Modes of automatic capitalisation available to workspaces.
 */
namespace SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Framework.Workspace;

public enum AutomaticCapitalisation
{
    Off,
    Word,
    Sentence,
    Ignore
}
