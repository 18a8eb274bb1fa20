/*
 * Runs the commands assigned to a switch when a switch mapped to ActivateCommands is released. The
 * pressed switch is identified by its button index and long-hold flag, and its commands are looked
 * up in the switch commands collection. An optional trigger lookup supplies a target, which is
 * highlighted on press and unhighlighted on release. While the device type is in its rest state,
 * activation goes ahead only if a rest command applies to that device type. On release, audio
 * feedback may play, and then the commands with a non-empty ID are passed to the target provider.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SyreVan.ComponentModel;
using SyreVan.Grids.Input.AuditoryFeedback;
using SyreVan.Grids.Input.Hardware;
using SyreVan.Grids.Input.Hardware.Behaviours;
using SyreVan.Grids.Input.Processors;
using SyreVan.Grids.Input.Targets;
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Grids.Storage.Grid3.ComputerSettings;
using SyreVan.Grids.Storage.Grid3.UserSettings;
using SyreVan.Grids.Storage.PlugIns.Access;

namespace SyreVan.Grids.Input.Connectors
{
    public class SwitchDeviceToCommandsConnector : DisposableBase, IConnector
    {
        private readonly ISwitches _switches;
        private readonly AccessDeviceType _deviceType;

        private readonly ITargetProvider _targetProvider;
        private readonly IRestStateService _restStateService;
        private readonly IAuditoryFeedback _auditoryFeedback;
        private readonly IInputProcessor _inputProcessor;

        private readonly SwitchActionDictionary _switchActions;
        private readonly SwitchCommandsCollection _switchCommands;
        private readonly UserAccessMethod _switchAccessMethod;
        /// <summary>
        /// Optional lookup from a switch identifier to the target the commands act on; when it is
        /// absent the target is null.
        /// </summary>
        private readonly Func<SwitchIdentifier, ITarget> _getTrigger;

        public SwitchDeviceToCommandsConnector(
            ITargetProvider targetProvider,
            IRestStateService restStateService,
            ISwitches switches,
            SwitchActionDictionary switchActions,
            SwitchCommandsCollection switchCommands,
            UserAccessMethod switchAccessMethod,
            AccessDeviceType deviceType,
            Func<SwitchIdentifier, ITarget> getTrigger = null,
            IAuditoryFeedback auditoryFeedback = null,
            IInputProcessor inputProcessor = null,
            IDisposable disposableChild = null)
        {
            _targetProvider = targetProvider;
            _restStateService = restStateService;
            _auditoryFeedback = auditoryFeedback;

            _switches = switches;
            _switchActions = switchActions;
            _switchCommands = switchCommands;
            _switchAccessMethod = switchAccessMethod;
            _getTrigger = getTrigger;
            _deviceType = deviceType;
            _inputProcessor = inputProcessor;

            AddDisposableEventHandler<EventHandler<InputDeviceButtonEventArgs>>(
                h => _switches.Down += h,
                h => _switches.Down -= h,
                OnDown);

            AddDisposableEventHandler<EventHandler<InputDeviceButtonEventArgs>>(
                h => _switches.Up += h,
                h => _switches.Up -= h,
                OnUp);

            // The optional child is registered with the base class together with the event
            // handlers.
            if (disposableChild != null)
            {
                AddDisposable(disposableChild);
            }
        }

        private void OnDown(object sender, InputDeviceButtonEventArgs e)
        {
            // Runs the same checks as OnUp, so the highlight appears only for a press that release
            // would activate; nothing is highlighted without an input processor.
            if (_inputProcessor != null && CanActivate(e, out ITarget target, out IEnumerable<Command> commands))
            {
                _inputProcessor.Highlighter.Highlight(target, 0, false);
            }
        }

        private void OnUp(object sender, InputDeviceButtonEventArgs e)
        {
            // Checks are repeated on release because the rest state or mapping may have changed
            // since the press.
            if (!CanActivate(e, out ITarget target, out IEnumerable<Command> commands))
                return;

            // play sound when a cell has been onactivated (selected)
            if (_auditoryFeedback != null && target is IAudioFeedbackOverride ao && ao.PlaySoundWhenCellSelected)
            {
                _auditoryFeedback.PlayFeedback(AuditoryFeedbackType.Activate);
            }

            // clear cell highlight block after onactivated triggered
            if (_inputProcessor != null && target is IHighlightable highlightable)
            {
                _inputProcessor.Highlighter.ClearHighlights(new[] { highlightable });
            }

            // Commands whose definition has a null or empty ID are skipped, and the rest are
            // activated with no extra argument in the third slot.
            var filteredCommands = commands.Where(c => !string.IsNullOrEmpty(c.CommandDefinition.ID));
            
            _targetProvider.ActivateCommands(filteredCommands, target, null, _switchAccessMethod);
        }

        private bool CanActivate(InputDeviceButtonEventArgs e, out ITarget target, out IEnumerable<Command> commands)
        {
            target = null;
            commands = null;

            // Cancelled events and switches mapped to anything other than ActivateCommands stop
            // here, leaving both outputs null.
            if (e.Cancel || _switchActions.GetSwitchAction(e.ButtonIndex, e.IsLongHold) != SwitchAction.ActivateCommands)
            {
                return false;
            }

            // Button indexes start at zero but switch identifiers start at one, so button 0
            // becomes switch 1.
            var switchIdentifier = new SwitchIdentifier(e.ButtonIndex + 1, e.IsLongHold);

            commands = _switchCommands.GetById(switchIdentifier)?.Commands;

            // The target is resolved before the command check, so it is set even when false is
            // returned for a switch with no commands.
            target = _getTrigger?.Invoke(switchIdentifier);

            if (commands == null || !commands.Any())
            {
                return false;
            }

            // In rest state, activation is allowed only if at least one command is a rest command
            // listing this device type; for example, a switch holding only ordinary commands does
            // nothing while resting.
            if (_restStateService.GetRestState(_deviceType))
            {
                return commands.Select(c => c.CommandDefinition).OfType<RestCommandDefinition>().Any(c => c.AccessDeviceTypes.Contains(_deviceType));
            }

            return true;
        }

        public void Cancel()
        {
        }
    }
}
