using System.Collections.Generic;
using System.Linq;
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Grids.Storage.PlugIns.Framework;
using SyreVan.Grids.Storage.PlugIns.RuntimeExecution;
using SyreVan.Translation;
using SyreVan.Grids.Storage.PlugIns.Framework.UI;

namespace SyreVan.Grids.Storage.PlugIns.Email
{
	/// <summary>
	///     The clear attachments <see cref="Command"/>.
	/// </summary>
	public class ClearAttachmentsCommandDefinition : EmailCommandDefinitionBase
	{
		private static ClearAttachmentsCommandDefinition _instance;

		/// <summary>
		///     The sole instance of the clear attachments <see cref="Command"/>.
		/// </summary>
		public static ClearAttachmentsCommandDefinition Instance
		{
			get { return _instance ?? (_instance = new ClearAttachmentsCommandDefinition()); }
		}

		/// <summary>
		///     The full ID of the command definition (including plug-in ID and name).  The ID for this command is <c>"Email.ClearAttachments"</c>.
		/// </summary>
		public override string ID
		{
			get
			{
				return EmailConstants.ClearAttachmentsCommandId;
			}
		}

		/// <summary>
		///     The command's category.
		/// </summary>
		public override CommandCategory Category
		{
			get { return CommandCategories.EmailWorkspace; }
		}

		/// <summary>
		///     The command's name as it will appear to be seen by the user.  The display name for this command is <c>"Remove photo"</c> and the term should be translatable.
		/// </summary>
		public override string DisplayName
		{
			get
			{
				return StringTranslator.T("Remove photo", "Email");
			}
		}

		/// <summary>
		///     A short description of the command's behaviour the user.  The short description for this command is <c>"Remove photo from email message."</c> and the term should be translatable.
		/// </summary>
		public override string DisplayShortDescription
		{
			get
			{
				return StringTranslator.T("Remove photo from email message.", "Email");
			}
		}

		/// <summary>
		///     A fuller description of the command's behaviour for the user.  The full description for this command is <c>"Remove attached photo from the message being composed in the email writing area."</c> and the term should be translatable.
		/// </summary>
		public override string DisplayDescription
		{
			get
			{
				return StringTranslator.T("Remove attached photo from the message being composed in the email writing area.", "Email");
			}
		}

		public override int SortIndex
		{
			get
			{
				return 6;
			}
		}

		protected sealed override IEnumerable<string> GetSymbolReferences(string language)
		{
			yield return "paperclip-off.wmf";
		}

		private ClearAttachmentsCommandDefinition()
		{
		}
	}
}
