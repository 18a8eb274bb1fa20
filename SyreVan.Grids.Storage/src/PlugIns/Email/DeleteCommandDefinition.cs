using System.Collections.Generic;
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Grids.Storage.PlugIns.Framework;
using SyreVan.Grids.Storage.PlugIns.RuntimeExecution;
using SyreVan.Translation;
using SyreVan.Grids.Storage.PlugIns.Framework.UI;

namespace SyreVan.Grids.Storage.PlugIns.Email
{
	/// <summary>
	///     The delete email message or conversation <see cref="Command"/>.
	/// </summary>
	public class DeleteCommandDefinition : EmailCommandDefinitionBase
	{
		private static DeleteCommandDefinition _instance;

		/// <summary>
		///     The sole instance of the delete email message or conversation <see cref="Command"/>.
		/// </summary>
		public static DeleteCommandDefinition Instance
		{
			get { return _instance ?? (_instance = new DeleteCommandDefinition()); }
		}

		/// <summary>
		///     The full ID of the command definition (including plug-in ID and name).  The ID for this command is <c>"Email.Delete"</c>.
		/// </summary>
		public override string ID
		{
			get
			{
				return EmailConstants.DeleteCommandId;
			}
		}

		/// <summary>
		///     The command's name as it will appear to be seen by the user.  The display name for this command is <c>"Delete"</c> and the term should be translatable.
		/// </summary>
		public override string DisplayName
		{
			get
			{
				return StringTranslator.T("Delete", "Email");
			}
		}

		/// <summary>
		///     A short description of the command's behaviour the user.  The short description for this command is <c>"Delete email."</c> and the term should be translatable.
		/// </summary>
		public override string DisplayShortDescription
		{
			get
			{
				return StringTranslator.T("Delete email.", "Email");
			}
		}

		/// <summary>
		///     A fuller description of the command's behaviour for the user.  The full description for this command is <c>"Delete the selected email message or conversation."</c> and the term should be translatable.
		/// </summary>
		public override string DisplayDescription
		{
			get
			{
				return StringTranslator.T("Delete the selected email message or conversation.", "Email");
			}
		}

		public override int SortIndex
		{
			get
			{
				return 9;
			}
		}

		protected sealed override IEnumerable<string> GetSymbolReferences(string language)
		{
			yield return "cross.wmf";
		}

		private DeleteCommandDefinition()
		{
		}
	}
}
