/*
 * Applies toggle and set-value command actions to booleans, indicator states, numeric settings and
 * rest states. Callers pass getter and setter delegates, so the helpers keep no state. Each helper
 * maps a ToggleAction or SetValueOptions case to a new value and hands it to the setter. The two
 * toggle helpers throw ArgumentOutOfRangeException for enum values they do not handle.
 */
using System;
using SyreVan.Grids.Grid3.Modules.GridViewer;
using SyreVan.Grids.Grid3.Modules.GridViewer.Commands;
using SyreVan.Grids.Input.Indicators;
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Grids.Storage.Grid3.UserSettings;
using SyreVan.Grids.Storage.PlugIns.Access;

namespace SyreVan.Grids.Grid3.Framework.Util
{
    internal static class ToggleCommandUtility
    {
        public static void UpdateToggle(Func<bool> getValue, Action<bool> setValue, ToggleAction action)
        {
            switch (action)
            {
                case ToggleAction.Toggle:
                    // getValue is read only for Toggle. On and Off set the value without reading
                    // it.
                    setValue(!getValue());
                    break;
                case ToggleAction.On:
                    setValue(true);
                    break;
                case ToggleAction.Off:
                    setValue(false);
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        public static void NudgeToggle( IndicatorStatus state, Action<IndicatorStatus> setState, ToggleAction toggleAction )
        {
            switch( toggleAction )
            {
                case ToggleAction.Toggle:
                    // Toggle cycles Inactive, ActiveEnabled, ActiveDisabled and back to Inactive.
                    switch (state)
                    {
                        case IndicatorStatus.Inactive:
                            setState(IndicatorStatus.ActiveEnabled);
                            break;

                        case IndicatorStatus.ActiveEnabled:
                            setState(IndicatorStatus.ActiveDisabled);
                            break;

                        case IndicatorStatus.ActiveDisabled:
                            setState(IndicatorStatus.Inactive);
                            break;

                        default:
                            throw new ArgumentOutOfRangeException("state");
                    }
                    break;

                case ToggleAction.On:
                    // On sets ActiveDisabled, the state Toggle reaches second, while Nudge sets
                    // ActiveEnabled.
                    setState(IndicatorStatus.ActiveDisabled);
                    break;

                case ToggleAction.Off:
                    setState(IndicatorStatus.Inactive);
                    break;

                case ToggleAction.Nudge:
                    setState( IndicatorStatus.ActiveEnabled );
                    break;

                default:
                    throw new ArgumentOutOfRangeException("toggleAction");
            }
        }

        public static void NudgeShiftState( GridViewer gridViewer, ToggleAction toggleAction )
        {
            NudgeToggle( gridViewer.ShiftState, state => gridViewer.ShiftState = state, toggleAction );
        }

        public static void SetValueOption( SetValueOptions option, int specificValue, int? currentValue, Action<int> set, SetValueOptionCommandDefinition indicator,
            IGridViewer gridViewer = null, int increment = 10, int? minValueOverride = null, int? maxValueOverride = null )
        {
            // The defaults give a 0 to 100 range. Every option, Specific included, is clamped to
            // it before set is called.
            int minValue = minValueOverride ?? 0;
            int maxValue = maxValueOverride ?? 100;

            switch( option )
            {
                case SetValueOptions.Increase:
                    // Relative options need a current value. With none, nothing is set and the
                    // indicator is left alone.
                    if( currentValue == null )
                        return;
                    specificValue = currentValue.Value + increment;
                    break;

                case SetValueOptions.Decrease:
                    if( currentValue == null )
                        return;
                    specificValue = currentValue.Value - increment;
                    break;

                case SetValueOptions.Cycle:
                {
                    if( currentValue == null )
                        return;

                    // Moves to the next multiple of 25 above the truncated quarter, wrapping to 0.
                    // For example, 60 gives 2 and then 75, 100 gives 4 and then 0, and 130 gives
                    // 150, which is clamped to 100.
                    int val = (int)( currentValue.Value / 25.0 );
                    specificValue = val == 4 ? 0 : ( val + 1 ) * 25;
                    break;
                }

                default:
                    break;
            }

            // For example, Increase from 95 by 10 gives 105, stored as 100.
            specificValue = Math.Min( maxValue, Math.Max( minValue, specificValue ) );

            set( specificValue );

            if( gridViewer != null )
            {
                // The key maps each command to its specific value, or to -1 when it is not a
                // Specific command. It pairs that mapping with the clamped value and sets the
                // status to ActiveDisabled.
                gridViewer.SetIndicatorStatus(
                    new CommandDefinitionIndicatorStateKey<int>(
                        indicator,
                        c => SetValueOptionCommandDefinition.GetOption( c.Parameters ) == SetValueOptions.Specific ? SetValueOptionCommandDefinition.GetSpecificValue( c.Parameters ) : -1,
                        specificValue, indicator ),
                    IndicatorStatus.ActiveDisabled );
            }
        }

        public static void ToggleRestState( this RestStateService restStates, Grids.Storage.Grid3.Common.Command command )
        {
            // Commands of any other definition type are ignored.
            if( command.CommandDefinition is RestCommandDefinition restDefinition )
            {
                ToggleAction action = ToggleCommandDefinition.GetToggleActionType( command.Parameters );

                restStates.UpdateRestState( restDefinition.AccessDeviceTypes, action );
            }
        }
    }
}
