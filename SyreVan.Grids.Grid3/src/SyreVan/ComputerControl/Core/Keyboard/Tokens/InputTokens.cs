using SyreVan.ComputerControl.Core.Keyboard;

namespace SyreVan.ComputerControl.Core.Keyboard.Tokens
{
    /// <summary>One step of a parsed key-sending string.</summary>
    public interface IInputToken
    {
    }

    /// <summary>A named key, such as {ENTER} or {shift down}.</summary>
    public class KeywordToken : IInputToken
    {
        public KeywordToken(KeyEx virtualKey, KeyPressType keyPressType)
        {
            VirtualKey = virtualKey;
            KeyPressType = keyPressType;
        }

        public KeyEx VirtualKey { get; }

        public KeyPressType KeyPressType { get; }
    }

    /// <summary>A character typed by a key of its own (with modifiers), such as the space bar.</summary>
    public class NonUnicodeCharacter : IInputToken
    {
        public NonUnicodeCharacter(KeyEx virtualKey, ModifierKeys modifierKeys = ModifierKeys.None)
        {
            VirtualKey = virtualKey;
            ModifierKeys = modifierKeys;
        }

        public KeyEx VirtualKey { get; }

        public ModifierKeys ModifierKeys { get; }
    }

    /// <summary>A character sent as itself.</summary>
    public class UnicodeCharacter : IInputToken
    {
        public UnicodeCharacter(char character)
        {
            Character = character;
        }

        public char Character { get; }
    }
}
