/*
 * Describes an auto content cell type for suggested phrases, built as a singleton at class
 * initialisation. It supplies a subtype key, translated texts, the prediction category, a paging
 * command and a picture.
 */
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Grids.Storage.PlugIns.AutoContent;
using SyreVan.Grids.Storage.PlugIns.Framework.SpecialCells;
using SyreVan.Symbols;
using SyreVan.Translation;

namespace SyreVan.Grids.Storage.PlugIns.Prediction.AutoContentCells
{
	public class SpinnakerAutoContentInfo : AutoContentInfoDefinitionBase
	{
		public static readonly SpinnakerAutoContentInfo Instance = new SpinnakerAutoContentInfo();
			
		private SpinnakerAutoContentInfo() {}

		public override string CellSubType
		{
			get { return "SpinnakerAutoContent"; }
		}

		public override string DisplayName
		{
			get { return StringTranslator.T( "Suggestions Auto Content", "Auto Content Cell Types" ); }
		}

		public override string ShortDescription
		{
			get { return StringTranslator.T( "Feature in development: Display AI-suggested phrases.", "Auto Content Cell Types" ); }
		}

		/// <summary>
		/// The long description returns ShortDescription, so both show the same translated text.
		/// </summary>
		public override string LongDescription
		{
			get { return ShortDescription; }
		}

		public override string CommandDescription
		{
			get { return StringTranslator.T( "Feature in development: Write the suggestion into the writing area.", "Auto Content Cell Types" ); }
		}

		public override CommandCategory Category
		{
			get { return CommandCategories.AutoContentPrediction; }
		}

		/// <summary>
		/// Paging goes through the shared instance of MoreSpinnakerSuggestionsCommandDefinition.
		/// </summary>
		public override AutoContentPageCommandDefinition PageCommandDefinition
		{
			get { return MoreSpinnakerSuggestionsCommandDefinition.Instance; }
		}

		public override ISymbol Image
		{
			// Reuses the prediction picture reference, so this cell type and the prediction cell
			// type show the same image.
			get { return new LibrarySymbol( "[GRID3X]predict.wmf" ); }
		}
	}
}
