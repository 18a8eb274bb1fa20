/*
 * Describes the grammar command that sets number, case and article for noun cells. A lazily
 * created single instance supplies a fixed ID, display texts passed through T with "Grammar", the
 * Nouns category, one symbol file and a constant execution type. It declares three string
 * parameters with empty-string defaults. Its static Get and Set helpers read and write those same
 * keys in a ParameterDictionary.
 */
using System.Collections.Generic;
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Translation;

namespace SyreVan.Grids.Storage.PlugIns.Grammar
{
	public class ModifyNounCellsCommandDefinition : CommandDefinition
	{
		private static ModifyNounCellsCommandDefinition _instance;
		public static ModifyNounCellsCommandDefinition Instance
		{
			// Created on first read and reused after that; the private constructor leaves this
			// property as the only source of instances from outside the class.
			get { return _instance ?? (_instance = new ModifyNounCellsCommandDefinition()); }
		}

		private ModifyNounCellsCommandDefinition()
		{
		}
		
		public override string ID
		{
			get { return "Verbs.ModifyNounCells"; }
		}

		public override string DisplayName
		{
			get { return "Modify noun cells".T("Grammar"); }
		}

		public override string DisplayShortDescription
		{
			get { return "Set the variables for noun cells.".T("Grammar"); }
		}

		public override string DisplayDescription
		{
			get { return "Cycle through noun variations.\n\nNoun cells will change to display the chosen declension.".T("Grammar"); }
		}

		public override CommandCategory Category
		{
			get { return CommandCategories.Nouns; }
		}

		/// <summary>
		/// Returns the same single symbol name whatever language is passed in.
		/// </summary>
		protected sealed override IEnumerable<string> GetSymbolReferences(string language)
		{
			yield return "modify_noun_cells.wmf";
		}
		
		public override CommandExecutionType GetExecutionType(ParameterDictionary parameters)
		{
			return CommandExecutionType.SynchronousSingleActivationNonBlocking;
		}
		
		/// <summary>
		/// These keys must match the names given in ParameterDefinitions below, because the Get and
		/// Set helpers index the dictionary by them.
		/// </summary>
		private const string NumberParameterKey = "number";
		private const string CaseParameterKey = "case";
		private const string ArticleParameterKey = "article";

		public override IEnumerable<ParameterDefinition> ParameterDefinitions
		{
			get
			{
				yield return new StringParameterDefinition(NumberParameterKey, string.Empty);
				yield return new StringParameterDefinition(CaseParameterKey, string.Empty);
				yield return new StringParameterDefinition(ArticleParameterKey, string.Empty);
			}
		}

		public static string GetNumber(ParameterDictionary parameters)
		{
			// Casts the stored object to string: a null value comes back as null, while a value of
			// another type throws InvalidCastException.
			return (string)parameters[NumberParameterKey].Value;
		}

		public static void SetNumber(ParameterDictionary parameters, string value)
		{
			parameters[NumberParameterKey].Value = value;
		}

		public static string GetCase(ParameterDictionary parameters)
		{
			return (string)parameters[CaseParameterKey].Value;
		}

		public static void SetCase(ParameterDictionary parameters, string value)
		{
			parameters[CaseParameterKey].Value = value;
		}

		public static string GetArticle(ParameterDictionary parameters)
		{
			return (string)parameters[ArticleParameterKey].Value;
		}

		public static void SetArticle(ParameterDictionary parameters, string value)
		{
			parameters[ArticleParameterKey].Value = value;
		}
	}
}
