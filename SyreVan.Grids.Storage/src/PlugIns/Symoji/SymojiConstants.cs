/*
 * Holds the Symoji action command, animation live cell and mute-sound live cell identifiers, all
 * prefixed with "Symoji." through nameof.
 */
namespace SyreVan.Grids.Storage.PlugIns.Symoji
{
    #region Constants

    public static class SymojiConstants
    {
        public const string SymojiPlugInID = nameof(Symoji);
        private const string ID = SymojiPlugInID;
        internal const string ActionCommandId = ID + ".Action";
        internal const string SymojiLiveCellId = ID + ".Animation";
        public const string SymojiMuteSoundLiveCellId = ID + ".Mute";
    }

    #endregion Constants
}
