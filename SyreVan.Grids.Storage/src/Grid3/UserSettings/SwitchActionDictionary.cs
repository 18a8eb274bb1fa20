/*
 * Maps switch identifiers to actions. It relies on SwitchIdentifier's value equality, so a newly
 * built identifier finds an existing key.
 */
using System.Collections.Generic;

namespace SyreVan.Grids.Storage.Grid3.UserSettings
{
    public class SwitchActionDictionary : Dictionary<SwitchIdentifier, SwitchAction>
    {
        public SwitchAction GetSwitchAction(int buttonIndex, bool longHold)
        {
            // Converts a zero-based button index to a one-based switch number, so index 0 looks up
            // switch 1. A missing entry gives SwitchAction.None.
            var switchIdentifier = new SwitchIdentifier(buttonIndex + 1, longHold);
            if (ContainsKey(switchIdentifier))
                return this[switchIdentifier];
            return SwitchAction.None;
        }

        public void SetSwitchAction(SwitchIdentifier identifier, SwitchAction action)
        {
            if (identifier == null)
                return;
            this[identifier] = action;
        }
    }
}
