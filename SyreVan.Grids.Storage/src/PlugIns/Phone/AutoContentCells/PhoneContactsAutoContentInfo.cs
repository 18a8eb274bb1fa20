/*
 * Describes the phone contacts auto-content cell through a single static instance. It gives the
 * cell's subtype, translated texts, category and image. It links the cell to
 * MorePhoneContactsCommandDefinition for paging and asks for its contents to be both sorted
 * alphabetically and indexed.
 */
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Grids.Storage.PlugIns.AutoContent;
using SyreVan.Grids.Storage.PlugIns.Framework;
using SyreVan.Grids.Storage.PlugIns.Framework.SpecialCells;
using SyreVan.Symbols;
using SyreVan.Translation;

namespace SyreVan.Grids.Storage.PlugIns.Phone.AutoContentCells
{
	/// <summary>
	/// <c>Phone.Contacts</c>
	/// </summary>
	public class PhoneContactsAutoContentInfo : AutoContentInfoDefinitionBase
	{
		/// <summary>
		/// Private, so the static Instance field is the only instance.
		/// </summary>
		private PhoneContactsAutoContentInfo()
		{
		}

		public override string CellSubType
		{
			get { return "Phone.Contacts"; }
		}

		public override string DisplayName
		{
			get { return StringTranslator.T("Phone contacts", "Auto Content Cell Types"); }
		}

		public override string ShortDescription
		{
			get { return StringTranslator.T("Displays contacts for making a phone call.", "Auto Content Cell Types"); }
		}

		public override string LongDescription
		{
			// Makes a separate translation call with the same text as ShortDescription.
			get { return StringTranslator.T("Displays contacts for making a phone call.", "Auto Content Cell Types"); }
		}

		public override string CommandDescription
		{
			get { return StringTranslator.T("Use this contact's phone number in the Phone Call cell.", "Auto Content Cell Types"); }
		}

		public override CommandCategory Category
		{
			get { return CommandCategories.Phone; }
		}

		public override AutoContentPageCommandDefinition PageCommandDefinition
		{
			// Returns that command's shared instance rather than a new one.
			get { return MorePhoneContactsCommandDefinition.Instance; }
		}

		public override AutoContentIndexing Indexing
		{
			// The bitwise OR combines the two flags, so both settings apply together.
			get { return AutoContentIndexing.SortAlphabetical | AutoContentIndexing.Index; }
		}

		public override ISymbol Image
		{
			// Builds a new LibrarySymbol on every read.
			get { return new LibrarySymbol("[GRID3X]contact.wmf"); }
		}

		public static readonly PhoneContactsAutoContentInfo Instance = new PhoneContactsAutoContentInfo();
	}
}
