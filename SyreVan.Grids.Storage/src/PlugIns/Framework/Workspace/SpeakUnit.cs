using SyreVan.Translation;

namespace SyreVan.Grids.Storage.PlugIns.Framework.Workspace
{
    /// <summary>
    /// Identifies a range of text to speak.
    /// </summary>
    public enum SpeakUnit
    {
        /// <summary>
        /// All workspace text
        /// </summary>
        [Translate( "Speak all", "Workspace" )]
        All,

        /// <summary>
        /// Speak current paragraph/line, or last completed paragraph/line.
        /// </summary>
        [Translate( "Speak paragraph", "Workspace" )]
        Paragraph,
        /// <summary>
        /// Speak current sentence, or last completed sentence.
        /// </summary>
        [Translate( "Speak sentence", "Workspace" )]
        Sentence,
        /// <summary>
        /// Speak current word or last completed word.
        /// </summary>
        [Translate( "Speak word", "Workspace" )]
        Word,
        /// <summary>
        /// Only speak workspace text when there is a selection.
        /// </summary>
        [Translate( "Speak selection", "Workspace" )]
        Selection,
        Character, UtterancePlusCommandText, Utterance, Selected = Selection,
        Line = Paragraph, Page = All
    }
}
