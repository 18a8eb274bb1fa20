/*
 * Gives every switch that has at least one command the ExecuteCommands action, leaves switches
 * that already have an action untouched, and returns the same dictionary so calls can be chained.
 */
using System.Linq;
using SyreVan.Grids.Storage.Grid3.UserSettings;

namespace SyreVan.Grids.Storage.Utils
{
    public static class SwitchCommandExtensions
    {
        public static SwitchActionDictionary PopulateSwitchCommandActions(this SwitchActionDictionary switchActions,
            SwitchCommandsCollection switchCommandsCollection)
        {
			// The filter runs lazily, so a later entry whose SwitchId was already added is skipped
			// rather than added twice.
			foreach (var switchCommands in
			switchCommandsCollection
				.Where(c => c.Commands != null && c.Commands.Count > 0)
				.Where(c => !switchActions.ContainsKey(c.SwitchId)))
				switchActions.Add(switchCommands.SwitchId, SwitchAction.ExecuteCommands);
	        return switchActions;
        }
    }
}
