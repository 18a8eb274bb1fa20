using System;
using System.Collections.Generic;
using System.Linq;
using SyreVan.Grids.Storage.Grid3;
using SyreVan.Symbols;
using SyreVan.Text.TextProcessing.Grammar;
using SyreVan.Translation;
using SyreVan.Grids.Storage.Grid3.Common;

namespace SyreVan.Grids.Storage.PlugIns.Framework.Workspace
{
	public class SpeakCommandDefinition : CommandDefinition
	{
		private static SpeakCommandDefinition _instance;
		public static SpeakCommandDefinition Instance => _instance ?? (_instance = new SpeakCommandDefinition());

		private SpeakCommandDefinition()
		{
		}

		public override string ID => "Action.Speak";

		public override int? ReallyUsefulSortOrder => PlatformUtility.PlatformType == PlatformType.Union ? (int?)1 : null;

		public override string DisplayName => StringTranslator.T("Speak", "Workspace");

		public override string DisplayDescription => StringTranslator.T("Speak the text in the writing area.\n\nYou can speak all the text, or just the current paragraph, sentence, word or selected text.", "Workspace");

		public override string DisplayShortDescription => StringTranslator.T("Speak the text in the writing area.", "Workspace");

		public override CommandCategory Category => CommandCategories.WorkspaceActions;

		public override int SortIndex => 2;

		private const string SpeakUnitParameterKey = "unit";
		private const string MoveCaretParameterKey = "movecaret";

		public override CommandExecutionType GetExecutionType(ParameterDictionary parameters) => CommandExecutionType.SynchronousSingleActivationNonBlocking;

		/// <summary>
		/// Gets the speak unit which specifies which portion of workspace text is to be spoken when the command is executed.
		/// </summary>
		public static SpeakUnit GetUnit(ParameterDictionary parameters) => (SpeakUnit)parameters[SpeakUnitParameterKey].Value;

		/// <summary>
		/// Sets the speak unit which specifies which portion of workspace text is to be spoken when the command is executed.
		/// </summary>
		public static void SetUnit(ParameterDictionary parameters, SpeakUnit value) => parameters[SpeakUnitParameterKey].Value = value;

		/// <summary>
		/// Gets a value that specifies whether the caret should be moved after the speak occurs.
		/// </summary>
		public static bool GetMoveCaret(ParameterDictionary parameters) => (bool)parameters[MoveCaretParameterKey].Value;

		/// <summary>
		/// Sets a value that specifies whether the caret should be moved after the speak occurs.
		/// </summary>
		public static void SetMoveCaret(ParameterDictionary parameters, bool moveCaret) => parameters[MoveCaretParameterKey].Value = moveCaret;

		public static bool CanMoveCaret(SpeakUnit speakUnit)
		{
			switch (speakUnit)
			{
				case SpeakUnit.Paragraph:
				case SpeakUnit.Sentence:
				case SpeakUnit.Word:
					return true;

				default:
					return false;
			}
		}

		public sealed override IEnumerable<ParameterDefinition> ParameterDefinitions
		{
			get
			{
				yield return new EnumParameterDefinition<SpeakUnit>(SpeakUnitParameterKey, SpeakUnit.All);
				yield return new BooleanParameterDefinition(MoveCaretParameterKey, false);
			}
		}

		protected sealed override IEnumerable<string> GetSymbolReferences(string language)
		{
			yield return "speak_all.wmf";
			yield return "speak_paragraph.wmf";
			yield return "speak_sentence.wmf";
			yield return "speak_word.wmf";
			yield return "speak_selection.wmf";
		}
	}
}
