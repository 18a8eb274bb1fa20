using System;
using SyreVan.Grids.Grid3.Framework.Speech;
using SyreVan.Grids.Grid3.Modules.GridViewer.Commands;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Framework;
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Grids.Storage.Grid3.UserLanguageSettings;
using SyreVan.Grids.Storage.PlugIns.Speech;
using SyreVan.Services;
using SyreVan.Text;
using SyreVan.Text.ObjectModel;
using SyreVan.Text.ObjectModel.Controller;
using SyreVan.Grids.Grid3.Framework.Platform;

namespace SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Speech
{
    /// <summary>
    /// Plug-in command handler for the Speech plug-in.
    /// </summary>
    public class SpeechPluginCommandHandler : PlugInCommandHandlerBase<SpeechPlugInDefinition, SpeechPlugin>
    {
        /// <summary>
        /// Initialises a new plug-in command handler.
        /// </summary>
        /// <param name="plugInDefinition">The plug-in definition.</param>
        /// <param name="explorerCommands">The explorer commands for the plug-in handler.</param>
        public SpeechPluginCommandHandler(SpeechPlugInDefinition plugInDefinition, SpeechCommandHandler explorerCommands)
            : base(plugInDefinition)
        {
            // add command implementations
            AddCommandImplementation(SpeakClipboardCommandDefinition.Instance, InvokeOn.CallingThread, (plugIn, context, parameters) => Speak(ServiceContainer.GlobalInstance.GetService<IClipboardService>().GetClipboard<string>()!, 
                context.GridViewer, plugIn.CanUseSecondScreen));
            AddCommandImplementation(SpeakNowCommandDefinition.Instance, InvokeOn.CallingThread, (plugIn, context, parameters) => Speak(SpeakNowCommandDefinition.GetText(parameters), 
                context.GridViewer, plugIn.CanUseSecondScreen, usePrivateVoice: SpeakNowCommandDefinition.GetUseAuditoryVoice(parameters), blockUntilSpeechStopped: SpeakNowCommandDefinition.GetWait(parameters) != 0, cancellationToken: context.CancellationToken));

            AddRange(explorerCommands);
            AddCommandImplementation(ReadCellCommandDefinition.Instance, InvokeOn.CallingThread, (plugIn, context, parameters) => ReadCell(context, parameters));
            AddCommandImplementation(ChangePublicVoiceCommandDefinition.Instance, InvokeOn.CallingThread, (plugIn, context, parameters) => plugIn.SetVoice(ChangeVoiceCommandDefinitionBase.GetVoice(parameters)));
            AddCommandImplementation(MutePublicVolumeCommandDefinition.Instance, InvokeOn.CallingThread, (plugIn, context, parameters) => plugIn.UpdateMute(ToggleCommandDefinition.GetToggleActionType(parameters)));
            AddCommandImplementation(SpeechPublicVolumeCommandDefinition.Instance, InvokeOn.CallingThread, (plugIn, context, parameters) => plugIn.SetVolume(SetValueOptionCommandDefinition.GetOption(parameters), SetValueOptionCommandDefinition.GetSpecificValue(parameters)));
            AddCommandImplementation(SpeechPublicSpeedCommandDefinition.Instance, InvokeOn.CallingThread, (plugIn, context, parameters) => plugIn.SetSpeechSpeed(SetValueOptionCommandDefinition.GetOption(parameters), SetValueOptionCommandDefinition.GetSpecificValue(parameters)));
            AddCommandImplementation(SpeechPublicPitchCommandDefinition.Instance, InvokeOn.CallingThread, (plugIn, context, parameters) => plugIn.SetSpeechPitch(SetValueOptionCommandDefinition.GetOption(parameters), SetValueOptionCommandDefinition.GetSpecificValue(parameters)));
            AddCommandImplementation(IncreasePublicSpeedCommandDefinition.Instance, InvokeOn.CallingThread, (plugIn, context, parameters) => plugIn.SetSpeechSpeed(SetValueOptions.Increase, 0));
            AddCommandImplementation(DecreasePublicSpeedCommandDefinition.Instance, InvokeOn.CallingThread, (plugIn, context, parameters) => plugIn.SetSpeechSpeed(SetValueOptions.Decrease, 0));
            AddCommandImplementation(IncreasePublicPitchCommandDefinition.Instance, InvokeOn.CallingThread, (plugIn, context, parameters) => plugIn.SetSpeechPitch(SetValueOptions.Increase, 0));
            AddCommandImplementation(DecreasePublicPitchCommandDefinition.Instance, InvokeOn.CallingThread, (plugIn, context, parameters) => plugIn.SetSpeechPitch(SetValueOptions.Decrease, 0));
            AddCommandImplementation(SetPublicVolumeCommandDefinition.Instance, InvokeOn.CallingThread, (plugIn, context, parameters) => plugIn.SetVolume(SetValueOptions.Set, SetVolumeCommandDefinitionBase.GetVolume(parameters)));
            AddCommandImplementation(IncreasePublicVolumeCommandDefinition.Instance, InvokeOn.CallingThread, (plugIn, context, parameters) => plugIn.SetVolume(SetValueOptions.Increase, 0));
            AddCommandImplementation(DecreasePublicVolumeCommandDefinition.Instance, InvokeOn.CallingThread, (plugIn, context, parameters) => plugIn.SetVolume(SetValueOptions.Decrease, 0));
            AddCommandImplementation(SpeakAsYouTypeCommandDefinition.Instance, InvokeOn.CallingThread, (plugIn, context, parameters) => plugIn.UpdateSpeakAsYouType(ToggleCommandDefinition.GetToggleActionType(parameters)));
            AddCommandImplementation(ChangePublicVoiceAutoContentCommandDefinition.Instance, InvokeOn.CallingThread, (plugIn, context, parameters) => plugIn.SetVoice(ChangePublicVoiceAutoContentCommandDefinition.GetVoice(parameters)));
            AddCommandImplementation(ChangeAudioDeviceAutoContentCommandDefinition.Instance, InvokeOn.CallingThread, (plugIn, context, parameters) => plugIn.SetAudioDevice(ChangeAudioDeviceAutoContentCommandDefinition.GetAudioDevice(parameters)));
        }

        /// <summary>
        /// Speaks text using various options.
        /// </summary>
        /// <param name="text">The text to speak.</param>
        /// <param name="gridViewer">The grid viewer that will be used to determine audio and localisation options.</param>
        /// <param name="canUseSecondScreen">Whether a second screen can be used.</param>
        /// <param name="unit">The unit that should be displayed on the second screen.</param>
        /// <param name="usePrivateVoice">Whether to use the private voice to speak the text.</param>
        /// <param name="blockUntilSpeechStopped">Whether to block until speech has stopped.</param>
        /// <param name="cancellationToken">Used to cancel any current speech.</param>
        public static void Speak(string text, GridViewer gridViewer, bool canUseSecondScreen, MoveInsertionPointUnit unit = MoveInsertionPointUnit.Word, bool usePrivateVoice = false,
            bool blockUntilSpeechStopped = false, System.Threading.CancellationToken cancellationToken = default)
        {
            Speak(TextBase.FromString(text), gridViewer, canUseSecondScreen, unit, usePrivateVoice, blockUntilSpeechStopped, cancellationToken);
        }

        /// <summary>
        /// Speaks text using various options.
        /// </summary>
        /// <param name="textBase">The text to speak.</param>
        /// <param name="gridViewer">The grid viewer that will be used to determine audio and localisation options.</param>
        /// <param name="canUseSecondScreen">Whether a second screen can be used.</param>
        /// <param name="unit">The unit that should be displayed on the second screen.</param>
        /// <param name="usePrivateVoice">Whether to use the private voice to speak the text.</param>
        /// <param name="blockUntilSpeechStopped">Whether to block until speech has stopped.</param>
        /// <param name="cancellationToken">Used to cancel any current speech.</param>
        public static void Speak(TextBase textBase, GridViewer gridViewer, bool canUseSecondScreen, MoveInsertionPointUnit unit = MoveInsertionPointUnit.Word, bool usePrivateVoice = false, bool blockUntilSpeechStopped = false, 
            System.Threading.CancellationToken cancellationToken = default)
        {
            Speak(textBase, textBase, new SpeechLanguageOptions(gridViewer), gridViewer.GridSet.Locale.Settings, canUseSecondScreen, unit, usePrivateVoice, blockUntilSpeechStopped, cancellationToken);
        }

        /// <summary>
        /// Speaks text using various options.
        /// </summary>
        /// <param name="fullTextUpToCaret">The full text in the text entry area up to the caret, to be displayed on the second screen in the journal area and be used to fill in the liveCell_SpeakAsYouType shortcuts with the last word up to the caret.</param>
        /// <param name="speakText">The text to speak, to be displayed on the second screen in the secondDisplayTextArea.</param>
        /// <param name="options">Information used to communicate the text to the Second Display service and check if the speech triggered by a specific cell.</param>
        /// <param name="userLanguage">Information about the language settings.</param>
        /// <param name="canUseSecondScreen">Determines if the Second Display service is active.</param>
        /// <param name="unit">Specifies the unit that the text represents (word, sentence, paragraph, document).</param>
        /// <param name="usePrivateVoice">Whether to use the private voice to speak the text.</param>
        /// <param name="blockUntilSpeechStopped">Whether to block until speech has stopped.</param>
        /// <param name="cancellationToken">Used to cancel any current speech.</param>
        /// <param name="speakAsYouType">Whether speech was triggered from the Speak As You Type setting.</param>
        public static void Speak(TextBase fullTextUpToCaret, TextBase speakText, SpeechLanguageOptions options, IUserLanguage userLanguage, bool canUseSecondScreen, MoveInsertionPointUnit unit, bool usePrivateVoice = false, bool blockUntilSpeechStopped = false, 
            System.Threading.CancellationToken cancellationToken = default, bool speakAsYouType = false)
        {
            var speechService = ServiceContainer.GlobalInstance.GetService<ISpeechService>();
            int speechSpeed = usePrivateVoice ? speechService.PrivateSpeed : speechService.PublicSpeed;
            var secondScreen = ServiceContainer.GlobalInstance.GetService<ISecondaryDisplayService>();

            if (canUseSecondScreen)
            {
                secondScreen.SendText(fullTextUpToCaret, speakText, unit, new StartingWordIndexChange(), options, speechSpeed);
            }

            speechService.Speak(speakText.Text, userLanguage, (startWordIndex, endWordIndex) =>
            {
                if (canUseSecondScreen)
                    secondScreen.SendText(fullTextUpToCaret, speakText, unit, new WordIndexChange(startWordIndex), options, speechSpeed);
            }, usePrivateVoice, true, blockUntilSpeechStopped, cancellationToken, speakAsYouType);
        }

        private void ReadCell(CommandExecutionContext context, ParameterDictionary parameters)
        {
            if (context.CommandTrigger is Modules.GridViewer.ViewModels.CellViewModel cellViewModel && cellViewModel.Content.CaptionAndImageContent?.ReadCaption is string readCaption && !string.IsNullOrEmpty(readCaption))
            {
                Speak(readCaption, context.GridViewer, GetPlugIn(context).CanUseSecondScreen, MoveInsertionPointUnit.Word, SpeakNowCommandDefinitionBase.GetUseAuditoryVoice(parameters), SpeakNowCommandDefinition.GetWait(parameters) != 0, context.CancellationToken);
            }
        }
    }
}
