/*
 * One method receives a piece of text input as a string.
 */
namespace SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Framework.Workspace;

public interface ITextInputHandler
{
    void OnTextInput(string text);
}

