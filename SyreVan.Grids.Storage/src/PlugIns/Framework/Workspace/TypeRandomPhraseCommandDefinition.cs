/*
 * Defines the singleton command that writes a randomly chosen phrase from a word list. That list
 * is its only parameter, stored under the "wordlist" key with a null default.
 */
using System;
using System.Collections.Generic;
using SyreVan.Symbols;
using SyreVan.Translation;
using SyreVan.Grids.Storage.Grid3;
using System.Linq;
using SyreVan.Grids.Storage.Grid3.Grids;
using SyreVan.Grids.Storage.Grid3.Common;

namespace SyreVan.Grids.Storage.PlugIns.Framework.Workspace
{
	public class TypeRandomPhraseCommandDefinition : CommandDefinition
	{
		private static TypeRandomPhraseCommandDefinition _instance;
		/// <summary>
		/// Single shared instance, created on first read.
		/// </summary>
		public static TypeRandomPhraseCommandDefinition Instance => _instance ?? (_instance = new TypeRandomPhraseCommandDefinition());

		public override string ID => "Action.TypeRandomPhrase";

		public override string DisplayName => StringTranslator.T("Random phrase", "Prediction");

		public override string DisplayShortDescription => StringTranslator.T("Write a phrase chosen at random from the word list.", "Prediction");

		public override string DisplayDescription => StringTranslator.T("Write a phrase chosen at random from a word list into the writing area.", "Prediction");

		public override CommandCategory Category => CommandCategories.WorkspaceActions;

		public override int SortIndex => 11;

		private const string WordListParameterKey = "wordlist";

		public static WordList GetWordList(ParameterDictionary parameters)
		{
			// The parameter starts as null, so the first read stores a new empty WordList back
			// into the dictionary. Later reads return that same object, so changes made to it stay
			// in the parameters.
			if (parameters[WordListParameterKey].Value == null)
				parameters[WordListParameterKey].Value = new WordList();
			return (WordList)parameters[WordListParameterKey].Value;
		}
		/// <summary>
		/// Replaces the stored list; passing null makes the next GetWordList create a fresh empty
		/// one.
		/// </summary>
		public static void SetWordList(ParameterDictionary parameters, WordList wordList) => parameters[WordListParameterKey].Value = wordList;

		public sealed override IEnumerable<ParameterDefinition> ParameterDefinitions
		{
			get
			{
				// The null default is what triggers the lazy creation in GetWordList.
				yield return new WordListParameterDefinition(WordListParameterKey, null);
			}
		}

		protected sealed override IEnumerable<string> GetSymbolReferences(string language)
		{
			yield return "question.wmf";
		}

		private TypeRandomPhraseCommandDefinition()
		{
		}

		public override CommandExecutionType GetExecutionType(ParameterDictionary parameters) => CommandExecutionType.SynchronousSingleActivationNonBlocking;
	}
}
