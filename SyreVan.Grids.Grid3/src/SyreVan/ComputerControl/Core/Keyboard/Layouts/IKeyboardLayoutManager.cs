using SyreVan.ComputerControl.Core.Keyboard;

namespace SyreVan.ComputerControl.Core.Keyboard.Layouts
{
    /// <summary>The active keyboard layout (an OS service): the character a key types.</summary>
    public interface IKeyboardLayoutManager
    {
        /// <summary>The characters the key types with its modifiers in the active layout; empty when it types none.</summary>
        string GetCharacterForKey(KeyState keyState);
    }
}
