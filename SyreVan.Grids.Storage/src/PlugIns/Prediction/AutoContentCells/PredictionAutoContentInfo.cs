/*
 * Describes the prediction auto content cell type as a singleton built at class initialisation. It
 * supplies a subtype key, translated names and descriptions, the text for the command it runs, a
 * category, a picture and the command that pages through more predictions.
 */
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Grids.Storage.PlugIns.AutoContent;
using SyreVan.Grids.Storage.PlugIns.Framework.SpecialCells;
using SyreVan.Symbols;
using SyreVan.Translation;

namespace SyreVan.Grids.Storage.PlugIns.Prediction.AutoContentCells
{
	public class PredictionAutoContentInfo : AutoContentInfoDefinitionBase
	{
		public static readonly PredictionAutoContentInfo Instance = new PredictionAutoContentInfo();
			
		private PredictionAutoContentInfo() {}

		public override string CellSubType
		{
			get { return "Prediction"; }
		}

		public override string DisplayName
		{
			get { return StringTranslator.T( "Prediction", "Auto Content Cell Types" ); }
		}

		public override string ShortDescription
		{
			get { return StringTranslator.T( "Display suggestions as you type in the writing area.", "Auto Content Cell Types" ); }
		}

		public override string LongDescription
		{
			get { return StringTranslator.T( "Prediction auto content cells display suggestions as you type in the writing area.\n\nYou can choose whether the predictions come from the dictionary or the grid's word list.\n\nAs you write, word completions are suggested.\n\nAfter you complete a word, next words are suggested.\n\nSelect a prediction auto content cell to add the suggestion to the writing area.", "Auto Content Cell Types" ); }
		}

		/// <summary>
		/// Describes what selecting a prediction cell does, kept separate from the cell's own
		/// descriptions.
		/// </summary>
		public override string CommandDescription
		{
			get { return StringTranslator.T( "Write into the writing area.", "Auto Content Cell Types" ); }
		}

		public override CommandCategory Category
		{
			get { return CommandCategories.AutoContentPrediction; }
		}

		/// <summary>
		/// Links this cell type to the shared instance of MorePredictionsCommandDefinition, the
		/// paging command for prediction auto content.
		/// </summary>
		public override AutoContentPageCommandDefinition PageCommandDefinition
		{
			get { return MorePredictionsCommandDefinition.Instance; }
		}

		/// <summary>
		/// A new LibrarySymbol is made on every read, and SpinnakerAutoContentInfo uses the same
		/// reference string.
		/// </summary>
		public override ISymbol Image
		{
			get { return new LibrarySymbol( "[GRID3X]predict.wmf" ); }
		}
	}
}
