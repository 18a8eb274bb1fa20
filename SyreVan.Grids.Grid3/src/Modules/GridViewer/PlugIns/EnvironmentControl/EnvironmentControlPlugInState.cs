/*
 * The saved plug-in state: the queued action items and the UIDs of the selected accessories.
 * Either list may be null.
 */
using System.Collections.Generic;

namespace SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.EnvironmentControl
{
    public class EnvironmentControlPlugInState : GridViewerPlugInState
    {
        public List<QueueItemViewModel> Actions { get; set; }
        public List<string> SelectedAccessoryUIDs { get; set; }
    }
}
