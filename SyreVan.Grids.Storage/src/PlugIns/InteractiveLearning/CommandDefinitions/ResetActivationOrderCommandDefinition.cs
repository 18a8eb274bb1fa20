/*
 * Defines one shared command that resets cells using the Activation order command. It derives
 * straight from CommandDefinition, so none of the interactive learning base defaults apply, and it
 * sets its own category and execution type. It carries its own integer "order" parameter, default
 * 1, with static accessors. It is kept out of grid and switch use.
 */
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Grids.Storage.PlugIns.Framework.SpecialCells;
using SyreVan.Translation;
using System;
using System.Collections.Generic;

namespace SyreVan.Grids.Storage.PlugIns.InteractiveLearning.CommandDefinitions
{
	public class ResetActivationOrderCommandDefinition : CommandDefinition
	{
		private static ResetActivationOrderCommandDefinition _instance;
		public static ResetActivationOrderCommandDefinition Instance
		{
			get
			{
				return _instance ??= new ResetActivationOrderCommandDefinition();
			}
		}

        public override String ID { get => "Interactive.ResetOrder"; }

		public override String DisplayName => "Reset activation order".T( "Interactive Learning");

		/// <summary>
		/// Reuses the short description, so both texts change together.
		/// </summary>
		public override String DisplayDescription => DisplayShortDescription;

		public override String DisplayShortDescription => "Reset cells that use the Activation order command.".T( "Interactive Learning");

        public override Boolean IsValidGridCommand => false;

        public override Boolean IsValidSwitchCommand => false;

		protected override IEnumerable<String> GetSymbolReferences(String language)
		{
			yield return "undo.wmf";
		}
		public override CommandCategory Category => CommandCategories.InteractiveLearningActivation;

		public override CommandExecutionType GetExecutionType(ParameterDictionary parameters)
		{
			return CommandExecutionType.SynchronousSingleActivationNonBlocking;
		}

		/// <summary>
		/// The string matches the key in ActivationOrderCommandDefinition, but the two are separate
		/// constants.
		/// </summary>
		private const String ActivatedOrderParameterKey = "order";
		public static Int32 GetActivationOrder(ParameterDictionary parameters)
		{
			// Unboxes the stored value; a value that is not an Int32 makes this throw.
			return (Int32)parameters[ActivatedOrderParameterKey].Value;
		}

		public static void SetActivationOrder(ParameterDictionary parameters, Int32 value)
		{
			parameters[ActivatedOrderParameterKey].Value = value;
		}

		/// <summary>
		/// Sealed; the key declared here is the one both accessors use.
		/// </summary>
		public sealed override IEnumerable<ParameterDefinition> ParameterDefinitions
		{
			get
			{
				yield return new IntParameterDefinition(ActivatedOrderParameterKey, 1);
			}
		}
	}
}
