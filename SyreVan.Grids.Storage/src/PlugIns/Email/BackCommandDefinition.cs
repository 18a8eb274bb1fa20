using System.Collections.Generic;
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Grids.Storage.PlugIns.Framework;
using SyreVan.Grids.Storage.PlugIns.RuntimeExecution;
using SyreVan.Symbols;
using SyreVan.Text.StringMatching;
using SyreVan.Time;
using SyreVan.Translation;
using SyreVan.Grids.Storage.PlugIns.Framework.UI;

namespace SyreVan.Grids.Storage.PlugIns.Email
{
	/// <summary>
	///     The back <see cref="Command"/>.
	/// </summary>
	public class BackCommandDefinition : EmailCommandDefinitionBase
	{
		private static BackCommandDefinition _instance;

		/// <summary>
		///     The sole instance of the back <see cref="Command"/>.
		/// </summary>
		public static BackCommandDefinition Instance
		{
			get { return _instance ?? (_instance = new BackCommandDefinition()); }
		}

		/// <summary>
		///     The full ID of the command definition (including plug-in ID and name).  The ID for this command is <c>"Email.Back"</c>.
		/// </summary>
		public override string ID
		{
			get
			{
				return EmailConstants.BackCommandId;
			}
		}

		/// <summary>
		///     The command's name as it will appear to be seen by the user.  The display name for this command is <c>"Back"</c> and the term should be translatable.
		/// </summary>
		public override string DisplayName
		{
			get
			{
				return StringTranslator.T("Back", "Email");
			}
		}

		/// <summary>
		///     A short description of the command's behaviour the user.  The short description for this command is <c>"Go to previous view in the email cell."</c> and the term should be translatable.
		/// </summary>
		public override string DisplayShortDescription
		{
			get
			{
				return StringTranslator.T("Go to previous view in the email cell.", "Email");
			}
		}

		/// <summary>
		///     A fuller description of the command's behaviour for the user.  The full description for this command is <c>"Navigate to the previous view in the email cell."</c> and the term should be translatable.
		/// </summary>
		public override string DisplayDescription
		{
			get
			{
				return StringTranslator.T("Navigate to the previous view in the email cell.", "Email");
			}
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
			yield return "go-back.wmf";
			yield return "chevron_previous.wmf";
		}

		private BackCommandDefinition()
		{
		}
	}
}
