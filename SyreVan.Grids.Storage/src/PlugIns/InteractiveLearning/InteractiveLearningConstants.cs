/*
 * Lists the identifiers for the interactive-learning commands, each "Interactive." plus a suffix,
 * such as "Interactive.Restart".
 */
namespace SyreVan.Grids.Storage.PlugIns.InteractiveLearning
{
    #region Constants

    public static class InteractiveLearningConstants
    {
        public const string InteractiveLearningPlugInID = "Interactive";
        private const string ID = InteractiveLearningPlugInID;
        internal const string ActionCommandId = ID + ".Action";
        internal const string RestartAnimationCommandID = ID + ".Restart";
        internal const string ActivationOrderCommandID = ID + ".Order";
        internal const string SingleActivationCommandID = ID + ".SingleActivate";
        internal const string ResetActivationOrderCommandID = ID + ".ResetOrder";
        internal const string ResetSingleActivationCommandID = ID + ".ResetSingle";
        /// <summary>
        /// Unlike the command identifiers, this live cell identifier has no prefix, so its full
        /// value is just "Animation".
        /// </summary>
        internal const string AnimationLiveCellId = "Animation";
    }

    #endregion Constants
}
