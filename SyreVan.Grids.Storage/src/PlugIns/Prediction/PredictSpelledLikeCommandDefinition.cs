/*
 * Defines the command that shows spelling suggestions in prediction auto content cells. It is a
 * lazily created singleton holding an identifier, translated texts, the prediction category, an
 * execution type and two symbol references.
 */
using System.Collections.Generic;
using System.ComponentModel;


using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Grids.Storage.PlugIns.Framework.Globalization;
using SyreVan.Translation;

namespace SyreVan.Grids.Storage.PlugIns.Prediction
{
	public class PredictSpelledLikeCommandDefinition : CommandDefinition
	{
		private static PredictSpelledLikeCommandDefinition _instance;
		public static PredictSpelledLikeCommandDefinition Instance
		{
			get
			{
				return _instance ?? ( _instance = new PredictSpelledLikeCommandDefinition() );
			}
		}

		public override string ID
		{
			get { return "Prediction.PredictSpelledLike"; }
		}

		public override string DisplayName
		{
			get { return StringTranslator.T( "Suggest spellings", "Prediction" ); }
		}

		/// <summary>
		/// The short and full descriptions share the same translated string.
		/// </summary>
		public override string DisplayShortDescription
		{
			get { return DisplayDescription; }
		}

		public override string DisplayDescription
		{
			get { return StringTranslator.T( "Show spelling suggestions in prediction auto content cells.\n\nSelect the auto content cell to replace the current word with the suggestion.", "Prediction" ); }
		}

		public override CommandCategory Category
		{
			get { return CommandCategories.AutoContentPrediction; }
		}

		/// <summary>
		/// Runs synchronously as a single activation without blocking, whatever the parameters.
		/// </summary>
		public override CommandExecutionType GetExecutionType( ParameterDictionary parameters )
		{
			return CommandExecutionType.SynchronousSingleActivationNonBlocking;
		}

		/// <summary>
		/// Yields two symbol file names in this order, the same for every language, so callers
		/// enumerating it get both.
		/// </summary>
		protected sealed override IEnumerable<string> GetSymbolReferences( string language )
		{
			yield return "dictionary.wmf";
			yield return "predict_dictionary.wmf";
		}

		private PredictSpelledLikeCommandDefinition() {}
	}
}
