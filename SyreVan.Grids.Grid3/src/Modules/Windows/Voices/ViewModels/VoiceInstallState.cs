using SyreVan.Translation;

namespace SyreVan.Grids.Grid3.Modules.Windows.Voices.ViewModels
{
    /// <summary>
    /// Voice install states, each carrying a Translate label under Voice Window; None, the zero
    /// default, is labelled Downloadable.
    /// </summary>
    public enum VoiceInstallState
    {
        [Translate("Downloadable", "Voice Window")]
        None,

        [Translate("Newly available", "Voice Window")]
        New,

        [Translate("Awaiting installation", "Voice Window")]
        Pending,

        [Translate("Installed", "Voice Window")]
        Installed
    }
}
