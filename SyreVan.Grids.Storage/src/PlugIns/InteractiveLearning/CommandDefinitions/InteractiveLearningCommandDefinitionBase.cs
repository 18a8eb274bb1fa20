/*
 * Gives interactive learning commands shared defaults: their category, a requirement that the grid
 * is not a computer-control grid, auto-repeat enabled, and synchronous single-activation
 * non-blocking execution whatever the parameters.
 */
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Symbols;
using System;

namespace SyreVan.Grids.Storage.PlugIns.InteractiveLearning.CommandDefinitions
{
	public abstract class InteractiveLearningCommandDefinitionBase : CommandDefinition
	{
		public override CommandCategory Category => CommandCategories.InteractiveLearning;

		public override CommandRequirement Requirement => CommandRequirement.NonComputerControlGrid;

		public override Boolean IsValidAutoRepeatCommand => true;

		public override CommandExecutionType GetExecutionType(ParameterDictionary parameters)
		{
			return CommandExecutionType.SynchronousSingleActivationNonBlocking;
		}
	}
}
