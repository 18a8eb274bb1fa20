/*
 * Holds the command identifiers for the verb and noun grammar commands. Each is "Verbs." plus a
 * suffix, for example "Verbs.SetTime".
 */
namespace SyreVan.Grids.Storage.PlugIns.Grammar
{
    #region Constants

    public static class GrammarConstants
    {
        /// <summary>
        /// Public, so code outside this assembly can read the plug-in identifier, while the command
        /// identifiers stay internal. The private ID alias only repeats it as the prefix.
        /// </summary>
        public const string GrammarPlugInID = "Verbs";
        private const string ID = GrammarPlugInID;
        internal const string InsertVerbCommandId = ID + ".InsertVerb";
        internal const string SetAspectCommandId = ID + ".SetAspect";
        internal const string SetPersonCommandId = ID + ".SetPerson";
        internal const string SetTimeCommandId = ID + ".SetTime";
        internal const string SetRootCommandId = ID + ".SetRoot";
        internal const string SetInfinitiveCommandId = ID + ".SetInfinitive";
        internal const string SetParticipleCommandId = ID + ".SetParticiple";
        internal const string SetVerbCellStateCommandId = ID + ".SetVerbCellState";
        internal const string MorphologyCommandId = ID + ".Morphology";
        internal const string ModifyNounCellsCommandId = ID + ".ModifyNounCells";
    }

    #endregion Constants
}
