/*
 * Describes the call-back command, which acts on the selected call log entry. It inherits its
 * non-blocking execution type from PhoneCommandDefinitionsBase and overrides only the ID, texts
 * and symbol, plus the category, which it moves from Phone to PhoneLog.
 */
using System.Collections.Generic;

using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Translation;

namespace SyreVan.Grids.Storage.PlugIns.Phone
{
	/// <summary>
	/// <c>Phone.Open</c> command - uses the selected log entry
	/// </summary>
	public class OpenCommandDefinition : PhoneCommandDefinitionsBase
	{
		/// <summary>
		/// Backing field for Instance; it stays null until Instance is first read.
		/// </summary>
		private static OpenCommandDefinition _instance;
		public static OpenCommandDefinition Instance
		{
			get { return _instance ?? (_instance = new OpenCommandDefinition()); }
		}

		public override string ID
		{
			get { return "Phone.Open"; }
		}

		public override CommandCategory Category
		{
			// Replaces the base class's Phone category so the command is grouped with the call
			// log.
			get { return CommandCategories.PhoneLog; }
		}

		public override string DisplayName
		{
			get { return StringTranslator.T("Call back", "Phone"); }
		}

		public override string DisplayShortDescription
		{
			get { return StringTranslator.T("Copy the selected number from the call log to the dialling area.", "Phone"); }
		}

		public override string DisplayDescription
		{
			// Returns the short description, so both places show the same translated sentence.
			get { return DisplayShortDescription; }
		}

		protected sealed override IEnumerable<string> GetSymbolReferences(string language)
		{
			// The language argument is not used, so every language gets this one symbol path.
			yield return "reply.wmf";
		}

		private OpenCommandDefinition()
		{
		}
	}
}
