/*
 * Registers handlers for five speech commands: stop speaking, play an embedded sound, beep, speak
 * clipboard text and speak given text. It also provides a static Speak entry point that works with
 * or without a GridViewer. Every handler runs on the calling thread and looks up its services from
 * the global service container when it executes. Speak hands off to SpeechPluginCommandHandler. It
 * passes the GridViewer when there is one; otherwise it builds a TextBase and language options
 * from the UI locale, and the two private helpers serve only that second path.
 */
using System.Threading;
using SyreVan.Grids.Grid3.Framework.Locales;
using SyreVan.Grids.Grid3.Framework.Platform;
using SyreVan.Grids.Grid3.Framework.Speech;
using SyreVan.Grids.Grid3.Framework.Translation;
using SyreVan.Grids.Grid3.Framework.Util;
using SyreVan.Grids.Grid3.Modules.GridViewer.Commands;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Framework;
using SyreVan.Grids.Grid3.Modules.GridViewer.Services;
using SyreVan.Grids.Input.AuditoryFeedback;
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Grids.Storage.Grid3.UserLanguageSettings;
using SyreVan.Grids.Storage.Grid3.UserSettings;
using SyreVan.Grids.Storage.PlugIns;
using SyreVan.Grids.Storage.PlugIns.Speech;
using SyreVan.Services;
using SyreVan.Symbols;
using SyreVan.Text;
using SyreVan.Text.ObjectModel;
using SyreVan.Text.ObjectModel.Controller;

namespace SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Speech;


public class SpeechCommandHandler : PlugInCommandHandlerBase<SpeechPlugInDefinition, SpeechPlugin>
{
    /// <summary>
    /// All command registrations happen here. Each one pairs a command definition with a delegate
    /// that receives the execution context when the command runs.
    /// </summary>
    public SpeechCommandHandler(SpeechPlugInDefinition plugInDefinition) : base(plugInDefinition)
    {
        AddCommandImplementation(
            StopSpeakingCommandDefinition.Instance,
            InvokeOn.CallingThread,
            executionContext =>
            {
                // Stops both the spoken output and the secondary display, so text shown alongside
                // speech ends together with it.
                ServiceContainer.GlobalInstance.GetService<ISpeechService>().StopSpeaking();
                ServiceContainer.GlobalInstance.GetService<ISecondaryDisplayService>().Stop();
            });

        AddCommandImplementation(
            PlaySoundCommandDefinition.Instance,
            InvokeOn.CallingThread,
            executionContext =>
            {
                var fileData = OpenEmbeddedFileCommandDefinitionBase.GetFileData(executionContext.Command.Parameters);
                // When the parameters carry no embedded file, the command does nothing.
                if (fileData != null)
                {
                    // The locale comes from the current grid set when a GridViewer is present, and
                    // from the UI locale otherwise. The player is created for that locale's public
                    // voice devices.
                    var locale = executionContext.GridViewer != null
                        ? executionContext.GridViewer.GridSet.Locale
                        : ServiceContainer.GlobalInstance.GetService<ITranslationService>().GetUiLocale(true);
                    var soundPlayer = ServiceContainer.GlobalInstance.GetService<ISoundPlayerFactory>().Create(locale.Settings.PublicVoice.Devices);
                    // Cancelling the command stops playback. The next line makes the player
                    // dispose itself once playback stops, so the handler keeps no reference to it.
                    executionContext.CancellationToken.Register(() => soundPlayer.StopSound());
                    soundPlayer.PlaybackStopped += (s, e) => soundPlayer.Dispose();
                    // Any nonzero wait parameter means wait: 0 gives false, and 1 or higher gives
                    // true.
                    var wait = PlayEmbeddedFileCommandDefinitionBase.GetWait(executionContext.Command.Parameters) != 0U;
                    // The stream is passed as a factory, so the player opens it only when it
                    // plays.
                    soundPlayer.PlaySoundAsync(() => fileData.GetStream(), fileData.FileExtension, wait);
                }
            });

        AddCommandImplementation(
            BeepCommandDefinition.Instance,
            InvokeOn.CallingThread,
            executionContext =>
            {
                var auditoryFeedback = ServiceContainer.GlobalInstance.GetService<IAuditoryFeedback>();
                // Plays the keyboard-click auditory feedback with no extra argument.
                auditoryFeedback.PlayFeedback(AuditoryFeedbackType.KeyboardClick, null);
            });

        AddCommandImplementation(
            SpeakClipboardCommandDefinition.Instance,
            InvokeOn.CallingThread,
            executionContext =>
            {
                var clipboardService = ServiceContainer.GlobalInstance.GetService<IClipboardService>();
                var text = clipboardService.GetClipboard<string>();
                // Clipboard text is spoken with the second screen allowed, without blocking, and
                // with the user's voice choice. No GridViewer is passed, so the UI-locale path in
                // Speak is taken.
                Speak(text, true, false, false);
            });

        AddCommandImplementation(
            SpeakNowCommandDefinition.Instance,
            InvokeOn.CallingThread,
            context =>
            {
                var parameters = context.Command.Parameters;
                var text = SpeakNowCommandDefinition.GetText(parameters);
                // The wait flag (any nonzero value) and the auditory-voice flag come from the
                // command parameters. The context's cancellation token is forwarded so that
                // cancelling the command can end the speech.
                Speak(text, true, blockUntilSpeechStopped: SpeakNowCommandDefinitionBase.GetWait(parameters) != 0U, usePrivateVoice: SpeakNowCommandDefinitionBase.GetUseAuditoryVoice(parameters), cancellationToken: context.CancellationToken);
            });
    }


    /// <summary>Speak text using the appropriate (public or private) voice.</summary>
    /// <param name="text">Text to speak.</param>
    /// <param name="canUseSecondScreen">If the second screen is available, display symbols? May choose to ignore this parameter if a GridViewer is not available.</param>
    /// <param name="blockUntilSpeechStopped">Block until the text has finished speaking? NOT user configurable.</param>
    /// <param name="usePrivateVoice">Override user settings and enforce use of the <see cref="SpeechSettings.PrivateVoice"/>? NOT user configurable.</param>
    /// <param name="gridViewer">Optional. A <see cref="GridViewer"/> may not be available, in which case the speech options are derived from the UI <see cref="ILocale"/> with the afforementioned <paramref name="canUseSecondScreen"/> property.</param>
    public static void Speak(string text, bool canUseSecondScreen, bool blockUntilSpeechStopped, bool usePrivateVoice, GridViewer? gridViewer = null, CancellationToken cancellationToken = default)
    {
        // With a GridViewer, its grid set supplies the speech settings. Without one, the options
        // are built from the UI locale below.
        if (gridViewer != null)
        {
            SpeechPluginCommandHandler.Speak(
                text,
                gridViewer,
                canUseSecondScreen,
                MoveInsertionPointUnit.Character,
                usePrivateVoice,
                blockUntilSpeechStopped,
                cancellationToken);
        }
        else
        {
            // The same TextBase is passed twice to the overload that does not take a GridViewer.
            var textBase = TextBase.FromString(text);
            SpeechPluginCommandHandler.Speak(
                textBase,
                textBase,
                GetSpeechLanguageOptionsOutsideGridViewer(out var userLanguage),
                userLanguage,
                canUseSecondScreen,
                MoveInsertionPointUnit.Character,
                usePrivateVoice,blockUntilSpeechStopped,
                cancellationToken);
        }

    }


    /// <summary>
    /// When using the speech service outside of a GridViewer, use this to generate one.
    /// </summary>
    /// <param name="userLanguage">The settings of the UI locale.</param>
    private static SpeechLanguageOptions GetSpeechLanguageOptionsOutsideGridViewer(out IUserLanguage userLanguage)
    {
        // Both the user language returned through the out parameter and the options built here
        // come from the same UI locale.
        var uiLocale = ServiceContainer.GlobalInstance.GetService<ITranslationService>().GetUiLocale(true);
        userLanguage = uiLocale.Settings;
        // Options combine the locale name, whether symbols appear on the second screen, and the
        // default text processor for that locale.
        return new SpeechLanguageOptions(uiLocale.Name,
            ShowSymbolsOnSecondScreen(),
            TextUtility.CreateDefaultTextProcessor(uiLocale));
    }

    private static bool ShowSymbolsOnSecondScreen()
    {
        // Only GridSelectionAndSpeechOutput yields true. A null user (through ?.) and every other
        // value fall to false.
        return GridApp.User?.Settings.SecondScreenSettings.UseSymbols switch
        {
            SecondScreenUseSymbols.GridSelectionAndSpeechOutput => true,
            SecondScreenUseSymbols.None => false,
            _ => false
        };
    }
}
