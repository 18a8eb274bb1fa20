/*
 * Defines the string identifiers for the workspace text-editing commands: clearing, inserting and
 * deleting text, selecting, copying and pasting, moving the caret by letter, word, line, sentence
 * or paragraph, dictionary edits, speaking, printing and sharing. Each identifier is built at
 * compile time by joining the private prefix "Action" with a suffix, so every value here starts
 * with "Action.". Because these are const fields, their values are copied into each call site when
 * it is compiled, and code comparing against one of them sees exactly that string.
 */
namespace SyreVan.Grids.Storage.PlugIns.Framework.Workspace
{
    #region Constants

    public static class WorkspaceConstants
    {
        /// <summary>
        /// Shared prefix for every identifier below. Editing it changes all of them at once; for
        /// example, ClearCommandId would go from "Action.Clear" to the new prefix plus ".Clear".
        /// </summary>
        private const string ID = "Action";
        internal const string ClearCommandId = ID + ".Clear";
        internal const string UndoClearCommandId = ID + ".UndoClear";
        internal const string DeleteLetterCommandId = ID + ".DeleteLetter";
        internal const string DeleteSpaceCommandId = ID + ".DeleteSpace";
        internal const string DeleteWordCommandId = ID + ".DeleteWord";
        /// <summary>
        /// Suffixes do not always repeat the field name. This one is "Action.Letter", not
        /// "Action.InsertLetter", so search by string value rather than constant name when tracing
        /// where an identifier is matched.
        /// </summary>
        internal const string InsertLetterCommandId = ID + ".Letter";
        internal const string InsertSpaceCommandId = ID + ".Space";
        internal const string InsertEnterCommandId = ID + ".Enter";
        internal const string InsertNumberCommandId = ID + ".Number";
        internal const string InsertPunctuationCommandId = ID + ".Punctuation";
        internal const string InsertTextCommandId = ID + ".InsertText";
        internal const string InsertCellTextCommandId = ID + ".InsertCellText";
        internal const string NextSymbolCommandId = ID + ".NextSymbol";
        internal const string RemoveSymbolCommandId = ID + ".RemoveSymbol";
        internal const string SpeakCommandId = ID + ".Speak";
        internal const string CopyCommandId = ID + ".Copy";
        internal const string PasteCommandId = ID + ".Paste";
        internal const string SelectTextCommandId = ID + ".SelectText";
        internal const string SelectAllCommandId = ID + ".SelectAll";
        /// <summary>
        /// The suffix here is ".DocumentStart" while the field says MoveToStart. The same holds for
        /// the movement identifiers below, such as ".LineEnd" and ".NextParagraph".
        /// </summary>
        internal const string MoveToStartCommandId = ID + ".DocumentStart";
        internal const string MoveToEndCommandId = ID + ".DocumentEnd";
        internal const string MoveToLineStartCommandId = ID + ".LineStart";
        internal const string MoveToLineEndCommandId = ID + ".LineEnd";
        internal const string MoveToPreviousLetterCommandId = ID + ".PreviousLetter";
        internal const string MoveToNextLetterCommandId = ID + ".NextLetter";
        internal const string MoveToPreviousWordCommandId = ID + ".PreviousWord";
        internal const string MoveToNextWordCommandId = ID + ".NextWord";
        internal const string MoveToPreviousLineCommandId = ID + ".PreviousLine";
        internal const string MoveToNextLineCommandId = ID + ".NextLine";
        internal const string MoveToPreviousSentenceCommandId = ID + ".PreviousSentence";
        internal const string MoveToNextSentenceCommandId = ID + ".NextSentence";
        internal const string MoveToPreviousParagraphCommandId = ID + ".PreviousParagraph";
        internal const string MoveToNextParagraphCommandId = ID + ".NextParagraph";
        internal const string AddToDictionaryCommandId = ID + ".AddToDictionary";
        internal const string RemoveFromDictionaryCommandId = ID + ".RemoveFromDictionary";
        internal const string TypeRandomPhraseCommandDefinition = ID + ".TypeRandomPhrase";
        internal const string PrintCommandId = ID + ".Print";
        internal const string WriteLikelyWordCommandId = ID + ".WriteLikelyWord";
        internal const string FindWordCommandId = ID + ".FindWord";
        /// <summary>
        /// The value is "Action.UndoWorkspaceEdit", which differs from "Action.UndoClear" above, so
        /// the two undo identifiers never compare equal.
        /// </summary>
        internal const string UndoWorkspaceEditCommandId = ID + ".UndoWorkspaceEdit";
        internal const string ShareCommandId = ID + ".Share";
    }

    #endregion Constants
}
