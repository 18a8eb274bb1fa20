/*
 * Defines an indicator command that puts the grid's own word list back into word list auto content
 * cells, as a lazily created singleton. It supplies IndicatorCommandDefinition with an identifier,
 * translated texts, a category, indicator and grid-command flags, two symbol references and an
 * execution type.
 */
using System.Collections.Generic;


using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Grids.Storage.PlugIns.Framework.Globalization;
using SyreVan.Translation;

namespace SyreVan.Grids.Storage.PlugIns.Prediction
{
	public class RevertToGridWordListCommandDefinition : IndicatorCommandDefinition
	{
		private static RevertToGridWordListCommandDefinition _instance;
		public static RevertToGridWordListCommandDefinition Instance
		{
			get
			{
				return _instance ?? ( _instance = new RevertToGridWordListCommandDefinition() );
			}
		}

		public override string ID
		{
			get { return "Prediction.RevertToGridWordList"; }
		}

		public override string DisplayName
		{
			get { return StringTranslator.T( "Revert word list", "Prediction" ); }
		}

		public override string DisplayShortDescription
		{
			get { return StringTranslator.T( "Revert to the grid's word list in word list auto content cells.", "Prediction" ); }
		}

		/// <summary>
		/// The translated template's {0} is filled with the display name of
		/// ChangeWordListCommandDefinition, so renaming that command updates this text.
		/// </summary>
		public override string DisplayDescription
		{
			get { return string.Format( StringTranslator.T( "Revert to the grid's word list in word list auto content cells.  This is useful after changing the word list with the {0} command", "Prediction" ), ChangeWordListCommandDefinition.Instance.DisplayName ); }
		}

		public override string DisplayIndicatorDescription
		{
			get { return StringTranslator.T( "Change colour when the grid word list is being shown", "Prediction" ); }
		}

		public override CommandCategory Category
		{
			get { return CommandCategories.WordList; }
		}

		/// <summary>
		/// Returning false declares this command not valid as a grid command.
		/// </summary>
		public override bool IsValidGridCommand
		{
			get { return false; }
		}

		/// <summary>
		/// Returns false as the default indicator-enabled setting.
		/// </summary>
		protected override bool IndicatorEnabledDefault
		{
			get { return false; }
		}

		/// <summary>
		/// Yields two symbol names in a fixed order for any language.
		/// </summary>
		protected sealed override IEnumerable<string> GetSymbolReferences( string language )
		{
			yield return "undo.wmf";
			yield return "wordlist_reset.wmf";
		}

		public override CommandExecutionType GetExecutionType( ParameterDictionary parameters )
		{
			return CommandExecutionType.SynchronousSingleActivationNonBlocking;
		}

		private RevertToGridWordListCommandDefinition() {}
	}
}
