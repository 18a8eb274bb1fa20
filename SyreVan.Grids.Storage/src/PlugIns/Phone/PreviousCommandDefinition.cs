/*
 * Describes the command that selects the previous call log entry. It inherits its non-blocking
 * execution type from PhoneCommandDefinitionsBase and overrides the ID, texts, symbol and
 * category, moving it to PhoneLog. Unlike the call-back command, it is marked as valid for
 * auto-repeat.
 */
using System.Collections.Generic;

using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Translation;

namespace SyreVan.Grids.Storage.PlugIns.Phone
{
	/// <summary>
	/// <c>Phone.Previous</c> command - selects the previous log entry
	/// </summary>
	public class PreviousCommandDefinition : PhoneCommandDefinitionsBase
	{
		/// <summary>
		/// Backing field for Instance; it stays null until Instance is first read.
		/// </summary>
		private static PreviousCommandDefinition _instance;
		public static PreviousCommandDefinition Instance
		{
			get { return _instance ?? (_instance = new PreviousCommandDefinition()); }
		}

		public override string ID
		{
			get { return "Phone.Previous"; }
		}

		public override CommandCategory Category
		{
			// Replaces the base class's Phone category so the command is grouped with the call
			// log.
			get { return CommandCategories.PhoneLog; }
		}

		public override string DisplayName
		{
			get { return StringTranslator.T("Previous", "Phone"); }
		}

		public override string DisplayShortDescription
		{
			get { return StringTranslator.T("Previous call log item", "Phone"); }
		}

		public override string DisplayDescription
		{
			get { return StringTranslator.T("Select the previous item in the call log.", "Phone"); }
		}

		public override bool IsValidAutoRepeatCommand
		{
			// True here, while OpenCommandDefinition keeps the default from its base class.
			get { return true; }
		}

		protected sealed override IEnumerable<string> GetSymbolReferences(string language)
		{
			// The language argument is not used, so every language gets this one symbol path.
			yield return "arrow_up.wmf";
		}

		private PreviousCommandDefinition()
		{
		}

	}
}
