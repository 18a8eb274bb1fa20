/*
 * Describes the queue command that saves a phone number from the action queue as a new contact. A
 * single shared definition carries its ID, translated text, category, sort position, execution
 * type and symbol. A static helper reads an optional contact name from a command's parameters.
 */
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Translation;

using System.Collections.Generic;

namespace SyreVan.Grids.Storage.PlugIns.EnvironmentControl
{

	/// <summary>
	/// Defines an action command that creates a new contact from the last action text.
	/// </summary>
	public class AddContactCommandDefinition : CommandDefinition
	{

		/// <summary>
		/// Backs Instance: the one definition is created on first access and the same object is
		/// returned afterwards, so callers can compare definitions by reference.
		/// </summary>
		private static AddContactCommandDefinition _instance;
		public static AddContactCommandDefinition Instance =>
			_instance ??= new AddContactCommandDefinition();

		public override string ID => "EnvironmentControl.AddContact";

		public override string DisplayName => StringTranslator.T("Save phone number", "Environment Control");

		public override string DisplayShortDescription =>
			StringTranslator.T("Create a new contact with the phone number from the action queue as their phone number.", "Environment Control");

		public override string DisplayDescription =>
			StringTranslator.T("Create a new contact with the phone number from the action queue as their phone number.\n\nThis contact will be opened in the Contacts editing cell.", "Environment Control");

		public override CommandCategory Category => CommandCategories.EnvironmentControlQueue;

		/// <summary>
		/// Distinct from DeleteAction (1) and Clear (2), which share the same queue category.
		/// </summary>
		public override int SortIndex => 3;

		/// <summary>
		/// Always the non-blocking single-activation type, whatever the parameters; Clear returns
		/// the blocking variant instead.
		/// </summary>
		public override CommandExecutionType GetExecutionType(ParameterDictionary parameters)
		{
			return CommandExecutionType.SynchronousSingleActivationNonBlocking;
		}

		protected sealed override IEnumerable<string> GetSymbolReferences(string language)
		{
			yield return "contact_add.wmf";
		}

		/// <summary>
		/// Private, so Instance is the only way to obtain this definition.
		/// </summary>
		private AddContactCommandDefinition()
		{
		}

		/// <summary>The name the command gives the new contact, if it names one.</summary>
		public static string GetContactName(ParameterDictionary parameters)
		{
			// Returns null when no "ContactName" entry exists or when its value is not a string,
			// because the as-cast yields null rather than throwing.
			return parameters.TryGetValue("ContactName", out var parameter) ? parameter.Value as string : null;
		}

	}

}
