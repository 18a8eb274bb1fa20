/*
 * Defines one shared command that tells an animation cell to perform a numbered action. Its only
 * parameter is an integer "Action" with default 1, read and written through the static accessors.
 * The category, the non-computer-control requirement, auto-repeat and the execution type all come
 * from the interactive learning base class. The cell caption is empty.
 */
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Grids.Storage.PlugIns.Framework.SpecialCells;
using SyreVan.Translation;
using System;
using System.Collections.Generic;

namespace SyreVan.Grids.Storage.PlugIns.InteractiveLearning.CommandDefinitions
{
	public class AnimationActionCommandDefinition : InteractiveLearningCommandDefinitionBase
	{

		private static AnimationActionCommandDefinition _instance;
		public static AnimationActionCommandDefinition Instance
		{
			get
			{
				return _instance ??= new AnimationActionCommandDefinition();
			}
		}

		/// <summary>
		/// A private constructor leaves Instance as the only way to get this command.
		/// </summary>
		private AnimationActionCommandDefinition() { }

		public override String ID { get => "Interactive.Action"; }

		public override String DisplayName => "Animation action".T( "Interactive Learning");

		public override String DisplayShortDescription => "Perform an action in the animation cell.".T( "Interactive Learning");

		public override String DisplayDescription => DisplayShortDescription;

		public override String CellCaption => string.Empty;

		/// <summary>
		/// The parameter definition and both accessors use this key, so they must stay in step.
		/// </summary>
		private static String actionIdParameterKey = "Action";

		public static Int32 GetActionId(ParameterDictionary parameters)
		{
			// Unboxes the stored value; a value that is not an Int32 makes the cast throw.
			return (Int32)parameters[actionIdParameterKey].Value;
		}

		public static void SetActionId(ParameterDictionary parameters, Int32 value)
		{
			parameters[actionIdParameterKey].Value = value;
		}

		public sealed override IEnumerable<ParameterDefinition> ParameterDefinitions
		{
			get
			{
				yield return new IntParameterDefinition(actionIdParameterKey, 1);
			}
		}

		protected sealed override IEnumerable<String> GetSymbolReferences(String language)
		{
			yield return "magic_wand.wmf";
		}
	}
}
