/*
 * Extension methods that pick out an indicator's enabled indicator commands, map an indicator
 * status to a target colour, and switch an indicator's highlight on or off. TurnOn and TurnOff use
 * the same indicator priority, so TurnOff removes the highlight TurnOn applied.
 */
using System.Collections.Generic;
using System.Linq;
using SyreVan.Common;
using SyreVan.Grids.Input.Targets;
using SyreVan.Grids.Input.Util;
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Grids.Storage.Grid3.UserSettings;

namespace SyreVan.Grids.Input.Indicators
{
    public static class IndicatorExtensions
    {
        public static List<Command> GetIndicatorCommands(this IIndicator target)
        {
            // Keeps only commands whose definition is an IndicatorCommandDefinition and whose
            // parameters mark the indicator as enabled.
            return target.GetCommands(null, null).Where(c => c.CommandDefinition is IndicatorCommandDefinition && IndicatorCommandDefinition.GetIndicatorEnabled(c.Parameters)).ToList();
        }

        public static Color ToIndicatorTargetColour(this IndicatorStatus status)
        {
            switch (status)
            {
                case IndicatorStatus.TargetAdd:
                    return CommandColors.Fern;

                case IndicatorStatus.TargetRemove:
                    return CommandColors.Cinnabar;

                // Any status other than TargetAdd or TargetRemove gets transparent, so no target
                // colour shows.
                default:
                    return Colors.Transparent;
            }
        }

        public static void TurnOn(this IIndicator indicator, bool isLocked, bool isRestIndicator)
        {
            // A null indicator makes TurnOn do nothing.
            if (indicator != null)
            {
                indicator.Highlight(CellHighlightStyles.Group, AccessDeviceHighlightPriority.IndicatorPriority, indicator.GetIndicatorColour(isLocked, isRestIndicator), false, false);
            }
        }

        public static void TurnOff(this IIndicator indicator)
        {
            indicator.RemoveHighlight(AccessDeviceHighlightPriority.IndicatorPriority, false);
        }
    }
}
