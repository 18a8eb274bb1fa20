/*
 * Chooses which parameters view model the command editor shows for a command. The static
 * constructor fills two tables once: one keyed by individual command definition instances and one
 * keyed by definition types. It then passes both tables to an optional provider taken from the
 * global service container. CreateViewModel tries the following in order and returns the first
 * result: an unavailable-command model, an exact instance match, the most derived matching type
 * entry, and an auto-content model chosen by content-type string. If none applies, it falls back
 * to a plain CommandParametersViewModel. In the code here, the tables are only read after the
 * static constructor finishes.
 */
using SyreVan.Grids.Grid3.Modules.CommandEditor.ViewModels;
using SyreVan.Grids.Storage;
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Grids.Storage.PlugIns;
using SyreVan.Grids.Storage.PlugIns.Access;
using SyreVan.Grids.Storage.PlugIns.AutoContent;
using SyreVan.Grids.Storage.PlugIns.Chat;
using SyreVan.Grids.Storage.PlugIns.Clock;
using SyreVan.Grids.Storage.PlugIns.ComputerControl;
using SyreVan.Grids.Storage.PlugIns.ComputerSession.CommandDefinitions;
using SyreVan.Grids.Storage.PlugIns.Framework.Workspace;
using SyreVan.Grids.Storage.PlugIns.Grammar;
using SyreVan.Grids.Storage.PlugIns.InteractiveLearning.CommandDefinitions;
using SyreVan.Grids.Storage.PlugIns.MediaPlayer.CommandDefinitions;
using SyreVan.Grids.Storage.PlugIns.MessageBanking;
using SyreVan.Grids.Storage.PlugIns.Miscellaneous;
using SyreVan.Grids.Storage.PlugIns.Navigation;
using SyreVan.Grids.Storage.PlugIns.OfflineWebBrowser.Whiteboard.CommandDefinitions;
using SyreVan.Grids.Storage.PlugIns.Phone;
using SyreVan.Grids.Storage.PlugIns.Photos.CommandDefinitions;
using SyreVan.Grids.Storage.PlugIns.Prediction;
using SyreVan.Grids.Storage.PlugIns.Settings;
using SyreVan.Grids.Storage.PlugIns.Speech;
using SyreVan.Grids.Storage.PlugIns.SpeechPrivate;
using SyreVan.Grids.Storage.PlugIns.Timer;
using SyreVan.Grids.Storage.PlugIns.WebBrowser;
using SyreVan.Services;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace SyreVan.Grids.Grid3.Modules.CommandEditor
{
    /// <summary>
    /// The class is static and has no public state, so every caller shares the same two tables.
    /// Those tables are built the first time any member is touched.
    /// </summary>
    internal static class CommandParametersFactory
    {
        /// <summary>
        /// This can be null, because the service is fetched with GetServiceOrDefault. Both uses go
        /// through the null-conditional operator. With no provider, Register is skipped and the
        /// last auto-content fallback yields null.
        /// </summary>
        private static readonly ICommandParametersFactoryProvider FactoryProvider;
        
        /// <summary>
        /// The runtime runs this once, before the first call into the class. Dictionary.Add throws
        /// on a duplicate key. A definition or type registered twice would therefore make the type
        /// initializer fail, and every later call into the class would throw
        /// TypeInitializationException.
        /// </summary>
        static CommandParametersFactory()
        {
            FactoryProvider = ServiceContainer.GlobalInstance.GetServiceOrDefault<ICommandParametersFactoryProvider>();
            
            // This table is keyed by the singleton Instance of each definition, and
            // CreateViewModel consults it first. An entry here therefore overrides any entry for a
            // base type of the same definition.
            _constructors = new Dictionary<CommandDefinition, Func<CommandViewModel, CommandParametersViewModel>>();
            // This table is keyed by Type and matched against the definition's runtime type or any
            // of its base classes. It is only consulted when the exact table has no entry.
            _baseConstructors = new Dictionary<Type, Func<CommandViewModel, CommandParametersViewModel>>();

            _constructors.Add(AddToWordListToggleCommandDefinition.Instance, command =>
            {
                return new AddToWordListToggleCommandParametersViewModel(command);
            });

            _constructors.Add(AutoRepeatCommandDefinition.Instance, command =>
            {
                return new AutoRepeatCommandParametersViewModel(command);
            });

            // Several definitions share ToggleCommandParametersViewModel. Each passes an empty
            // string as the second argument, so they all get the same toggle editor.
            _constructors.Add(CapsLockCommandDefinition.Instance, command =>
            {
                return new ToggleCommandParametersViewModel(command, "");
            });

            _constructors.Add(ChangeCameraCommandDefinition.Instance, command =>
            {
                return new ToggleCommandParametersViewModel(command, "");
            });

            _constructors.Add(ChangeGridSetCommandDefinition.Instance, command =>
            {
                return new ChangeGridSetCommandParametersViewModel(command);
            });

            // The boolean is the only difference between the private and public voice entries.
            // Private passes true and public passes false to the same view model type.
            _constructors.Add(ChangePrivateVoiceCommandDefinition.Instance, command =>
            {
                return new ChangeVoiceCommandParametersViewModel(command, true);
            });

            _constructors.Add(ChangePublicVoiceCommandDefinition.Instance, command =>
            {
                return new ChangeVoiceCommandParametersViewModel(command, false);
            });

            _constructors.Add(ChangeWordListCommandDefinition.Instance, command =>
            {
                return new ChangeWordListCommandParametersViewModel(command);
            });

            _constructors.Add(DataRecordingCommandDefinition.Instance, command =>
            {
                return new ToggleCommandParametersViewModel(command, "");
            });

            _constructors.Add(DeleteWordListItemToggleCommandDefinition.Instance, command =>
            {
                return new DeleteWordListItemToggleCommandParametersViewModel(command);
            });

            _constructors.Add(ExecuteJavaScriptCommandDefinition.Instance, command =>
            {
                return new ExecuteJavaScriptCommandParametersViewModel(command);
            });

            _constructors.Add(EyeGazeChangeMonitorCommandDefinition.Instance, command =>
            {
                return new EyeGazeChangeMonitorCommandParametersViewModel(command);
            });

            _constructors.Add(InsertInternetFavouriteToggleCommandDefinition.Instance, command =>
            {
                return new InsertInternetFavouriteToggleCommandParametersViewModel(command);
            });

            // Letters and punctuation map to the same character-insertion view model, so editing
            // either command shows the same controls.
            _constructors.Add(InsertLetterCommandDefinition.Instance, command =>
            {
                return new InsertCharacterCommandParametersViewModel(command);
            });

            _constructors.Add(InsertPunctuationCommandDefinition.Instance, command =>
            {
                return new InsertCharacterCommandParametersViewModel(command);
            });

            _constructors.Add(InsertNumberCommandDefinition.Instance, command =>
            {
                return new InsertNumberCommandParametersViewModel(command);
            });

            _constructors.Add(InsertTextCommandDefinition.Instance, command =>
            {
                return new InsertTextCommandParametersViewModel(command);
            });

            _constructors.Add(JumpBackCommandDefinition.Instance, command =>
            {
                return new JumpBackCommandParametersViewModel(command);
            });

            _constructors.Add(JumpHomeCommandDefinition.Instance, command =>
            {
                return new JumpHomeCommandParametersViewModel(command);
            });

            _constructors.Add(JumpToKeyboardGridCommandDefinition.Instance, command =>
            {
                return new JumpToKeyboardCommandParametersViewModel(command);
            });

            _constructors.Add(JumpToGridCommandDefinition.Instance, command =>
            {
                return new JumpToGridCommandParametersViewModel(command);
            });

            _constructors.Add(KeyboardKeyCommandDefinition.Instance, command =>
            {
                return new KeyboardKeyCommandParametersViewModel(command);
            });

            _constructors.Add(NavigateUrlCommandDefinition.Instance, command =>
            {
                return new NavigateUrlCommandParametersViewModel(command);
            });

            _constructors.Add(NotifyCommandDefinition.Instance, command =>
            {
                return new NotifyCommandParametersViewModel(command);
            });

            _constructors.Add(OpenMusicFileCommandDefinition.Instance, command =>
            {
                return new SelectMusicFileCommandParametersViewModel(command);
            });

            _constructors.Add(OpenVideoFileCommandDefinition.Instance, command =>
            {
                return new SelectVideoFileCommandParametersViewModel(command);
            });

            _constructors.Add(PlayCommandDefinition.Instance, command =>
            {
                return new PlayCommandParametersViewModel(command);
            });

            _constructors.Add(PlaySoundCommandDefinition.Instance, command =>
            {
                return new SelectSoundFileCommandParametersViewModel(command);
            });

            _constructors.Add(PredictConjugationsCommandDefinition.Instance, command =>
            {
                return new PredictConjugationsCommandParametersViewModel(command);
            });

            _constructors.Add(PredictThisCommandDefinition.Instance, command =>
            {
                return new PredictThisCommandParametersViewModel(command);
            });

            _constructors.Add(SetVerbAspectCommandDefinition.Instance, command =>
            {
                return new SetVerbAspectCommandParametersViewModel(command);
            });

            _constructors.Add(SetVerbCellStateCommandDefinition.Instance, command =>
            {
                return new SetVerbPartCommandParametersViewModel(command);
            });

            _constructors.Add(ModifyNounCellsCommandDefinition.Instance, command =>
            {
                return new ModifyNounCellCommandParametersViewModel(command);
            });

            _constructors.Add(SetVerbParticipleCommandDefinition.Instance, command =>
            {
                return new SetVerbParticipleCommandParametersViewModel(command);
            });

            _constructors.Add(SetVerbPersonCommandDefinition.Instance, command =>
            {
                return new SetVerbPersonCommandParametersViewModel(command);
            });

            _constructors.Add(SetVerbTimeCommandDefinition.Instance, command =>
            {
                return new SetVerbTimeCommandParametersViewModel(command);
            });

            _constructors.Add(StartTimerCommandDefinition.Instance, command =>
            {
                return new ToggleCommandParametersViewModel(command, "");
            });

            _constructors.Add(ToggleAltCommandDefinition.Instance, command =>
            {
                return new ToggleCommandParametersViewModel(command, "");
            });

            _constructors.Add(ToggleControlCommandDefinition.Instance, command =>
            {
                return new ToggleCommandParametersViewModel(command, "");
            });

            _constructors.Add(ToggleSelfClosingCommandDefinition.Instance, command =>
            {
                return new ToggleSelfClosingCommandParametersViewModel(command);
            });

            _constructors.Add(ToggleShiftCommandDefinition.Instance, command =>
            {
                return new ToggleCommandParametersViewModel(command, "");
            });

            _constructors.Add(TypeRandomPhraseCommandDefinition.Instance, command =>
            {
                return new TypeRandomPhraseCommandParametersViewModel(command);
            });

            _constructors.Add(VerbMorphologyCommandDefinition.Instance, command =>
            {
                return new VerbMorphologyCommandParametersViewModel(command);
            });

            _constructors.Add(WaitCommandDefinition.Instance, command =>
            {
                return new WaitCommandParametersViewModel(command);
            });

            _constructors.Add(MoreWordsCommandDefinition.Instance, command =>
            {
                return new MoreWordsCommandParametersViewModel(command);
            });

            _constructors.Add(ScreenBrightnessCommandDefinition.Instance, command =>
            {
                return new SetBrightnessCommandParametersViewModel(command);
            });

            _constructors.Add(ActivationOrderCommandDefinition.Instance, command =>
            {
                return new ActivationOrderCommandParametersViewModel(command);
            });

            _constructors.Add(ResetActivationOrderCommandDefinition.Instance, command =>
            {
                return new ResetActivationOrderCommandParametersViewModel(command);
            });

            _constructors.Add(SingleActivationCommandDefinition.Instance, command =>
            {
                return new SingleActivationCommandParametersViewModel(command);
            });

            // Five volume definitions share DeviceVolumeCommandParametersViewModel. If any of them
            // also derives from SetVolumeCommandDefinitionBase, this exact entry still wins over
            // the base entry registered below, because instance lookup happens first.
            _constructors.Add(DeviceVolumeCommandDefinition.Instance, command =>
            {
                return new DeviceVolumeCommandParametersViewModel(command);
            });

            _constructors.Add(MediaVolumeCommandDefinition.Instance, command =>
            {
                return new DeviceVolumeCommandParametersViewModel(command);
            });

            _constructors.Add(PhoneVolumeCommandDefinition.Instance, command =>
            {
                return new DeviceVolumeCommandParametersViewModel(command);
            });

            _constructors.Add(SpeechPublicVolumeCommandDefinition.Instance, command =>
            {
                return new DeviceVolumeCommandParametersViewModel(command);
            });

            _constructors.Add(SpeechPrivateVolumeCommandDefinition.Instance, command =>
            {
                return new DeviceVolumeCommandParametersViewModel(command);
            });

            _constructors.Add(RequiredFeatureCommandDefinition.Instance, command =>
            {
                return new RequiredFeatureCommandParametersViewModel(command);
            });

            _constructors.Add(SetHomeGridCommandDefinition.Instance, command =>
            {
                return new SetHomeGridCommandParametersViewModel(command);
            });

            _constructors.Add(SetKeyboardGridCommandDefinition.Instance, command =>
            {
                return new SetKeyboardGridCommandParametersViewModel(command);
            });

            _constructors.Add(MouseSpeedCommandDefinition.Instance, command =>
            {
                return new SetMouseGlideSpeedCommandParametersViewModel(command);
            });

            _constructors.Add(RotationSpeedCommandDefinition.Instance, command =>
            {
                return new RotationSpeedCommandParametersViewModel(command);
            });

            // Speed and pitch each use one view model for both the private and the public speech
            // definition. No flag is passed to tell the two apart.
            _constructors.Add(SpeechPrivateSpeedCommandDefinition.Instance, command =>
            {
                return new SetSpeechSpeedCommandParametersViewModel(command);
            });

            _constructors.Add(SpeechPrivatePitchCommandDefinition.Instance, command =>
            {
                return new SetSpeechPitchCommandParametersViewModel(command);
            });

            _constructors.Add(SpeechPublicSpeedCommandDefinition.Instance, command =>
            {
                return new SetSpeechSpeedCommandParametersViewModel(command);
            });

            _constructors.Add(SpeechPublicPitchCommandDefinition.Instance, command =>
            {
                return new SetSpeechPitchCommandParametersViewModel(command);
            });

            _constructors.Add(SetZoomCommandDefinition.Instance, command =>
            {
                return new SetZoomCommandParametersViewModel(command);
            });

            _constructors.Add(SpeakJavascriptFunctionCommandDefinition.Instance, command =>
            {
                return new SpeakJavascriptFunctionCommandParametersViewModel(command);
            });

            _constructors.Add(QuestionCommandDefinition.Instance, command =>
            {
                return new QuestionCommandParametersViewModel(command);
            });

            _constructors.Add(ChangeUserCommandDefinition.Instance, command =>
            {
                return new ChangeUserCommandParametersViewModel(command);
            });

            _constructors.Add(CategoryCommandDefinition.Instance, command =>
            {
                return new MessageBankCategoryCommandParametersViewModel(command);
            });

            _constructors.Add(WhiteboardPenColourCommandDefinition.Instance, command =>
            {
                return new SetWhiteboardColourCommandParametersViewModel(command);
            });

            _constructors.Add(WhiteboardPenThicknessCommandDefinition.Instance, command =>
            {
                return new SetWhiteboardPenThicknessCommandParametersViewModel(command);
            });

            _constructors.Add(ToggleLoudspeakerCommandDefinition.Instance, command =>
            {
                return new ToggleCommandParametersViewModel(command, "");
            });

            // Entries from here on are matched by type, so one registration covers every
            // definition class derived from the key. The order of these Add calls does not affect
            // which entry is chosen, because CreateViewModel orders candidates by how derived they
            // are.
            _baseConstructors.Add(typeof(TimeCommandDefinitionBase), command =>
            {
                return new TimeCommandParametersViewModel(command);
            });

            _baseConstructors.Add(typeof(SetVolumeCommandDefinitionBase), command =>
            {
                return new SetVolumeCommandParametersViewModel(command);
            });

            _baseConstructors.Add(typeof(AutoContentPageCommandDefinition), command =>
            {
                return new AutoContentPageCommandParametersViewModel(command);
            });

            _baseConstructors.Add(typeof(RestCommandDefinition), command =>
            {
                return new ToggleCommandParametersViewModel(command, "");
            });

            _baseConstructors.Add(typeof(ToggleCommandDefinition), command =>
            {
                return new ToggleCommandParametersViewModel(command, "");
            });

            _baseConstructors.Add(typeof(IndicatorCommandDefinition), command =>
            {
                return new GenericIndicatorCommandParametersViewModel(command);
            });

            _baseConstructors.Add(typeof(SpeakCommandDefinition), command =>
            {
                return new SpeakCommandParametersViewModel(command);
            });

            // SpeakNowCommandDefinition and SpeakNowCommandDefinitionBase are registered
            // separately. If a definition's type has both as ancestors or equals one of them, the
            // ordering in CreateViewModel selects the more derived key.
            _baseConstructors.Add(typeof(SpeakNowCommandDefinition), command =>
            {
                return new SpeakNowCommandParametersViewModel(command);
            });

            _baseConstructors.Add(typeof(SpeakNowCommandDefinitionBase), command =>
            {
                return new SpeakNowBaseCommandParametersViewModel(command);
            });

            _baseConstructors.Add(typeof(ScrollCommandDefinitionBase), command =>
            {
                return new GenericScrollCommandParametersViewModel(command);
            });

            _baseConstructors.Add(typeof(DateCommandDefinitionBase), command =>
            {
                return new DateFormatCommandParametersViewModel(command);
            });

            _baseConstructors.Add(typeof(OpenEmbeddedFileCommandDefinitionBase), command =>
            {
                // The file filter comes from command.Model.CommandDefinition, not from the
                // definition passed to CreateViewModel. The cast requires that model definition to
                // be an OpenEmbeddedFileCommandDefinitionBase, otherwise it throws
                // InvalidCastException when the view model is built.
                return new SelectEmbeddedFileCommandParametersViewModel(command, ((OpenEmbeddedFileCommandDefinitionBase)command.Model.CommandDefinition).FileFilter);
            });

            _baseConstructors.Add(typeof(SetFolderCommandDefinitionBase), command =>
            {
                return new SelectFolderCommandParametersViewModel(command);
            });

            _baseConstructors.Add(typeof(SetAccessSettingsCommandDefinitionBase), command =>
            {
                return new SetAccessSettingCommandParametersViewModel(command);
            });

            // This runs only after both tables are complete. The provider receives the same
            // dictionary objects used by CreateViewModel, not copies.
            FactoryProvider?.Register(_constructors, _baseConstructors);
        }

        private static readonly Dictionary<CommandDefinition, Func<CommandViewModel, CommandParametersViewModel>> _constructors;
        private static readonly Dictionary<Type, Func<CommandViewModel, CommandParametersViewModel>> _baseConstructors;

        /// <summary>
        /// command must not be null, since IsAvailable is read first. commandDefinition must not be
        /// null for an available command, because Dictionary.TryGetValue throws
        /// ArgumentNullException on a null key. No path returns null.
        /// </summary>
        public static CommandParametersViewModel CreateViewModel(CommandDefinition commandDefinition, CommandViewModel command)
        {
            // Unavailable commands always get the not-available view model. No table lookup
            // happens for them, even if their definition is registered.
            if(!command.IsAvailable) return new NotAvailableCommandParametersViewModel(command);

            // An exact instance match ends the search here. The type table and the auto-content
            // handling below are not consulted.
            if (_constructors.TryGetValue(commandDefinition, out Func<CommandViewModel, CommandParametersViewModel> constructor))
            {
                return constructor(command);
            }
            else
            {
                // This keeps every type entry whose key is the definition's runtime type or one of
                // its base classes. ToArray fixes the set, so the Count inside the ordering below
                // runs over a stable array.
                var baseConstructors = _baseConstructors
                    .Where(c => IsInstanceOfType(commandDefinition, c.Key))
                    .ToArray();

                if (baseConstructors.Length != 0)
                {
                    // Every matching key is the runtime type or an ancestor of it, so all matches
                    // lie on one inheritance chain. Each candidate is ranked by how many other
                    // matches derive from it, and the most derived scores zero. Example: a
                    // definition of type D derives from B, which derives from A, and A and B are
                    // both registered. A scores 1 because B derives from it, and B scores 0, so
                    // B's constructor is used.
                    return baseConstructors
                        .OrderBy(b => baseConstructors.Count(t => t.Key.GetTypeInfo().IsSubclassOf(b.Key)))
                        .First()
                        .Value(command);
                }

                // This is reached only when neither table matched. The auto-content activation
                // definition is compared with == against its singleton, and its editor is then
                // chosen from the command's stored parameters.
                if (commandDefinition == ActivateAutoContentCommandDefinition.Instance)
                {
                    // The content type is read from the command model's parameters, not from the
                    // definition. So the same definition can produce different editors per
                    // command.
                    var autoContentType = AutoContentPageCommandDefinitionBase.GetAutoContentType(command.Model.Parameters);
                    var autoContentViewModel = TryCreateAutoContentCommandParametersViewModel(command, autoContentType);
                    // A null result means the content type was not recognised here or by the
                    // provider. Control then falls through to the generic view model below.
                    if (autoContentViewModel != null) return autoContentViewModel;
                }
            }

            // This is the fallback for every available command that matched no table entry and got
            // no auto-content model. The editor then shows only the basic parameters view model.
            return new CommandParametersViewModel(command);
        }
        
        /// <summary>
        /// This returns null when nothing matches, so callers must check the result. The string
        /// comparisons are ordinal and case-sensitive, and a null autoContentType matches none of
        /// the literals.
        /// </summary>
        private static CommandParametersViewModel TryCreateAutoContentCommandParametersViewModel(CommandViewModel command, string autoContentType)
        {
            if (autoContentType == "WordList") return new AutoContentWordListCommandParametersViewModel(command);
            if (autoContentType == "Prediction") return new AutoContentPredictionCommandParametersViewModel(command);
            // Both message-banking content types map to the same messages view model.
            if (autoContentType == "MessageBanking" || autoContentType == "MessageBanking.Recordings") return new AutoContentMessagesCommandParametersViewModel(command);
            if (autoContentType == "WebBrowser.Links") return new AutoContentWebBrowserLinksCommandParametersViewModel(command);

            // The provider gets the last chance, after the built-in content types. This yields
            // null either when no provider was registered or when the provider returns null
            // itself.
            return FactoryProvider?.TryCreateAutoContentCommandParametersViewModel(command, autoContentType);
        }

        /// <summary>
        /// This throws NullReferenceException if value is null. The equality test is needed because
        /// IsSubclassOf returns false when both types are the same. Without it, a key equal to the
        /// exact runtime type would never match. IsSubclassOf also does not consider interfaces, so
        /// only class keys can match through inheritance.
        /// </summary>
        private static bool IsInstanceOfType(object value, Type type)
        {
            return value.GetType() == type || value.GetType().GetTypeInfo().IsSubclassOf(type);
        }
    }
}
