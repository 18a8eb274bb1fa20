namespace SyreVan.Text.ObjectModel.Controller
{
    /// <summary>
    /// Possible sizes of text that the insertion point can cover.
    /// </summary>
    public enum MoveInsertionPointUnit
    {
        /// <summary>
        /// Moves to the next (or previous) character when extending the selection using Shift+Left or Shift+Right
        /// </summary>
        Character,

        /// <summary>
        /// Moves to the next (or previous) word when extending the selection using Shift+Left or Shift+Right
        /// </summary>
        Word,

        /// <summary>
        /// Moves to the next (or previous) sentence when extending the selection using Shift+Left or Shift+Right
        /// </summary>
        Sentence,

        /// <summary>
        /// Moves to the end of the line when extending the selection using Shift+End or Shift+Home
        /// </summary>
        LineEnd,

        /// <summary>
        /// Moves to the next (or previous) line when extending the selection using Shift+Up or Shift+Down
        /// </summary>
        Line,

        /// <summary>
        /// Moves to the close paragraph in either direction when extending the selection using Ctrl+Shift+Up or Ctrl+Shift+Down
        /// </summary>
        Paragraph,

        /// <summary>
        /// Moves to the end of the document when extending the selection using Control+Shift+End or Control+Shift+Home
        /// </summary>
        DocumentEnd,
        None, All = DocumentEnd, Document = DocumentEnd, StartOfDocument = DocumentEnd, LineBoundary = LineEnd, PreviousCharacter = Character, PreviousWord = Word
    }
}
