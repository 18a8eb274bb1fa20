/*
 * Defines one shared command that marks a cell as usable once until it is reset. Its single
 * Boolean parameter "dimmed" (default true) controls whether the cell is dimmed after use, and it
 * is read and written through the static accessors. It is kept out of grid and switch use and runs
 * as synchronous single-activation non-blocking.
 */
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Grids.Storage.PlugIns.Framework.SpecialCells;
using SyreVan.Translation;
using System;
using System.Collections.Generic;

namespace SyreVan.Grids.Storage.PlugIns.InteractiveLearning.CommandDefinitions
{
	public class SingleActivationCommandDefinition : CommandDefinition
	{
		private static SingleActivationCommandDefinition _instance;
		public static SingleActivationCommandDefinition Instance
		{
			get
			{
				return _instance ??= new SingleActivationCommandDefinition();
			}
		}

		public override String ID { get => "Interactive.SingleActivate"; }

		public override String DisplayName => "Single activation".T("Interactive Learning");

		/// <summary>
		/// Points users to leaving the grid or to a reset command to make the cell usable again;
		/// this class does not do the reset.
		/// </summary>
		public override String DisplayDescription => "This cell can only be activated once. To activate it again, you must leave the grid and return to it, or use the Reset cells command.".T( "Interactive Learning");

		public override String DisplayShortDescription => "This cell can only be activated once.".T( "Interactive Learning");

		/// <summary>
		/// Same key string as in ActivationOrderCommandDefinition, declared separately.
		/// </summary>
		private const String DimmedParameterKey = "dimmed";
		public static Boolean GetDeactivatedCellDimmed(ParameterDictionary parameters)
		{
			// Unboxes the stored value; a value that is not a Boolean makes the cast throw.
			return (Boolean)parameters[DimmedParameterKey].Value;
		}

		public static void SetDeactivatedCellDimmed(ParameterDictionary parameters, Boolean value)
		{
			parameters[DimmedParameterKey].Value = value;
		}

		/// <summary>
		/// Sealed; the single key here is the one both accessors rely on.
		/// </summary>
		public sealed override IEnumerable<ParameterDefinition> ParameterDefinitions
		{
			get
			{
				yield return new BooleanParameterDefinition(DimmedParameterKey, true);
			}
		}

		public override bool IsValidGridCommand => false;

		public override bool IsValidSwitchCommand => false;

		protected override IEnumerable<String> GetSymbolReferences(String language)
		{
			yield return "single_activation.wmf";
		}
		public override CommandCategory Category => CommandCategories.InteractiveLearningActivation;

		public override CommandExecutionType GetExecutionType(ParameterDictionary parameters)
		{
			return CommandExecutionType.SynchronousSingleActivationNonBlocking;
		}
	}
}
