/*
 * Registers the Speech plug-in's cells and commands in the constructor, and creates plug-in
 * instances on demand. Each live cell maps to a factory that builds a volume, speed, pitch or
 * speak-as-you-type image view model from the plug-in and the cell model's caption-and-image
 * content. Auto-content cells are paired with functions that create sample content. Command
 * handlers are wired last: one SpeechCommandHandler serves as the explorer handler and is also
 * merged into the plug-in command handler.
 */
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Framework;
using SyreVan.Grids.Storage.PlugIns.Framework;
using SyreVan.Grids.Storage.PlugIns.Speech.AutoContentCells;
using SyreVan.Grids.Storage.PlugIns.Speech.LiveCells;

namespace SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Speech
{
    /// <summary>
    /// Describes the Speech plug-in.
    /// </summary>
    public class SpeechPlugInDefinition : PlugInDefinitionBase<SpeechPlugin>
    {
        /// <summary>
        /// Initialises a new Speech plug-in implementation.
        /// </summary>
        public SpeechPlugInDefinition()
            : base()
        {
            // When parameters.Model is null, the ?. operator passes null content, which the
            // nullable view model constructors accept.
            RegisterLiveCell(PublicVolumeLiveCellInfo.Instance, (plugIn, parameters) => new PublicVolumeImageContentViewModel(plugIn, parameters.Model?.CaptionAndImage));
            RegisterLiveCell(PublicSpeedLiveCellInfo.Instance, (plugIn, parameters) => new PublicSpeedImageContentViewModel(plugIn, parameters.Model?.CaptionAndImage));
            RegisterLiveCell(PublicPitchLiveCellInfo.Instance, (plugIn, parameters) => new PublicPitchImageContentViewModel(plugIn, parameters.Model?.CaptionAndImage));
            RegisterLiveCell(SpeakAsYouTypeLiveCellInfo.Instance, (plugIn, parameters) => new SpeakAsYouTypeImageContentViewModel(plugIn, parameters.Model?.CaptionAndImage));

            RegisterAutoContentCell(ChangePublicVoiceAutoContentCellInfo.Instance, ChangePublicVoiceAutoContentSource.CreateSampleContent);
            RegisterAutoContentCell(ChangeAudioDeviceAutoContentCellInfo.Instance, ChangeAudioDeviceAutoContentSource.CreateSampleContent);

            // The instance is kept in a local so that the same handler is both exposed for
            // explorer commands and handed to SpeechPluginCommandHandler, which adds its commands
            // through AddRange.
            var explorerCommands = new SpeechCommandHandler(this);
            ExplorerCommandHandler = explorerCommands;
            CommandHandler = new SpeechPluginCommandHandler(this, explorerCommands);
        }

        /// <summary>
        /// The identifier of the plug-in.
        /// </summary>
        public override string ID => "Speech";

        /// <summary>
        /// Creates a new Speech plug-in instance.
        /// </summary>
        public override IPlugIn CreatePlugIn(GridViewer gridViewer, GridViewerPlugInState plugInState)
        {
            // Each call returns a new SpeechPlugin bound to this definition and the given viewer.
            return new SpeechPlugin(this, gridViewer);
        }
    }
}
