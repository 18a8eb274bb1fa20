/*
 * Defines one shared command that restarts the animation in an animation cell. It takes the
 * interactive learning base defaults and lists first among its peers because its sort index is 1.
 */
using SyreVan.Translation;
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Grids.Storage.PlugIns.Framework.SpecialCells;
using SyreVan.Grids.Storage.PlugIns.InteractiveLearning.CommandDefinitions;
using System;
using System.Collections.Generic;

namespace SyreVan.Grids.Storage.PlugIns.InteractiveLearning
{
	public class RestartAnimationCommandDefinition : InteractiveLearningCommandDefinitionBase
	{
		private static RestartAnimationCommandDefinition _instance;
		public static RestartAnimationCommandDefinition Instance
		{
			get
			{
				return _instance ??= new RestartAnimationCommandDefinition();
			}
		}

		private RestartAnimationCommandDefinition() { }

		/// <summary>
		/// Repeats the value the base class already returns, so it only matters if the base
		/// changes.
		/// </summary>
		public override CommandRequirement Requirement => CommandRequirement.NonComputerControlGrid;

		public override String ID { get => "Interactive.Restart"; }

		public override String DisplayName => "Restart".T( "Interactive Learning");

		public override String DisplayShortDescription => "Restart animation.".T( "Interactive Learning");

		public override String DisplayDescription => "Restart the animation in the animation cell.".T( "Interactive Learning");

		/// <summary>
		/// A low sort index places it before commands with higher values, such as 3 or 14.
		/// </summary>
		public override Int32 SortIndex => 1;

		protected sealed override IEnumerable<String> GetSymbolReferences(String language)
		{
			yield return "restart_1.wmf";
		}
	}
}
