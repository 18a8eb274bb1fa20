/*
 * Immutable pairing of a command with the InputKey, aliased here as Key, that triggers it. Both
 * are fixed at construction.
 */
using System.Windows.Input;
using Key = SyreVan.Grids.Grid3.Framework.Input.InputKey;

namespace SyreVan.Grids.Grid3.Framework.Input
{
    public sealed class InputKeyBinding
    {
        public InputKeyBinding(ICommand command, Key key)
        {
            Command = command;
            Key = key;
        }

        public ICommand Command { get; }
        public Key Key { get; }
    }
}
