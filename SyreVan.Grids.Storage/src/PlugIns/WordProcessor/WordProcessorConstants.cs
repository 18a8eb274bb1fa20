/*
 * Defines identifiers for the text editor: a live cell and commands for previous and next, saving,
 * creating, deleting, aligning, and bold, italic and underline formatting. The prefix is
 * "TextEditor", so values look like "TextEditor.Bold".
 */
namespace SyreVan.Grids.Storage.PlugIns.WordProcessor
{
    #region Constants

    public static class WordProcessorConstants
    {
        public const string WordProcessorPlugInID = "TextEditor";
        private const string ID = WordProcessorPlugInID;
        /// <summary>
        /// Equals the prefix itself, "TextEditor".
        /// </summary>
        public const string WordProcessorLiveCellID = ID;
        internal const string PreviousCommandId = ID + ".Previous";
        internal const string NextCommandId = ID + ".Next";
        internal const string SaveCommandId = ID + ".Save";
        internal const string NewCommandId = ID + ".New";
        internal const string DeleteCommandId = ID + ".Delete";
        internal const string AlignLeftCommandId = ID + ".AlignLeft";
        internal const string AlignCentreCommandId = ID + ".AlignCentre";
        internal const string AlignRightCommandId = ID + ".AlignRight";
        internal const string BoldCommandId = ID + ".Bold";
        internal const string ItalicCommandId = ID + ".Italic";
        internal const string UnderlineCommandId = ID + ".Underline";
    }

    #endregion Constants
}
