/*
 * Defines the prediction and word-list options as enums, plus the identifiers for prediction,
 * word-list and suggestion commands. Several enums add alias members that reuse an earlier value,
 * so a stored name such as Pending or End parses to the same value as ChooseCell or EndOfList.
 * When a value is turned back into text, .NET does not promise which of its aliased names comes
 * back.
 */
using SyreVan.Translation;

namespace SyreVan.Grids.Storage.PlugIns.Prediction
{
    #region Enumerations

    public enum AddToAutoContentLocation
    {
        /// <summary>
        /// Implicit values are 0, 1 and 2, and the aliases that follow reuse them. The exceptions
        /// are AddToPageIndex, fixed at 4, and AutoContentCellFrontScrollForwards, fixed at 3.
        /// </summary>
        ChooseCell,
        CellIndex,
        EndOfList,
        Pending = ChooseCell, Index = CellIndex, AddToPageIndex = 4, AddToCurrentInsertIndex = CellIndex, End = EndOfList, AddToEnd = EndOfList,
        AutoContentCell = ChooseCell, EndOfAutoContent = EndOfList, EndOfAutoContentList = EndOfList, NumberedItemInAutoContent = CellIndex, AutoContentCellFrontScrollForwards = 3
    }

    public enum AddToWordListAction
    {
        [Translate(nameof(Insert), "Workspace")]
        Insert,

        [Translate(nameof(Replace), "Workspace")]
        Replace,
        /// <summary>
        /// Alias of Insert, value 0.
        /// </summary>
        Add = Insert
    }

    public enum AddToWordListUnit
    {
        [Translate("All text", "Workspace")]
        All,

        [Translate("Current sentence", "Workspace")]
        Sentence,

        [Translate("Current word", "Workspace")]
        Word,

        [Translate("Cell label and picture", "Workspace")]
        CellLabel,

        [Translate("Clipboard", "Workspace")]
        Clipboard,
        /// <summary>
        /// PreviousItems follows Clipboard and takes 5, while AllTargets and ButtonText reuse 0 and
        /// 3. Phrase has no explicit value, so it takes ButtonText plus one, which is 4, the same
        /// value as Clipboard.
        /// </summary>
        PreviousItems, AllTargets = All, ButtonText = CellLabel, Phrase
    }

    public enum DeleteFromWordListLocation
    {
        ChooseCell,
        CellIndex,
        /// <summary>
        /// Clear and Grid follow CellIndex and take 2 and 3; the remaining members are aliases of 1
        /// and 0.
        /// </summary>
        Clear, Grid, Index = CellIndex, Pending = ChooseCell,
        SpecificCellNumberPositional = CellIndex
    }

    #endregion Enumerations

    #region Constants

    public static class PredictionConstants
    {
        public const string PredictionPlugInID = "Prediction";
        private const string ID = PredictionPlugInID;
        /// <summary>
        /// The same string as the plug-in identifier, "Prediction".
        /// </summary>
        public const string PredictionAutoContentID = ID;

        /// <summary>
        /// This identifier, like SpinnakerAutoContentID and the two Spinnaker command identifiers
        /// at the end, carries no "Prediction." prefix.
        /// </summary>
        public const string WordListAutoContentID = "WordList";

        public const string SpinnakerAutoContentID = "SpinnakerAutoContent";

        internal const string PredictThisCommandId = ID + ".PredictThis";
        internal const string ClearWordListCommandId = ID + ".ClearWordList";
        internal const string ChangeWordListCommandId = ID + ".ChangeWordList";
        internal const string RevertToGridWordListCommandId = ID + ".RevertToGridWordList";
        internal const string PredictSpelledLikeCommandId = ID + ".PredictSpelledLike";
        internal const string PredictCompletionsCommandId = ID + ".PredictCompletions";
        internal const string PredictSoundsLikeCommandId = ID + ".PredictSoundsLike";
        internal const string PredictSymbolsCommandId = ID + ".PredictSymbols";
        internal const string PredictConjugationsCommandId = ID + ".PredictConjugations";
        internal const string MorePredictionsCommandId = ID + ".MorePredictions";
        internal const string MoreWordsCommandId = ID + ".MoreWords";
        internal const string DeleteWordCommandId = ID + ".DeleteWord";
        internal const string AddToWordListCommandId = ID + ".AddToWordList";
        internal const string GenerateSpinnakerSuggestionsID = "GenerateSpinnakerSuggestions";
        internal const string MoreSpinnakerSuggestionsID = "MoreSpinnakerSuggestions";
    }

    #endregion Constants

    #region Enumerations

    public enum WordListAction
    {
        [Translate("Write word", "Prediction")]
        Insert,

        [Translate("Replace word", "Prediction")]
        ReplacePrevious,
        /// <summary>
        /// Alias of Insert, so a stored "Add" reads back as value 0.
        /// </summary>
        Add = Insert
    }

    #endregion Enumerations
}
