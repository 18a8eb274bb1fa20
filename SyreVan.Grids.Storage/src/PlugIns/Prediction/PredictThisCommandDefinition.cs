/*
 * Defines the command that replaces prediction suggestions with words from a word list, along with
 * helpers that read and write its two parameters. ParameterDefinitions declares a word list
 * parameter and an action parameter under private string keys. GetWordList, SetWordList,
 * GetWordListAction and SetWordListAction then access the ParameterDictionary entries under those
 * same keys, so the keys and the definitions must stay in step. Instance builds the singleton on
 * first use.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;


using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Grids.Storage.Grid3.Grids;
using SyreVan.Grids.Storage.PlugIns.Framework.Globalization;
using SyreVan.Grids.Storage.PlugIns.Writing;
using SyreVan.Translation;

namespace SyreVan.Grids.Storage.PlugIns.Prediction
{
	public class PredictThisCommandDefinition : CommandDefinition
	{
		#region CommandDefinition

		private static PredictThisCommandDefinition _instance;
		public static PredictThisCommandDefinition Instance
		{
			get
			{
				return _instance ?? ( _instance = new PredictThisCommandDefinition() );
			}
		}

		public override string ID
		{
			get { return "Prediction.PredictThis"; }
		}

		public override string DisplayName
		{
			get { return StringTranslator.T( "Suggest words", "Prediction" ); }
		}

		public override string DisplayShortDescription
		{
			get { return StringTranslator.T( "Suggest words from a word list.", "Prediction" ); }
		}

		public override string DisplayDescription
		{
			get { return StringTranslator.T( "Show a list of words in prediction auto content cells.\n\nThis command replaces the suggestions currently displayed in prediction auto content with words from a word list.", "Prediction" ); }
		}

		public override CommandCategory Category
		{
			get { return CommandCategories.AutoContentPrediction; }
		}

		/// <summary>
		/// Returns the word list parameter. When the entry's value is null, it first stores a new
		/// empty WordList there, so callers always receive a list and later reads see that same
		/// list.
		/// </summary>
		public static WordList GetWordList( ParameterDictionary parameters )
		{
			if ( ( parameters[ WordListParameterKey ].Value ) == null )
			{
				parameters[ WordListParameterKey ].Value = new WordList();
			}
			return (WordList)parameters[ WordListParameterKey ].Value;
		}

		public static void SetWordList( ParameterDictionary parameters, WordList wordList )
		{
			parameters[ WordListParameterKey ].Value = wordList;
		}

		/// <summary>
		/// Unboxes the action entry's value to WordListAction; a null value, or a value of another
		/// type, throws instead of yielding a default.
		/// </summary>
		public static WordListAction GetWordListAction( ParameterDictionary parameters )
		{
			return (WordListAction)( parameters[ ActionParameterKey ].Value );
		}

		public static void SetWordListAction( ParameterDictionary parameters, WordListAction action )
		{
			parameters[ ActionParameterKey ].Value = action;
		}

		/// <summary>
		/// These two keys must match the names given to the parameter definitions below and used by
		/// every getter and setter above.
		/// </summary>
		private const string WordListParameterKey = "wordlist";
		private const string ActionParameterKey = "action";

		public sealed override IEnumerable<ParameterDefinition> ParameterDefinitions
		{
			get
			{
				yield return new WordListParameterDefinition( WordListParameterKey );
				// The action parameter is declared with WordListAction.Insert passed as its
				// default.
				yield return new EnumParameterDefinition<WordListAction>( ActionParameterKey, WordListAction.Insert );
			}
		}

		#endregion CommandDefinition

		protected sealed override IEnumerable<string> GetSymbolReferences( string language )
		{
			yield return "wordlist.wmf";
			yield return "predict_wordlist.wmf";
		}

		public override CommandExecutionType GetExecutionType( ParameterDictionary parameters )
		{
			return CommandExecutionType.SynchronousSingleActivationNonBlocking;
		}

		private PredictThisCommandDefinition() {}
	}
}
