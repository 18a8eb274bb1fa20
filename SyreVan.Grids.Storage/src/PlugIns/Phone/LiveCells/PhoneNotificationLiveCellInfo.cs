/*
 * Describes the missed calls live cell through a single static instance. It gives the subtype
 * Phone.Notifications, translated texts and the Phone category, lets the caption be edited and
 * sets a fixed sort order value.
 */
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Grids.Storage.PlugIns.Framework;
using SyreVan.Grids.Storage.PlugIns.Framework.SpecialCells;
using SyreVan.Translation;

namespace SyreVan.Grids.Storage.PlugIns.Phone.LiveCells
{
	/// <summary>
	/// Live Cell Info for <c>Phone.Notifications</c> cells
	/// </summary>
	public class PhoneNotificationLiveCellInfo : LiveCellInfoDefinitionBase
	{
		/// <summary>
		/// Private, so the static Instance field is the only instance.
		/// </summary>
		private PhoneNotificationLiveCellInfo()
		{
		}

		public override string CellSubType
		{
			get { return "Phone.Notifications"; }
		}

		public override string DisplayName
		{
			get { return StringTranslator.T("Missed calls", "Live Cell Types"); }
		}

		public override string ShortDescription
		{
			get { return StringTranslator.T("Indicates missed phone calls and whether the phone is currently ringing.", "Live Cell Types"); }
		}

		public override string LongDescription
		{
			// Makes a separate translation call with the same text as ShortDescription.
			get { return StringTranslator.T("Indicates missed phone calls and whether the phone is currently ringing.", "Live Cell Types"); }
		}

		public override CommandCategory Category
		{
			get { return CommandCategories.Phone; }
		}

		public override bool IsCaptionEditable
		{
			// Editable here, unlike the phone history cell, whose caption is fixed.
			get { return true; }
		}

		public override int SortOrder
		{
			// Fixed sort value of 9; the volume cell uses 5.
			get { return 9; }
		}

		public static readonly PhoneNotificationLiveCellInfo Instance = new PhoneNotificationLiveCellInfo();
	}
}
