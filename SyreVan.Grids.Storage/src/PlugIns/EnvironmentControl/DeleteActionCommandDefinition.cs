/*
 * Describes the queue command that removes the most recent action from the environment control
 * queue. Like the other queue commands, it is a single shared instance exposing its ID, translated
 * text, category, sort position, execution type and symbol.
 */
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Translation;

using System.Collections.Generic;

namespace SyreVan.Grids.Storage.PlugIns.EnvironmentControl
{

	/// <summary>
	/// Defines an action command that removes the last action from the action queue.
	/// </summary>
	public class DeleteActionCommandDefinition : CommandDefinition
	{

		/// <summary>
		/// Lazily created singleton; the private constructor means every reference to this
		/// definition is the same object.
		/// </summary>
		private static DeleteActionCommandDefinition _instance;
		public static DeleteActionCommandDefinition Instance =>
			_instance ??= new DeleteActionCommandDefinition();

		public override string ID => "EnvironmentControl.DeleteAction";

		public override string DisplayName => StringTranslator.T("Delete action", "Environment Control");

		public override string DisplayShortDescription => StringTranslator.T("Delete from environment control queue.", "Environment Control");

		public override string DisplayDescription => StringTranslator.T("Delete the last action from the environment control actions queue.", "Environment Control");

		public override CommandCategory Category => CommandCategories.EnvironmentControlQueue;

		/// <summary>
		/// Lowest sort value of the three queue commands shown here: Clear uses 2 and AddContact
		/// uses 3.
		/// </summary>
		public override int SortIndex => 1;

		/// <summary>
		/// Always non-blocking single activation, independent of the parameters passed.
		/// </summary>
		public override CommandExecutionType GetExecutionType(ParameterDictionary parameters)
		{
			return CommandExecutionType.SynchronousSingleActivationNonBlocking;
		}

		protected sealed override IEnumerable<string> GetSymbolReferences(string language)
		{
			yield return "delete_letter.wmf";
		}

		private DeleteActionCommandDefinition()
		{
		}

	}

}
