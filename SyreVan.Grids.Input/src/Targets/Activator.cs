/*
 * Runs a target's commands when the user activates it with one access method, and gives sound
 * feedback, flashes the cell and records telemetry. Activate tells the InputManager and plays the
 * sound on the caller's thread. It then moves to a background task that flashes the cell and hands
 * command execution to the UI thread through the dispatcher. There the ITargetProvider runs the
 * commands and the usage counters are updated. Whether the flash comes before or after that
 * hand-off depends on whether any of the target's commands is a jump command.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using SyreVan.Common;
using SyreVan.Grids.Input.AuditoryFeedback;
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Grids.Storage.Grid3.UserSettings;
using SyreVan.Grids.Storage.PlugIns.Framework.Workspace;
using SyreVan.Grids.Storage.Services.Telemetry;
using SyreVan.Services;
using SyreVan.Threading;

namespace SyreVan.Grids.Input.Targets
{
    public class Activator : IActivator
    {
        private readonly UserAccessMethod _accessMethod;
        private readonly IAuditoryFeedback _auditoryFeedback;
        private readonly InputManager _inputManager;
        private readonly ITargetProvider _targetProvider;
        private readonly CellHighlightStyles _highlightStyle;
        private readonly Color[] _highlightColours;

        /// <summary>
        /// Resolved once from the global service container in the constructor and used only inside
        /// the UI-thread callback.
        /// </summary>
        private IGridTelemetryService _telemetryService;

        public Activator(CellHighlightStyles highlightStyle, Color colour, UserAccessMethod accessMethod, IAuditoryFeedback auditoryFeedback, InputManager inputManager, ITargetProvider targetProvider)
            : this(highlightStyle, new[] { colour }, accessMethod, auditoryFeedback, inputManager, targetProvider)
        {
        }

        public Activator(CellHighlightStyles highlightStyle, Color[] groupColours, UserAccessMethod accessMethod, IAuditoryFeedback auditoryFeedback, InputManager inputManager, ITargetProvider targetProvider)
        {
            _accessMethod = accessMethod;
            _auditoryFeedback = auditoryFeedback;
            _inputManager = inputManager;
            _highlightStyle = highlightStyle;
            _highlightColours = groupColours;
            _targetProvider = targetProvider;

            _telemetryService = ServiceContainer.GlobalInstance.GetService<IGridTelemetryService>();
        }

        /// <summary>
        /// A null target counts as activatable and returns true. Otherwise the target decides for
        /// the current access method's device type.
        /// </summary>
        public bool CanActivate(ITarget activatable)
        {
            return activatable == null || activatable.IsActivatable(_accessMethod.DeviceType);
        }

        public void Activate(ITarget target, Action activatedCallback, int groupIndex)
        {
            if (target == null)
            {
                throw new ArgumentNullException("activatable");
            }

            // Runs synchronously, before any feedback or background work is scheduled.
            _inputManager.OnActivate(_accessMethod.Type);

            if (IsAudioFeedbackEnabled(target, _accessMethod))
            {
                _auditoryFeedback.PlayFeedback(AuditoryFeedbackType.Activate);
            }

            // Commands are fetched here with null callback and null access method only to find
            // jump commands. The real command list is built later with both.
            var containsJump = target.GetCommands(null, null).Any(c => c.CommandDefinition.IsJumpCommand);
            var highlightable = target as IHighlightable;

            // The rest runs off the caller's thread, so Activate returns before the commands run.
            // For a jump target the flash happens before the dispatcher hand-off. For any other
            // highlightable target it happens after InvokeOnUIThread returns.
            Task.Run(() =>
                         {
                             if (containsJump && highlightable != null)
                             {
                                 // groupIndex must be a valid index into the colour array. With
                                 // the single-colour constructor only 0 is valid.
                                 highlightable.FlashCellBackground(_highlightStyle, _highlightColours[groupIndex]);
                             }

                             var dispatcher = ServiceContainer.GlobalInstance.GetService<IDispatcher>();
                             dispatcher.InvokeOnUIThread(
                                 () =>
                                     {
                                         // Activatability is checked again at dispatch time. If it
                                         // fails, no commands run and no telemetry is recorded.
                                         if (target.IsActivatable(_accessMethod.DeviceType))
                                         {
                                             var commands = target.GetCommands(activatedCallback, _accessMethod);
                                             if (commands != null && commands.Any())
                                             {
                                                 // Telemetry below is recorded only when the target
                                                 // yielded at least one command.
                                                 _targetProvider.ActivateCommands(commands, target, activatedCallback, _accessMethod);

                                                 // count/aggregate usage
                                                 _telemetryService.IncrementSessionCounter($"AccessMethod.{_accessMethod.DeviceType}");

                                                 // The utterance source comes from the auto-content
                                                 // command's parameters when one is present.
                                                 // Otherwise it is the lowest command type among all
                                                 // commands. First cannot fail here, because
                                                 // commands.Any() was checked above.
                                                 var utteranceCommand = commands.FirstOrDefault(c => c.CommandDefinition.ID == InsertAutoContentCommandDefinition.Instance.ID);
                                                 UtteranceCommandType commandSource;
                                                 if (utteranceCommand != null)
                                                 {
                                                     commandSource = InsertAutoContentCommandDefinition.GetAutoContentSource(utteranceCommand.Parameters);
                                                 }
                                                 else
                                                 {
                                                     commandSource = commands.Select(c => c.CommandDefinition.ID.GetCommandTypeFromID()).OrderBy(c => c).First();
                                                 }

                                                 // True when any command is a speak command, and
                                                 // reported with the source.
                                                 bool containsUtterance = commands.Any(c => c.CommandDefinition.ID == SpeakCommandDefinition.Instance.ID);

                                                 // The device type's name is the key for both
                                                 // aggregate calls.
                                                 var utteranceDeviceType = _accessMethod.DeviceType.ToString();
                                                 _telemetryService.AggregateActivityEvent(utteranceDeviceType);
                                                 _telemetryService.AggregateUtteranceActivity(utteranceDeviceType, commandSource, containsUtterance);
                                             }
                                         }
                                     });

                             if (!containsJump && highlightable != null)
                             {
                                 highlightable.FlashCellBackground(_highlightStyle, _highlightColours[groupIndex]);
                             }
                         });
        }

        /// <summary>
        /// Uses the target's own setting when the target implements IAudioFeedbackOverride and
        /// gives a value. Otherwise it falls back to the access method's PlaySoundWhenCellSelected.
        /// </summary>
        private static bool IsAudioFeedbackEnabled(ITarget target, UserAccessMethod settings)
        {
            var audioFeedbackOverride = target as IAudioFeedbackOverride;
            return audioFeedbackOverride?.PlaySoundWhenCellSelected ?? settings.PlaySoundWhenCellSelected;
        }
    }
}
