/*
 * Describes the word list auto content cell type, created once at class initialisation. It
 * supplies a subtype key, translated names, descriptions and command text, the word list category,
 * the paging command and a picture.
 */
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Grids.Storage.PlugIns.AutoContent;
using SyreVan.Grids.Storage.PlugIns.Framework.SpecialCells;
using SyreVan.Symbols;
using SyreVan.Translation;

namespace SyreVan.Grids.Storage.PlugIns.Prediction.AutoContentCells
{
	public class WordListAutoContentInfo : AutoContentInfoDefinitionBase
	{
		public static readonly WordListAutoContentInfo Instance = new WordListAutoContentInfo();
			
		private WordListAutoContentInfo() {}

		public override string CellSubType
		{
			get { return "WordList"; }
		}

		public override string DisplayName
		{
			get { return StringTranslator.T( "Word list", "Auto Content Cell Types" ); }
		}

		public override string ShortDescription
		{
			get { return StringTranslator.T( "Display words from a word list.", "Auto Content Cell Types" ); }
		}

		public override string LongDescription
		{
			get { return StringTranslator.T( "Word list auto content cells display words from a word list.\n\nEach grid has its own word list.  Each item in a word list can be a single word or a longer phrase, and can include symbols.\n\nWhen you select the word list auto content cell, the word is added to the writing area.", "Auto Content Cell Types" ); }
		}

		public override string CommandDescription
		{
			get { return StringTranslator.T( "Write the word list item into the writing area.", "Auto Content Cell Types" ); }
		}

		/// <summary>
		/// Uses the word list category rather than the prediction category used by the other two
		/// auto content cell types in this document.
		/// </summary>
		public override CommandCategory Category
		{
			get { return CommandCategories.WordList; }
		}

		/// <summary>
		/// More words are paged through the shared instance of MoreWordsCommandDefinition.
		/// </summary>
		public override AutoContentPageCommandDefinition PageCommandDefinition
		{
			get { return MoreWordsCommandDefinition.Instance; }
		}

		/// <summary>
		/// Every read returns a new LibrarySymbol for the word list picture.
		/// </summary>
		public override ISymbol Image
		{
			get { return new LibrarySymbol( "[GRID3X]wordlist.wmf" ); }
		}
	}
}
