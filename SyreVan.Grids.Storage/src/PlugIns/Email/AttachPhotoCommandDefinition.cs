using System.Collections.Generic;
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Grids.Storage.PlugIns.Framework;
using SyreVan.Grids.Storage.PlugIns.RuntimeExecution;
using SyreVan.Translation;
using SyreVan.Grids.Storage.PlugIns.Framework.UI;


namespace SyreVan.Grids.Storage.PlugIns.Email
{
	/// <summary>
	///     The attach photo <see cref="Command"/>.
	/// </summary>
	public class AttachPhotoCommandDefinition : EmailCommandDefinitionBase
	{
		private static AttachPhotoCommandDefinition _instance;

		/// <summary>
		///     The sole instance of the attach photo <see cref="Command"/>.
		/// </summary>
		public static AttachPhotoCommandDefinition Instance
		{
			get { return _instance ?? (_instance = new AttachPhotoCommandDefinition()); }
		}

		/// <summary>
		///     The full ID of the command definition (including plug-in ID and name).  The ID for this command is <c>"Email.AttachPhoto"</c>.
		/// </summary>
		public override string ID
		{
			get
			{
				return EmailConstants.AttachPhotoCommandId;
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
		///     The command's name as it will appear to be seen by the user.  The display name for this command is <c>"Add photo"</c> and the term should be translatable.
		/// </summary>
		public override string DisplayName
		{
			get
			{
				return StringTranslator.T("Add photo", "Email");
			}
		}

		/// <summary>
		///     A short description of the command's behaviour the user.  The short description for this command is <c>"Attach photo to email."</c> and the term should be translatable.
		/// </summary>
		public override string DisplayShortDescription
		{
			get
			{
				return StringTranslator.T("Attach photo to email.", "Email");
			}
		}

		/// <summary>
		///     A fuller description of the command's behaviour for the user.  The full description for this command is <c>"Attach the photo selected in the photo viewer cell to the message being composed in the email writing area."</c> and the term should be translatable.
		/// </summary>
		public override string DisplayDescription
		{
			get
			{
				return StringTranslator.T("Attach the photo selected in the photo viewer cell to the message being composed in the email writing area.", "Email");
			}
		}

		public override int SortIndex
		{
			get
			{
				return 5;
			}
		}

		protected sealed override IEnumerable<string> GetSymbolReferences(string language)
		{
			yield return "paperclip.wmf";
		}

		private AttachPhotoCommandDefinition()
		{
		}
	}
}
