/*
 * Holds the fixed set of keyboard commands for sending keys and switching keyboard language,
 * exposed as an enumerable over one shared static array.
 */
using System.Collections.Generic;
using SyreVan.Grids.Grid3.Modules.GridViewer.Commands;
using SyreVan.Grids.Storage.Grid3.Common;

namespace SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Framework.Workspace
{
    using SyreVan.Grids.Storage.PlugIns.ComputerControl;
    internal static class SendKeysWorkspaceCommands
    {
        private static readonly CommandDefinition[] _commandDefinitions = new CommandDefinition[]
        {
            KeyboardKeyCommandDefinition.Instance,
            AdvancedKeyboardKeyCommandDefinition.Instance,
            NextKeyboardLanguageCommandDefinition.Instance,
            SetKeyboardLanguageCommandDefinition.Instance,
        };


        /// <summary>
        /// Every call returns the same array instance, typed as IEnumerable.
        /// </summary>
        internal static IEnumerable<CommandDefinition> Definitions
        {
            get { return _commandDefinitions; }
        }
    }
}
