namespace SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Framework.Workspace;

public interface ITextInputHandler
{
    void OnTextInput(string text);
}

public interface IWorkspacePlugInState
{
    void CopyFrom(WorkspacePlugIn workspacePlugIn);
    void ApplyTo(WorkspacePlugIn workspacePlugIn);
}
