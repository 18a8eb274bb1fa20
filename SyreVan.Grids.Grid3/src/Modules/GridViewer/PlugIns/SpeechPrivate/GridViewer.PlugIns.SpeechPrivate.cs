/*
 * Provides the private speech settings (voice, mute, volume, speed and pitch) as a viewer plug-in.
 * SpeechPrivatePlugInDefinition registers three live cells that show volume, speed and pitch,
 * attaches the command handler, and creates a SpeechPrivatePlugin for a viewer. The handler
 * forwards each command to the plug-in's SetVoice, UpdateMute, SetVolume, SetSpeechSpeed or
 * SetSpeechPitch method. It passes a SetValueOptions choice with a value, read from the command or
 * fixed per command.
 */
using SyreVan.Grids.Grid3.Modules.GridViewer.Commands;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Framework;
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Grids.Storage.PlugIns.Framework.SpecialCells;
using SyreVan.Grids.Storage.PlugIns.Speech;
using SyreVan.Grids.Storage.PlugIns.SpeechPrivate;
using SyreVan.Grids.Storage.PlugIns.SpeechPrivate.LiveCells;

namespace SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.SpeechPrivate
{
    /// <summary>
    /// Constructing the handler registers every command, so the definition must create it before
    /// any command can be dispatched.
    /// </summary>
    public class SpeechPrivatePluginCommandHandler : PlugInCommandHandlerBase<SpeechPrivatePlugInDefinition, SpeechPrivatePlugin>
    {
        public SpeechPrivatePluginCommandHandler(SpeechPrivatePlugInDefinition plugInDefinition) 
            : base(plugInDefinition) {

            AddCommandImplementation(ChangePrivateVoiceCommandDefinition.Instance, (plugIn, context, parameters) =>
            {
                // The voice is read with the shared change-voice helper, so this command's
                // parameters follow the general change-voice layout.
                plugIn.SetVoice(ChangeVoiceCommandDefinitionBase.GetVoice(parameters));
            });
            AddCommandImplementation(MutePrivateVolumeCommandDefinition.Instance, (plugIn, context, parameters) =>
            {
                // The toggle action read from the parameters is passed through unchanged, so the
                // plug-in decides whether it turns mute on, off or flips it.
                plugIn.UpdateMute(ToggleCommandDefinition.GetToggleActionType(parameters));
            });
            AddCommandImplementation(SpeechPrivateVolumeCommandDefinition.Instance, (plugIn, context, parameters) =>
            {
                // The generic form reads both the option and the specific value from the
                // parameters, so one command can raise, lower or set volume; speed and pitch below
                // follow the same pattern.
                plugIn.SetVolume(SetValueOptionCommandDefinition.GetOption(parameters), SetValueOptionCommandDefinition.GetSpecificValue(parameters));
            });
            AddCommandImplementation(SpeechPrivateSpeedCommandDefinition.Instance, (plugIn, context, parameters) =>
            {
                plugIn.SetSpeechSpeed(SetValueOptionCommandDefinition.GetOption(parameters), SetValueOptionCommandDefinition.GetSpecificValue(parameters));
            });
            AddCommandImplementation(SpeechPrivatePitchCommandDefinition.Instance, (plugIn, context, parameters) =>
            {
                plugIn.SetSpeechPitch(SetValueOptionCommandDefinition.GetOption(parameters), SetValueOptionCommandDefinition.GetSpecificValue(parameters));
            });
            AddCommandImplementation(SetPrivateVolumeCommandDefinition.Instance, (plugIn, context, parameters) =>
            {
                // set the 'private' speech volume
                plugIn.SetVolume(SetValueOptions.SetSpecific, SetVolumeCommandDefinitionBase.GetVolume(parameters));
            });
            AddCommandImplementation(IncreasePrivateVolumeCommandDefinition.Instance, (plugIn, context, parameters) =>
            {
                // The fixed-direction commands from here down pass Increase or Decrease with 0 as
                // the value argument; the plug-in method receives only the direction.
                plugIn.SetVolume(SetValueOptions.Increase, 0);
            });
            AddCommandImplementation(DecreasePrivateVolumeCommandDefinition.Instance, (plugIn, context, parameters) =>
            {
                plugIn.SetVolume(SetValueOptions.Decrease, 0);
            });
            AddCommandImplementation(IncreasePrivateSpeedCommandDefinition.Instance, (plugIn, context, parameters) =>
            {
                plugIn.SetSpeechSpeed(SetValueOptions.Increase, 0);
            });
            AddCommandImplementation(DecreasePrivateSpeedCommandDefinition.Instance, (plugIn, context, parameters) =>
            {
                plugIn.SetSpeechSpeed(SetValueOptions.Decrease, 0);
            });
            AddCommandImplementation(IncreasePrivatePitchCommandDefinition.Instance, (plugIn, context, parameters) =>
            {
                plugIn.SetSpeechPitch(SetValueOptions.Increase, 0);
            });
            AddCommandImplementation(DecreasePrivatePitchCommandDefinition.Instance, (plugIn, context, parameters) =>
            {
                plugIn.SetSpeechPitch(SetValueOptions.Decrease, 0);
            });
        }
    }

    public class SpeechPrivatePlugInDefinition : PlugInDefinitionBase<SpeechPrivatePlugin>
    {
        public SpeechPrivatePlugInDefinition() : base()
        {

            // Each live cell view model is built from the plug-in and the cell model's
            // CaptionAndImage, which is null when the parameters carry no model.
            RegisterLiveCell(PrivateVolumeLiveCellInfo.Instance, (plugIn, parameters) => new PrivateVolumeImageContentViewModel(plugIn, parameters.Model?.CaptionAndImage));
            RegisterLiveCell(PrivateSpeedLiveCellInfo.Instance, (plugIn, parameters) => new PrivateSpeedImageContentViewModel(plugIn, parameters.Model?.CaptionAndImage));
            RegisterLiveCell(PrivatePitchLiveCellInfo.Instance, (plugIn, parameters) => new PrivatePitchImageContentViewModel(plugIn, parameters.Model?.CaptionAndImage));

            // Assigned after the live cells are registered, so the definition is fully set up
            // before the handler takes a reference to it.
            CommandHandler = new SpeechPrivatePluginCommandHandler(this);
        }

        /// <summary>
        /// Fixed identifier for this plug-in definition.
        /// </summary>
        public override string ID => "SpeechPrivate";

        public override IPlugIn CreatePlugIn(GridViewer gridViewer, GridViewerPlugInState plugInState)
        {
            // Each call builds a new plug-in tied to this definition and the given viewer;
            // plugInState is not passed on.
            return new SpeechPrivatePlugin(this, gridViewer);
        }
        /// <summary>
        /// Combines three flags, so the plug-in is offered in the Desktop, Medicare and
        /// MedicareBionics sets.
        /// </summary>
        public override EnabledPlugInSet AvailablePlugInSet => EnabledPlugInSet.Desktop | EnabledPlugInSet.Medicare | EnabledPlugInSet.MedicareBionics;

    }
}
