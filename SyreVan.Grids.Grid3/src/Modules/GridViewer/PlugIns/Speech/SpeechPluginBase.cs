/*
 * Abstract speech plug-in base that gives derived plug-ins a SpeechSettingsChanged event and a
 * protected method to raise it with empty arguments.
 */
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Framework;

namespace SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Speech;


public abstract class SpeechPluginBase: PlugInBase
{
    public event EventHandler? SpeechSettingsChanged;

    /// <summary>
    /// Raise the event.
    /// </summary>
    protected void RaiseSpeechSettingsChanged()
    {
        SpeechSettingsChanged?.Invoke(this, EventArgs.Empty);
    }

    protected SpeechPluginBase(IPlugInDefinition definition, GridViewer gridViewer) : base(definition, gridViewer)
    {
    }
}
