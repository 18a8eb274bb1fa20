/*
 * Registers the interactive learning plug-in's commands, each run on the UI thread against the
 * plug-in. The animation commands become queued key presses: restart queues a fixed key, and an
 * animation action queues the character GetCharForActionId derives from its action id. The other
 * commands forward to the plug-in's activation-order, single-activation and command-batch enable
 * and disable methods.
 */
using SyreVan.Grids.Grid3.Modules.GridViewer.Commands;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Framework;
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Grids.Storage.PlugIns.InteractiveLearning;
using SyreVan.Grids.Storage.PlugIns.InteractiveLearning.Commands;
using System;

namespace SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.InteractiveLearning
{
    public class InteractiveLearningCommandHandler : PlugInCommandHandlerBase<InteractiveLearningPlugInDefinition, InteractiveLearningPlugIn>
    {
        public InteractiveLearningCommandHandler(InteractiveLearningPlugInDefinition plugInDefinition) : base(plugInDefinition)
        {
            AddCommandImplementation(
                RestartAnimationCommandDefinition.Instance, 
                InvokeOn.UIThread,
                (plugIn, context, parameters) =>
                {
                    plugIn.QueueKeyPress(_restartAnimationKey);
                });

            AddCommandImplementation(
                SyreVan.Grids.Storage.PlugIns.InteractiveLearning.CommandDefinitions.AnimationActionCommandDefinition.Instance,
                InvokeOn.UIThread,
                (plugIn, context, parameters) =>
                {
                    // An action id outside 1 to 83 throws ArgumentOutOfRangeException from this
                    // handler before anything is queued.
                    plugIn.QueueKeyPress((char)GetCharForActionId(SyreVan.Grids.Storage.PlugIns.InteractiveLearning.CommandDefinitions.AnimationActionCommandDefinition.GetActionId(parameters)));
                });

            AddCommandImplementation(
                SyreVan.Grids.Storage.PlugIns.InteractiveLearning.CommandDefinitions.ActivationOrderCommandDefinition.Instance,
                InvokeOn.UIThread,
                (plugIn, context, parameters) =>
                {
                    plugIn.ActivateNextCellInOrder(SyreVan.Grids.Storage.PlugIns.InteractiveLearning.CommandDefinitions.ActivationOrderCommandDefinition.GetOrder(parameters), context);
                });

            AddCommandImplementation(
                SyreVan.Grids.Storage.PlugIns.InteractiveLearning.CommandDefinitions.ResetActivationOrderCommandDefinition.Instance,
                InvokeOn.UIThread,
                (plugIn, context, parameters) =>
                {
                    // The plug-in receives one less than the parameter, so an activation order of
                    // 1 is passed as 0.
                    plugIn.ResetActivationCells(SyreVan.Grids.Storage.PlugIns.InteractiveLearning.CommandDefinitions.ResetActivationOrderCommandDefinition.GetActivationOrder(parameters) - 1);
                });

            AddCommandImplementation(
                DisableCellDuringCommandBatchCommandDefinition.Instance,
                InvokeOn.UIThread,
                (plugIn, context, parameters) =>
                {
                    plugIn.DisableCellDuringCommandBatchExecution();
                });

            AddCommandImplementation(
                EnableCellAfterCommandBatchCommandDefinition.Instance,
                InvokeOn.UIThread,
                (plugIn, context, parameters) =>
                {
                    plugIn.EnableCellAfterCommandBatchExecution();
                });

            AddCommandImplementation(
                SyreVan.Grids.Storage.PlugIns.InteractiveLearning.CommandDefinitions.SingleActivationCommandDefinition.Instance,
                InvokeOn.UIThread,
                (plugIn, context, parameters) =>
                {
                    plugIn.SetSingleActivation(context);
                });

            AddCommandImplementation(
                SyreVan.Grids.Storage.PlugIns.InteractiveLearning.CommandDefinitions.ResetSingleActivationCommandDefinition.Instance,
                InvokeOn.UIThread,
                (plugIn, context, parameters) =>
                {
                    plugIn.ResetSingleActivationCells();
                });
        }

        #region Utility Methods

        /// <summary>
        /// The character '»' is code 187, above every value GetCharForActionId returns (at most
        /// 159), so it cannot clash with an action key.
        /// </summary>
        private const char _restartAnimationKey = '»';

        /// <summary>
        /// Maps ids 1 to 83 onto distinct codes in ascending bands: 1 to 9 give 49 to 57, 10 gives
        /// 48, 11 to 36 give 65 to 90, 37 to 52 give 96 to 111, 53 to 69 give 127 to 143, and 70 to
        /// 83 give 146 to 159.
        /// </summary>
        private static int GetCharForActionId(int actionId)
        {
            if (actionId < 1 || actionId > 83)
            {
                throw new ArgumentOutOfRangeException();
            }

            // ensure that the first nine are mapped to numerics (0x30 - 0x39)
            if (actionId > 69)
            {
                // E.g. 70 gives 146 and 83 gives 159.
                return 76 + actionId;
            }
            if (actionId > 52)
            {
                // E.g. 53 gives 127 and 69 gives 143.
                return 74 + actionId;
            }
            if (actionId > 36)
            {
                // E.g. 37 gives 96 and 52 gives 111.
                return 59 + actionId;
            }
            if (actionId > 10)
            {
                // E.g. 11 gives 65 and 36 gives 90.
                return 54 + actionId;
            }
            if (actionId > 9)
            {
                // Id 10 takes 48, the code just below those of ids 1 to 9.
                return 48;
            }

            // if it's 9 or less, assign to the numerics (0-9 mapped to 0x30 - 0x39)
            return 48 + actionId;
        }

        #endregion
    }
}
