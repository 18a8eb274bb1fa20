/*
 * Keeps the insert and delete indicators on a grid viewer from being active together, and runs
 * commands that can repeat or be held. Each indicator is a pair of keys: a toggle key that is set
 * On or Off, and a command key that is set to Insert, Delete or Off. ToggleInsert clears the
 * delete pair before it decides. The six-argument ToggleDelete clears the insert pair and then
 * hands off to the four-argument overload. ExecuteRepeatCommand reads a command type from the
 * command's parameters and then runs a hold callback, runs execute several times with gaps between
 * runs, or runs execute once.
 */
using System;
using System.Threading.Tasks;
using SyreVan.Grids.Grid3.Modules.GridViewer.Commands;
using SyreVan.Grids.Input.Indicators;
using SyreVan.Grids.Storage.Grid3.Common;

namespace SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Framework;

internal static class IndicatorCommandHelper
{
    /// <summary>
    /// Clears both insert keys first, so turning delete on can never leave insert showing as
    /// active.
    /// </summary>
    public static void ToggleDelete(ToggleAction toggleAction, IGridViewer gridViewer, IndicatorStateKey toggleInsertCommandDefinition, IndicatorCommandDefinition insertCommandDefinition, IndicatorStateKey toggleDeleteCommandDefinition, IndicatorCommandDefinition deleteCommandDefinition)
    {
        gridViewer.SetIndicatorStatus(toggleInsertCommandDefinition, IndicatorStatus.Off, null);
        gridViewer.SetIndicatorStatus((IndicatorStateKey)insertCommandDefinition, IndicatorStatus.Off, null);
        ToggleDelete(toggleAction, gridViewer, toggleDeleteCommandDefinition, deleteCommandDefinition);
    }

    public static void ToggleDelete(ToggleAction toggleAction, IGridViewer gridViewer, IndicatorStateKey toggleDeleteCommandDefinition, IndicatorCommandDefinition deleteCommandDefinition)
    {
        // Delete is turned off on an explicit Off, or on Toggle when its toggle key is anything
        // other than Off; otherwise it is turned on. Example: Toggle with the toggle key Off goes
        // to the else branch, which sets the toggle key On and the command key Delete.
        if (toggleAction == ToggleAction.Off || (toggleAction == ToggleAction.Toggle && gridViewer.GetIndicatorStatus(toggleDeleteCommandDefinition) != IndicatorStatus.Off))
        {
            gridViewer.SetIndicatorStatus(toggleDeleteCommandDefinition, IndicatorStatus.Off, null);
            gridViewer.SetIndicatorStatus((IndicatorStateKey)deleteCommandDefinition, IndicatorStatus.Off, null);
        }
        else
        {
            gridViewer.SetIndicatorStatus(toggleDeleteCommandDefinition, IndicatorStatus.On, null);
            gridViewer.SetIndicatorStatus((IndicatorStateKey)deleteCommandDefinition, IndicatorStatus.Delete, null);
        }
    }

    public static void ToggleInsert(ToggleAction toggleAction, IGridViewer gridViewer, IndicatorStateKey toggleInsertCommandDefinition, IndicatorCommandDefinition insertCommandDefinition, IndicatorStateKey toggleDeleteCommandDefinition, IndicatorCommandDefinition deleteCommandDefinition)
    {
        gridViewer.SetIndicatorStatus(toggleDeleteCommandDefinition, IndicatorStatus.Off, null);
        gridViewer.SetIndicatorStatus((IndicatorStateKey)deleteCommandDefinition, IndicatorStatus.Off, null);
        // Uses the same rule as ToggleDelete. Toggle while insert is On turns both insert keys
        // Off; Toggle while insert is Off sets the toggle key On and the command key Insert.
        if (toggleAction == ToggleAction.Off || (toggleAction == ToggleAction.Toggle && gridViewer.GetIndicatorStatus(toggleInsertCommandDefinition) != IndicatorStatus.Off))
        {
            gridViewer.SetIndicatorStatus(toggleInsertCommandDefinition, IndicatorStatus.Off, null);
            gridViewer.SetIndicatorStatus((IndicatorStateKey)insertCommandDefinition, IndicatorStatus.Off, null);
        }
        else
        {
            gridViewer.SetIndicatorStatus(toggleInsertCommandDefinition, IndicatorStatus.On, null);
            gridViewer.SetIndicatorStatus((IndicatorStateKey)insertCommandDefinition, IndicatorStatus.Insert, null);
        }
    }

    /// <summary>
    /// Only sets both delete keys Off; the insert keys are left as they are.
    /// </summary>
    public static void Delete(IGridViewer gridViewer, IndicatorStateKey toggleDeleteCommandDefinition, IndicatorCommandDefinition deleteCommandDefinition)
    {
        gridViewer.SetIndicatorStatus(toggleDeleteCommandDefinition, IndicatorStatus.Off, null);
        gridViewer.SetIndicatorStatus((IndicatorStateKey)deleteCommandDefinition, IndicatorStatus.Off, null);
    }

    /// <summary>
    /// Only sets both insert keys Off; the delete keys are left as they are.
    /// </summary>
    public static void Insert(IGridViewer gridViewer, IndicatorStateKey toggleInsertCommandDefinition, IndicatorCommandDefinition insertCommandDefinition)
    {
        gridViewer.SetIndicatorStatus(toggleInsertCommandDefinition, IndicatorStatus.Off, null);
        gridViewer.SetIndicatorStatus((IndicatorStateKey)insertCommandDefinition, IndicatorStatus.Off, null);
    }

    /// <summary>
    /// The values are compared with object.Equals because the struct constraint gives T no ==
    /// operator. A command type that matches neither the hold type nor the repeat type runs execute
    /// once and returns its result.
    /// </summary>
    public static bool ExecuteRepeatCommand<T>(CommandExecutionContext context, T holdCommandType, T repeatCommandType, Func<bool> execute, Func<TimeSpan, bool> hold) where T : struct
    {
        T commandType = RepeatCommandDefinition<T>.GetCommandType(context.Command.Parameters);
        if (object.Equals(commandType, holdCommandType))
        {
            return hold(RepeatCommandDefinition<T>.GetHoldDuration(context.Command.Parameters));
        }
        if (object.Equals(commandType, repeatCommandType))
        {
            int repeatCount = RepeatCommandDefinition<T>.GetRepeatCount(context.Command.Parameters);
            TimeSpan repeatGap = RepeatCommandDefinition<T>.GetRepeatGap(context.Command.Parameters);
            try
            {
                // The loop stops at the first failed execute and returns false. The delay runs
                // only between runs, so a count of 3 gives 3 runs and 2 gaps. A count of zero or
                // less runs nothing and returns true.
                for (int i = 0; i < repeatCount; i++)
                {
                    if (!execute())
                    {
                        return false;
                    }
                    if (i < repeatCount - 1)
                    {
                        // Blocks the calling thread. If the token is cancelled, Wait throws
                        // OperationCanceledException, which the catch below swallows, so the
                        // remaining repeats are skipped and the method still returns true.
                        Task.Delay(repeatGap).Wait(context.CancellationToken);
                    }
                }
            }
            catch (OperationCanceledException)
            {
            }
            return true;
        }
        return execute();
    }
}
