/*
 * Event data that holds the indicator state keys that changed. A listener uses the HasChanged
 * overloads to test whether any of its own keys or commands are among them.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace SyreVan.Grids.Input.Indicators
{
    public class IndicatorStateChangedEventArgs : EventArgs
    {
        private readonly List<IIndicatorStateKey> _keys;

        public bool HasChanged(IEnumerable<IIndicatorStateKey> keys)
        {
            // List.Contains compares keys with their default equality. An empty input gives false.
            return keys.Any(_keys.Contains);
        }

        public bool HasChanged(List<Storage.Grid3.Common.Command> commands)
        {
            // This is true when any stored key Matches any of the commands. An empty command list
            // gives false.
            return _keys.Any(k => commands.Any(x => k.Matches(x)));
        }

        public IndicatorStateChangedEventArgs(IIndicatorStateKey indicatorStateKey)
        {
            _keys = new List<IIndicatorStateKey> { indicatorStateKey };
        }

        public IndicatorStateChangedEventArgs(IEnumerable<IIndicatorStateKey> indicatorStateKeys)
        {
            _keys = indicatorStateKeys.ToList();
        }
    }
}
