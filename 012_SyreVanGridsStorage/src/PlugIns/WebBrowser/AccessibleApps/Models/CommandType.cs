using System.Collections.Immutable;

namespace SyreVan.Grids.Storage.PlugIns.WebBrowser.AccessibleApps.Models
{
    #region Enumerations

    public enum CommandType
    {
        Activate,
        Speak,
        AutoContent,
        GridAnimation,
        GridMetadata,
        LinkCommand = Activate,
        SpeakCommand = Speak, Execute = 5
    }

    #endregion Enumerations
}
