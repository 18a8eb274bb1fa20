namespace SyreVan.Grids.Storage.PlugIns.Framework.Workspace
{
    /// <summary>
    /// Identifies the various ways autocontent commands can insert their settings
    /// into the Workspace.
    /// </summary>
    public enum InsertAutoContentType
    {
        /// <summary>
        /// Replace the current word, which might need to be extended.
        /// </summary>
        ReplaceCurrentWord,
        /// <summary>
        /// Replace the current symbol sequence, which might need to be extended.
        /// </summary>
        ReplaceCurrentSymbolRun,
        /// <summary>
        /// Replace the previous word, if there is a cursor.
        /// </summary>
        ReplacePreviousWord,
        /// <summary>
        /// Replace the previous symbol sequence, if there is a cursor.
        /// </summary>
        ReplacePreviousSymbolRun,
        /// <summary>
        /// Replace all text, If there is no text to replace, behavior is the same as Insert.
        /// </summary>
        Replace,
        /// <summary>
        /// Update symbolization only, used as a quick fix wen cursor is on a different word.
        /// And when this command is used for speaking or insearting, replaceable workspace will
        /// be cleared, so that this command is independent of current buffer.
        /// </summary>
        SymbolizeOnly,
        /// <summary>
        /// Insert the text, at the present location.
        /// </summary>
        Insert,
        ReplaceWord = ReplaceCurrentWord, Word = ReplaceCurrentWord, PredictionText = ReplaceCurrentWord,
        ReplaceWordRetainSymbol = ReplaceCurrentSymbolRun, WordAndImage = ReplaceCurrentSymbolRun,
        ReplaceWordRetainCapitalisation = ReplacePreviousWord, Text = ReplacePreviousWord, PreviousWord = ReplacePreviousWord,
        ReplaceWordRetainCapitalisationAndSymbol = ReplacePreviousSymbolRun, TextAndImage = ReplacePreviousSymbolRun,
        ReplaceAll = Replace, AutoContent = Replace, AppendWordRetainSymbol = SymbolizeOnly, Image = SymbolizeOnly,
        MatchCase = Insert, Exact = Insert, WordListItemText = Insert,
    }
}
