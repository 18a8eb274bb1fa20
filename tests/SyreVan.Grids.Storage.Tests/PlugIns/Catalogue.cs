using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Grids.Storage.Grid3.Grids;
using SyreVan.Grids.Storage.PlugIns.EnvironmentControl;
using SyreVan.Grids.Storage.PlugIns.Framework;
using SyreVan.Services;

namespace SyreVan.Grids.Storage.Tests.PlugIns
{
    /// <summary>
    /// Every plug-in's definitions, gathered the way the application's command definition provider
    /// gathers them from its plug-ins (the application, SyreVan.Grids.Grid3, which this part does not reference): here, every
    /// definition singleton of this part.
    /// </summary>
    internal sealed class Catalogue : ICommandDefinitionProvider
    {
        private static IEnumerable<T> Singletons<T>()
        {
            const BindingFlags Static = BindingFlags.Public | BindingFlags.Static | BindingFlags.FlattenHierarchy;
            return typeof(CommandDefinition).Assembly.GetTypes()
                .Where(t => !t.IsAbstract && typeof(T).IsAssignableFrom(t))
                .Select(t => t.GetProperty("Instance", Static)?.GetValue(null) ?? t.GetField("Instance", Static)?.GetValue(null))
                .OfType<T>();
        }

        public static readonly IReadOnlyList<CommandDefinition> Commands = Singletons<CommandDefinition>()
            .Concat(MoreAccessoriesCommandDefinition.Instances.Values).ToList();

        public static readonly IReadOnlyList<ISpecialCellInfoDefinition> Cells = Singletons<ISpecialCellInfoDefinition>().ToList();

        /// <summary>Starts the platform and registers the catalogue, as the application does at its start.</summary>
        public static void Register()
        {
            TestPlatform.Start();
            ServiceContainer.GlobalInstance.AddService<ICommandDefinitionProvider>(new Catalogue());
        }

        public IReadOnlyDictionary<string, CommandDefinition> CommandDefinitions => Commands.ToDictionary(c => c.ID);

        public IEnumerable<CommandDefinition> AvailableCommandDefinitions => Commands;

        public CommandDefinition GetCommandDefinition(string commandID) => CommandDefinitions[commandID];

        public ILiveCellInfoDefinition GetLiveCellInfo(string liveCellId) =>
            Cells.OfType<ILiveCellInfoDefinition>().Single(c => c.CellType == CellType.LiveCell && c.CellSubType == liveCellId);
    }
}
