using System.Collections.Generic;
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Grids.Storage.PlugIns.Framework;
using SyreVan.Grids.Storage.PlugIns.RuntimeExecution;
using SyreVan.Symbols;
using SyreVan.Translation;
using SyreVan.Grids.Storage.PlugIns.Framework.UI;

namespace SyreVan.Grids.Storage.PlugIns.Email
{
	/// <summary>
	///     The clear recipient <see cref="Command"/>.
	/// </summary>
	public class ClearRecipientCommandDefinition : EmailCommandDefinitionBase
	{
		private static ClearRecipientCommandDefinition _instance;

		/// <summary>
		///     The sole instance of the clear recipient <see cref="Command"/>.
		/// </summary>
		public static ClearRecipientCommandDefinition Instance
		{
			get { return _instance ?? (_instance = new ClearRecipientCommandDefinition()); }
		}

		/// <summary>
		///     The full ID of the command definition (including plug-in ID and name).  The ID for this command is <c>"Email.ClearRecipient"</c>.
		/// </summary>
		public override string ID
		{
			get
			{
				return EmailConstants.ClearRecipientCommandId;
			}
		}

		/// <summary>
		///     The command's name as it will appear to be seen by the user.  The display name for this command is <c>"Clear recipient"</c> and the term should be translatable.
		/// </summary>
		public override string DisplayName
		{
			get
			{
				return StringTranslator.T("Clear recipient", "Email");
			}
		}

		/// <summary>
		///     A short description of the command's behaviour the user.  The short description for this command is <c>"Clear email recipients."</c> and the term should be translatable.
		/// </summary>
		public override string DisplayShortDescription
		{
			get
			{
				return StringTranslator.T("Clear email recipients.", "Email");
			}
		}

		/// <summary>
		///     A fuller description of the command's behaviour for the user.  The full description for this command is <c>"Remove all selected email recipients."</c> and the term should be translatable.
		/// </summary>
		public override string DisplayDescription
		{
			get
			{
				return StringTranslator.T("Remove all selected email recipients.", "Email");
			}
		}

		/// <summary>
		///     The command's category.
		/// </summary>
		public override CommandCategory Category
		{
			get { return CommandCategories.EmailWorkspace; }
		}

		public override int SortIndex
		{
			get
			{
				return 4;
			}
		}

		protected sealed override IEnumerable<string> GetSymbolReferences(string language)
		{
			yield return "contact_off.wmf";
		}

		private ClearRecipientCommandDefinition()
		{
		}
	}
}
