/*
 * Holds a list of commands together with the window content, trigger, completion callback and
 * access method they came with, so all of it travels as one unit.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using SyreVan.Grids.Grid3.Modules.GridViewer;
using SyreVan.Grids.Grid3.Modules.GridWindow.ViewModels;
using SyreVan.Grids.Input.Targets;
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Grids.Storage.Grid3.UserSettings;

namespace SyreVan.Grids.Grid3.Modules.GridViewer.Commands
{
    public class CommandBatch : Collection<Command>
    {
        public IWindowContent WindowContent { get; }
        public Modules.GridViewer.GridViewer GridViewer { get; }

        public ITarget Trigger { get; }

        public Action ExecutedCallback { get; set; }

        public UserAccessMethod AccessMethod { get; set; }

        /// <summary>
        /// The commands are copied into a new list, so later changes to the source sequence do not
        /// reach the batch, and a null sequence throws.
        /// </summary>
        public CommandBatch(IEnumerable<Command> commands, IWindowContent windowContent, ITarget trigger, Action executedCallback, UserAccessMethod accessMethod) : base(commands.ToList())
        {
            // WindowContent is assigned first and then cast, so GridViewer is null when the
            // content is some other kind while WindowContent still keeps it.
            GridViewer = (WindowContent = windowContent) as Modules.GridViewer.GridViewer;
            Trigger = trigger;
            ExecutedCallback = executedCallback;
            AccessMethod = accessMethod;
        }
    }
}
