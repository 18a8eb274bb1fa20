namespace SyreVan.Grids.Grid3.Modules.GridExplorer
{
    using System.Collections.Generic;
    using SyreVan.Grids.Grid3.Modules.GridExplorer.ViewModels;
    using SyreVan.Grids.Grid3.Modules.GridViewer;
    using SyreVan.Grids.Storage.Grid3.Common;
    using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Framework;

    /// <summary>
    /// Executes an action on the current hierarchical explorer. To be used to implement the <see cref="GridExplorerCommandHandler"/>.
    /// </summary>
    public class GridExplorerCommandDefinition : InternalCommandDefinition
    {
        private const string TargetParameterKey = "target";
        private static GridExplorerCommandDefinition _instance;

        /// <summary>
        /// Gets a singleton instance of the <see cref="GridExplorerCommandDefinition"/> class.
        /// </summary>
        public static GridExplorerCommandDefinition Instance { get { return _instance ?? (_instance = new GridExplorerCommandDefinition()); } }

        /// <summary>
        /// Gets a unique ID for this command.
        /// </summary>
        public override string ID { get { return "internal.explorertarget"; } }

        /// <summary>
        /// Gets a constant value indicating that the command implementation is not a cell command.
        /// </summary>
        /// <param name="parameters">The parameter values associated with this command.</param>
        /// <returns>Always <see cref="CommandExecutionType.Command"/>.</returns>
        public override CommandExecutionType GetExecutionType(ParameterDictionary parameters)
        {
            return CommandExecutionType.Command;
        }

        /// <summary>
        /// Gets the <see cref="GridExplorerTargetViewModel"/> parameter.
        /// </summary>
        public static GridExplorerTargetViewModel GetTarget(ParameterDictionary parameters)
        {
            return (GridExplorerTargetViewModel)parameters[TargetParameterKey].Value;
        }

        /// <summary>
        /// Sets the <see cref="GridExplorerTargetViewModel"/> parameter.
        /// </summary>
        public static void SetTarget(ParameterDictionary parameters, GridExplorerTargetViewModel value)
        {
            parameters[TargetParameterKey].Value = value;
        }

        /// <summary>
        /// Gets a set of parameters that are applicable to this command.
        /// </summary>
        public sealed override IEnumerable<ParameterDefinition> ParameterDefinitions
        {
            get
            {
                yield return new StringParameterDefinition(TargetParameterKey, null);
            }
        }
    }
}
