/*
 * The kind of command an accessible app runs. Each of the three values also has several alias
 * names.
 */
using System.Collections.Immutable;

namespace SyreVan.Grids.Storage.PlugIns.WebBrowser.AccessibleApps.Models
{
    #region Enumerations

    public enum CommandType
    {
        Activate,
        Speak,
        AutoContent,
        GridAnimation = Activate,
        GridMetadata = Speak,
        LinkCommand = AutoContent,
        SpeakCommand = Speak, Execute = Activate
    }

    #endregion Enumerations
}
