/*
 * Defines one shared command that gives a cell its place in a forced activation sequence. It
 * carries two parameters: an integer "order" (default 1) and a flag for dimming the cell before
 * its turn (default true). The static getters and setters read and write those values in a
 * ParameterDictionary under the same keys the parameter definitions declare, so the dictionary
 * must hold entries built from those definitions. The command is kept out of grid and switch use,
 * and it runs as synchronous single-activation non-blocking whatever its parameters.
 */
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Grids.Storage.PlugIns.Framework.SpecialCells;
using SyreVan.Grids.Storage.PlugIns.InteractiveLearning.CommandDefinitions;
using SyreVan.Grids.Storage.PlugIns.MediaPlayer.AutoContentCells;
using SyreVan.Translation;
using System;
using System.Collections.Generic;

namespace SyreVan.Grids.Storage.PlugIns.InteractiveLearning.CommandDefinitions
{
	public class ActivationOrderCommandDefinition : IndicatorCommandDefinition
	{
		/// <summary>
		/// Built on the first read of Instance and reused after that.
		/// </summary>
		private static ActivationOrderCommandDefinition _instance;
		public static ActivationOrderCommandDefinition Instance
		{
			get
			{
				return _instance ??= new ActivationOrderCommandDefinition();
			}
		}

		public override CommandCategory Category => CommandCategories.InteractiveLearningActivation;

		public override CommandExecutionType GetExecutionType(ParameterDictionary parameters)
		{
			return CommandExecutionType.SynchronousSingleActivationNonBlocking;
		}

		/// <summary>
		/// The text asks for ascending order, for example order 1, then 2, then 3; the sequencing
		/// itself is not done here.
		/// </summary>
		public override string DisplayDescription => "Set the order in which cells are activated. A cell with activation order 1 must be activated first, then a cell with activation order 2, etc.".T("Interactive Learning");

		private const String DimmedParameterKey = "dimmed";
		public static Boolean GetDimCellBeforeActivation(ParameterDictionary parameters)
		{
			// The cast unboxes the stored object, so a value that is not a Boolean makes this
			// throw instead of falling back to the default true.
			return (Boolean)parameters[DimmedParameterKey].Value;
		}

		public static void SetDimCellBeforeActivation(ParameterDictionary parameters, Boolean value)
		{
			parameters[DimmedParameterKey].Value = value;
		}

		public override string DisplayName => "Activation order".T("Interactive Learning");

		public override string DisplayShortDescription => "Set the order in which cells are activated.".T( "Interactive Learning");

		public override string ID => "Interactive.Order";

		public override bool IsValidGridCommand => false;

		public override bool IsValidSwitchCommand => false;

		/// <summary>
		/// Same key string as the one in ResetActivationOrderCommandDefinition, but declared
		/// separately, so changing one does not change the other.
		/// </summary>
		private const String OrderParameterKey = "order";
		public static Int32 GetOrder(ParameterDictionary parameters)
		{
			return (Int32)parameters[OrderParameterKey].Value;
		}

		public static void SetOrder(ParameterDictionary parameters, Int32 value)
		{
			parameters[OrderParameterKey].Value = value;
		}

		/// <summary>
		/// Sealed so subclasses cannot change these parameters; the keys here are the ones the
		/// static accessors look up, and the second arguments are the defaults.
		/// </summary>
		protected sealed override IEnumerable<ParameterDefinition> IndicatorParameterDefinitions
		{
			get
			{
				yield return new IntParameterDefinition(OrderParameterKey, 1);
				yield return new BooleanParameterDefinition(DimmedParameterKey, true);
			}
		}

		protected override IEnumerable<String> GetSymbolReferences(String language)
        {
			yield return "forced_selection_order.wmf";
        }
	}
}
