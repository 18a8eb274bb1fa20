/*
 * Defines one shared command that resets cells using the Single activation command. It has no
 * parameter accessors of its own. It is kept out of grid and switch use and runs as synchronous
 * single-activation non-blocking.
 */
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Grids.Storage.PlugIns.Framework.SpecialCells;
using SyreVan.Translation;
using System;
using System.Collections.Generic;

namespace SyreVan.Grids.Storage.PlugIns.InteractiveLearning.CommandDefinitions
{
	public class ResetSingleActivationCommandDefinition : CommandDefinition
	{
		private static ResetSingleActivationCommandDefinition _instance;
		public static ResetSingleActivationCommandDefinition Instance
		{
			get
			{
				return _instance ??= new ResetSingleActivationCommandDefinition();
			}
		}

		public override string ID { get => "Interactive.ResetSingle"; }

		public override String DisplayName => "Reset single activation".T( "Interactive Learning");

		/// <summary>
		/// Reuses the short description, so both texts change together.
		/// </summary>
		public override String DisplayDescription => DisplayShortDescription;

		public override String DisplayShortDescription => "Reset cells that use the Single activation command.".T( "Interactive Learning");

		public override Boolean IsValidGridCommand => false;

		public override Boolean IsValidSwitchCommand => false;

		/// <summary>
		/// Uses the same symbol as ResetActivationOrderCommandDefinition.
		/// </summary>
		protected override IEnumerable<String> GetSymbolReferences(String language)
		{
			yield return "undo.wmf";
		}
		public override CommandCategory Category => CommandCategories.InteractiveLearningActivation;

		public override CommandExecutionType GetExecutionType(ParameterDictionary parameters)
		{
			return CommandExecutionType.SynchronousSingleActivationNonBlocking;
		}
	}
}
