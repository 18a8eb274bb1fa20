/*
 * Defines a plug-in limited to the iOS plug-in set, whose one command shares the current workspace
 * text. The definition builds the command handler and creates plug-ins. The handler registers
 * Share and runs it on the UI thread.
 */
using System.Collections.Generic;
using SyreVan.Grids.Grid3.Framework.Services;
using SyreVan.Grids.Grid3.Modules.GridViewer.Commands;
using SyreVan.Grids.Storage.PlugIns.Framework.Workspace;
using SyreVan.Services;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Framework;
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Grids.Storage.PlugIns.ComputerControl;

namespace SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Framework.Workspace
{
    internal static class IOSDeviceCommands
    {
        /// <summary>
        /// The share command is the whole command set of this plug-in.
        /// </summary>
        private static readonly CommandDefinition[] _commandDefinitions = new CommandDefinition[]
        {
            ShareCommandDefinition.Instance
        };


        internal static IEnumerable<CommandDefinition> Definitions
        {
            get { return _commandDefinitions; }
        }
    }

    public class IOSDeviceCommandHandler : PlugInCommandHandlerBase<IOSDevicePlugInDefinition, IOSDevicePlugIn>
    {
        public IOSDeviceCommandHandler(IOSDevicePlugInDefinition plugInDefinition) 
            : base(plugInDefinition)
        {
            AddCommandImplementation(ShareCommandDefinition.Instance, GridCommandHandlerBase.InvokeOn.UIThread, Share);
        }

        private void Share(CommandExecutionContext context)
        {
            // Nothing is shared when no workspace plug-in is current; otherwise the text of its
            // context is passed to the globally registered share service.
            if (context.GridViewer.CurrentWorkspacePlugIn != null)
                ServiceContainer.GlobalInstance.GetService<IShareService>().Share(context.GridViewer.CurrentWorkspacePlugIn.Context.Text.Text);
        }
    }

    public class IOSDevicePlugIn : PlugInBase
    {
        public IOSDevicePlugIn(IPlugInDefinition definition, GridViewer gridViewer)
            : base(definition, gridViewer)
        { 
        }
    }

    public class IOSDevicePlugInDefinition : PlugInDefinitionBase<IOSDevicePlugIn>
    {
        internal const EnabledPlugInSet _availablePlugInSet
            = EnabledPlugInSet.IOS;

        public IOSDevicePlugInDefinition()
        {
            // The handler is created here because its base takes the definition instance.
            CommandHandler = new IOSDeviceCommandHandler(this);
        }

        /// <summary>
        /// The ID uses letters only, as PlugInManager requires of every plug-in ID.
        /// </summary>
        public override string ID => "iOSDevice";

        /// <summary>
        /// Saved plug-in state is ignored; each call returns a new plug-in.
        /// </summary>
        public override IPlugIn CreatePlugIn(GridViewer gridViewer, GridViewerPlugInState plugInState)
        {
            return new IOSDevicePlugIn(this, gridViewer);
        }

        /// <summary>
        /// Replaces the base set of four platforms, so IsPlugInAvailable tests the app's plug-in
        /// set against iOS alone.
        /// </summary>
        public override EnabledPlugInSet AvailablePlugInSet => EnabledPlugInSet.IOS;
    }
}
