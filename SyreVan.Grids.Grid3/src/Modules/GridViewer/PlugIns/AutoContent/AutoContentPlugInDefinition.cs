/*
 * Defines the plug-in with the fixed ID "AutoContent", attaches an AutoContentCommandHandler as
 * its command handler when constructed, and builds a plain AutoContentPlugIn for a grid viewer on
 * request.
 */
using System;
using System.Diagnostics;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Framework;
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Text;

namespace SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.AutoContent
{
    [DebuggerDisplay("ID={" + nameof(ID) + "}")]
    public class AutoContentPlugInDefinition : PlugInDefinitionBase<AutoContentPlugIn>
    {
        public AutoContentPlugInDefinition()
        {
            CommandHandler = new AutoContentCommandHandler();
        }

        private const String _id = "AutoContent";
        
        public override String ID => _id;

        /// <summary>
        /// The plug-in state is not used; every call returns a new plug-in.
        /// </summary>
        public override IPlugIn CreatePlugIn(GridViewer gridViewer, GridViewerPlugInState plugInState)
        {
            return new AutoContentPlugIn(this, gridViewer);
        }
    }
}
