/*
 * Defines the computer-control keyboard plug-in and the definition that creates it under a fixed
 * ID. The definition builds its command handler once, in its constructor, passing itself to it.
 * Each plug-in is then built from that definition and the grid viewer.
 */
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Framework;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Framework.Workspace;
using System;

namespace SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.ComputerControl
{
    public class ComputerControlKeyboardPlugInDefinition : PlugInDefinitionBase<ComputerControlKeyboardPlugIn>
    {
        public override String ID => "ComputerControlKeyboard";

        public ComputerControlKeyboardPlugInDefinition()
        {
            CommandHandler = new ComputerControlKeyboardCommandHandler(this);
        }

        /// <summary>
        /// The stored plug-in state is not used, so each plug-in is created the same way whatever
        /// was saved.
        /// </summary>
        public override PlugIns.Framework.IPlugIn CreatePlugIn(GridViewer gridViewer, GridViewerPlugInState plugInState)
        {
            return new ComputerControlKeyboardPlugIn(this, gridViewer);
        }
    }

    public class ComputerControlKeyboardPlugIn : SendKeysPlugIn
    {
        public ComputerControlKeyboardPlugIn(ComputerControlKeyboardPlugInDefinition definition, GridViewer gridViewer) 
            : base(definition, gridViewer)
        { }

        protected override IWorkspacePlugInState CreatePlugInState()
        {
            return null;
        }

        /// <summary>
        /// The content is given the inherited computer-control implementation, and it takes its key
        /// sender from that implementation.
        /// </summary>
        protected override SendKeysWorkspaceContent CreateWorkspaceContent()
        {
            return new ComputerControlKeyboardWorkspaceContent(_computerControl, GridViewer);
        }
    }
}
