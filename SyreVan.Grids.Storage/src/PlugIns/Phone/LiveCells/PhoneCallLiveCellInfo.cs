/*
 * Describes the phone history live cell through a single static instance. It gives the subtype
 * Phone.Call, translated texts, the PhoneLog category, a wide thumbnail and the List live cell
 * type, and its caption cannot be edited.
 */
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Grids.Storage.PlugIns.Framework;
using SyreVan.Grids.Storage.PlugIns.Framework.SpecialCells;
using SyreVan.Translation;

namespace SyreVan.Grids.Storage.PlugIns.Phone.LiveCells
{
	/// <summary>
	/// Live Cell Info for <c>Phone.Call</c> cells
	/// </summary>
	public class PhoneCallLiveCellInfo : LiveCellInfoDefinitionBase
	{
		/// <summary>
		/// Private, so the static Instance field is the only instance.
		/// </summary>
		private PhoneCallLiveCellInfo()
		{
		}

		public override string CellSubType
		{
			get { return "Phone.Call"; }
		}

		public override string DisplayName
		{
			get { return StringTranslator.T("Phone history cell", "Live Cell Types"); }
		}

		public override string ShortDescription
		{
			get { return StringTranslator.T("Displays made, received and missed phone calls.", "Live Cell Types"); }
		}

		public override string LongDescription
		{
			// Makes a separate translation call with the same text as ShortDescription.
			get { return StringTranslator.T("Displays made, received and missed phone calls.", "Live Cell Types"); }
		}

		public override CommandCategory Category
		{
			// PhoneLog, the same category used by the Open and Previous call log commands.
			get { return CommandCategories.PhoneLog; }
		}

		public override bool HasWideThumbnail
		{
			get { return true; }
		}

		public override LiveCellType LiveCellType
		{
			// List type, unlike the whiteboard cell, which uses Viewer.
			get { return LiveCellType.List; }
		}

		public override bool IsCaptionEditable
		{
			get { return false; }
		}

		public static readonly PhoneCallLiveCellInfo Instance = new PhoneCallLiveCellInfo();
	}
}
