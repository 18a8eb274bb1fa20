/*
 * Describes the phone volume live cell through a single static instance. It gives the subtype
 * Phone.Volume, translated texts and the Phone category, sets a fixed sort order value and lets
 * the caption be edited.
 */
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Grids.Storage.PlugIns.Framework.SpecialCells;
using SyreVan.Translation;

namespace SyreVan.Grids.Storage.PlugIns.Phone.LiveCells
{
	/// <summary>
	/// <c>Phone.Volume</c> definition
	/// </summary>
	public class VolumeLiveCellInfo : LiveCellInfoDefinitionBase
	{
		/// <summary>
		/// Private, so the static Instance field is the only instance.
		/// </summary>
		private VolumeLiveCellInfo()
		{
		}

		public override string CellSubType
		{
			get { return "Phone.Volume"; }
		}

		public override string DisplayName
		{
			get { return StringTranslator.T("Volume", "Live Cell Types"); }
		}

		public override string ShortDescription
		{
			get { return StringTranslator.T("Displays the current phone volume.", "Live Cell Types"); }
		}

		public override string LongDescription
		{
			// Makes a separate translation call with the same text as ShortDescription.
			get { return StringTranslator.T("Displays the current phone volume.", "Live Cell Types"); }
		}

		public override CommandCategory Category
		{
			get { return CommandCategories.Phone; }
		}

		public override int SortOrder
		{
			// Fixed sort value of 5; the missed calls cell uses 9.
			get { return 5; }
		}

		public override bool IsCaptionEditable
		{
			get { return true; }
		}

		public static readonly VolumeLiveCellInfo Instance = new VolumeLiveCellInfo();
	}
}
