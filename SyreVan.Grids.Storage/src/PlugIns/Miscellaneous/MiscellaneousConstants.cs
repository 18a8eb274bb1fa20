/*
 * Gives the auto-repeat and wait command identifiers under the prefix "CommandExecution",
 * producing "CommandExecution.AutoRepeat" and "CommandExecution.Wait".
 */
using SyreVan.Grids.Storage.PlugIns.Prediction;

namespace SyreVan.Grids.Storage.PlugIns.Miscellaneous
{
    #region Constants

    public static class MiscellaneousConstants
    {
        public const string MiscellaneousPlugInID = "CommandExecution";
        private const string ID = MiscellaneousPlugInID;
        internal const string AutoRepeatCommandId = ID + ".AutoRepeat";
        internal const string WaitCommandId = ID + ".Wait";
    }

    #endregion Constants
}
