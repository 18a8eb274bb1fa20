using SyreVan.Grids.Storage.Grid3.Common;

namespace SyreVan.Grids.Storage.PlugIns.Email
{
    /// <summary>
    /// A command definition that contains the standard settings used by Email commands.
    /// </summary>
    public abstract class EmailCommandDefinitionBase : CommandDefinition
    {
        #region Properties

        /// <summary>
        /// Gets the category that the command belongs to.
        /// </summary>
        public override CommandCategory Category
        {
            get { return CommandCategories.Email; }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Gets the execution strategy that Grid 3 should use when commands based on this definition are executed.
        /// </summary>
        /// <param name="parameters">The specific instance of commands to get the execution strategy for.</param>
        /// <returns>A value indicating the execution strategy that Grid 3 should implement when commands of this type
        /// are executed.</returns>
        /// <remarks>
        /// This method gives a command definition an opportunity to decide how an individual command instance is
        /// executed based on parameters specified for the command.
        /// </remarks>
        public override CommandExecutionType GetExecutionType(ParameterDictionary parameters)
        {
            return CommandExecutionType.SynchronousSingleActivationNonBlocking;
        }
        #endregion
    }
}
