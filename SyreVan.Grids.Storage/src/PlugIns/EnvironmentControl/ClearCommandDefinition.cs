/*
 * Describes the queue command that empties the environment control action queue. A single shared
 * instance reports its ID, translated text, queue category, sort position, blocking execution type
 * and symbol.
 */
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Translation;

using System.Collections.Generic;

namespace SyreVan.Grids.Storage.PlugIns.EnvironmentControl
{

	/// <summary>
	/// Defines an action command that clears all actions from the action queue.
	/// </summary>
	public class ClearCommandDefinition : CommandDefinition
	{

		/// <summary>
		/// Created once on first access through Instance and reused, since the constructor is
		/// private.
		/// </summary>
		private static ClearCommandDefinition _instance;
		public static ClearCommandDefinition Instance =>
			_instance ??= new ClearCommandDefinition();

		public override string ID => "EnvironmentControl.Clear";

		public override string DisplayName => StringTranslator.T("Clear queue", "Environment Control");

		public override string DisplayShortDescription => StringTranslator.T("Clear environment control queue.", "Environment Control");

		public override string DisplayDescription => StringTranslator.T("Clear the environment control actions queue.", "Environment Control");

		public override CommandCategory Category => CommandCategories.EnvironmentControlQueue;

		/// <summary>
		/// Between DeleteAction (1) and AddContact (3) in the same queue category.
		/// </summary>
		public override int SortIndex => 2;

		/// <summary>
		/// Returns the blocking variant, unlike DeleteAction and AddContact, which return the
		/// non-blocking one.
		/// </summary>
		public override CommandExecutionType GetExecutionType(ParameterDictionary parameters)
		{
			return CommandExecutionType.SynchronousSingleActivationBlocking;
		}

		protected sealed override IEnumerable<string> GetSymbolReferences(string language)
		{
			yield return "clear.wmf";
		}

		private ClearCommandDefinition()
		{
		}

	}

}
