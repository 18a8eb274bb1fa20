/*
 * Defines the command that suggests symbols for the current word in prediction auto content cells.
 * It follows the same lazy singleton pattern as the other prediction commands and holds only an
 * identifier, translated texts, a category, an execution type and symbol references.
 */
using System.Collections.Generic;
using System.ComponentModel;


using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Grids.Storage.PlugIns.Framework.Globalization;
using SyreVan.Translation;

namespace SyreVan.Grids.Storage.PlugIns.Prediction
{
	public class PredictSymbolsCommandDefinition : CommandDefinition
	{
		private static PredictSymbolsCommandDefinition _instance;
		public static PredictSymbolsCommandDefinition Instance
		{
			get
			{
				return _instance ?? ( _instance = new PredictSymbolsCommandDefinition() );
			}
		}

		public override string ID
		{
			get { return "Prediction.PredictSymbols"; }
		}

		public override string DisplayName
		{
			get { return StringTranslator.T( "Suggest symbols", "Prediction" ); }
		}

		public override string DisplayShortDescription
		{
			get { return StringTranslator.T( "Suggest symbols for the current word.", "Prediction" ); }
		}

		public override string DisplayDescription
		{
			get { return StringTranslator.T( "Suggest symbols in prediction auto content cells.\n\nSelect the prediction auto content cell to replace the symbol for the current word.", "Prediction" ); }
		}

		public override CommandCategory Category
		{
			get { return CommandCategories.AutoContentPrediction; }
		}

		/// <summary>
		/// Synchronous single-activation non-blocking execution is returned for any parameter set.
		/// </summary>
		public override CommandExecutionType GetExecutionType( ParameterDictionary parameters )
		{
			return CommandExecutionType.SynchronousSingleActivationNonBlocking;
		}

		/// <summary>
		/// Two symbol names are yielded in this order, independent of the language passed in.
		/// </summary>
		protected sealed override IEnumerable<string> GetSymbolReferences( string language )
		{
			yield return "symbol.wmf";
			yield return "predict_pictures.wmf";
		}

		private PredictSymbolsCommandDefinition() {}
	}
}
