/*
 * Defines the navigation command identifiers, each "Jump." plus a suffix, such as "Jump.Back" or
 * "Jump.SetHome".
 */
namespace SyreVan.Grids.Storage.PlugIns.Navigation
{
    #region Constants

    public static class NavigationConstants
    {
        /// <summary>
        /// The ID prefix in the sibling constants classes is private, but this one is public, so
        /// other code can build or compare against "Jump" directly.
        /// </summary>
        public const string ID = "Jump";
        internal const string JumpBackCommandId = ID + ".Back";
        internal const string JumpHomeCommandId = ID + ".Home";
        internal const string JumpToKeyboardCommandId = ID + ".ToKeyboard";
        /// <summary>
        /// The suffix is only ".To", giving "Jump.To".
        /// </summary>
        internal const string JumpToGridCommandId = ID + ".To";
        internal const string SelfCloseCommandId = ID + ".SelfClose";
        internal const string BookmarkCommandId = ID + ".SetBookmark";
        internal const string ToggleSelfClosingCommandId = ID + ".ToggleSelfClosing";
        internal const string PreventSelfClosingCommandId = ID + ".PreventSelfClosing";
        internal const string SetHomeCommandId = ID + ".SetHome";
        internal const string SetKeyboardCommandId = ID + ".SetKeyboard";
    }

    #endregion Constants
}
