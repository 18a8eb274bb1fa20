/*
 * Saves and restores a workspace plug-in's verb state around subclass hooks. CopyFrom clones
 * VerbState only if it was already created, and ApplyTo copies it back only if one was saved, so a
 * lazy state that was never used stays uncreated. The casts require the plug-in to be a TP.
 */
using SyreVan.Text.TextProcessing.Grammar;

namespace SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Framework.Workspace
{
	public interface IWorkspacePlugInState
	{
		void CopyFrom(WorkspacePlugIn workspacePlugIn);
		void ApplyTo(WorkspacePlugIn workspacePlugIn);
    }

	public abstract class WorkspacePlugInState<TP> : GridViewerPlugInState, IWorkspacePlugInState where TP : WorkspacePlugIn
	{
		private VerbState _verbState;

		public void CopyFrom(WorkspacePlugIn workspacePlugIn)
		{
			if (workspacePlugIn.VerbState.IsValueCreated)
			{
				_verbState = new VerbState();
				_verbState.CloneProperties(workspacePlugIn.VerbState.Value);
			}
			OnCopyFrom((TP)workspacePlugIn);
		}
		protected virtual void OnCopyFrom(TP plugIn) {}

		public void ApplyTo(WorkspacePlugIn workspacePlugIn)
		{
			if (_verbState != null)
				workspacePlugIn.VerbState.Value.CloneProperties(_verbState);
			OnApplyTo((TP)workspacePlugIn);
		}
		protected virtual void OnApplyTo(TP plugIn) {}
	}
}
