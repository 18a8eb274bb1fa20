/*
 * Defines the key vocabulary used by the keyboard code: a byte-sized enum of virtual-key codes,
 * modifier flags, a key paired with its modifiers, and the ways a named key can be pressed.
 */
namespace SyreVan.ComputerControl.Core.Keyboard
{
    /// <summary>The keyboard's virtual-key codes.</summary>
    public enum KeyEx : byte
    {
        None = 0,
        Back = 0x08,
        Tab = 0x09,
        Return = 0x0D,
        /// <summary>
        /// These keys do not say which side of the keyboard; the parser maps SHIFT, CTRL and ALT to
        /// them. The side-specific keys are listed further down.
        /// </summary>
        ShiftKey = 0x10,
        ControlKey = 0x11,
        Menu = 0x12,
        Pause = 0x13,
        Capital = 0x14,
        Escape = 0x1B,
        Space = 0x20,
        PageUp = 0x21,
        PageDown = 0x22,
        End = 0x23,
        Home = 0x24,
        Left = 0x25,
        Up = 0x26,
        Right = 0x27,
        Down = 0x28,
        PrintScreen = 0x2C,
        Insert = 0x2D,
        Delete = 0x2E,
        Help = 0x2F,
        /// <summary>
        /// Key1 to Key9 take the following values, 0x31 to 0x39, so subtracting Key0 gives the
        /// digit: Key5 - Key0 is 5.
        /// </summary>
        Key0 = 0x30, Key1, Key2, Key3, Key4, Key5, Key6, Key7, Key8, Key9,
        /// <summary>
        /// A to Z run without gaps from 0x41, so Z is 0x5A and key - A gives the letter's position
        /// in the alphabet.
        /// </summary>
        A = 0x41, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        LeftWindows = 0x5B,
        RightWindows = 0x5C,
        Multiply = 0x6A,
        Add = 0x6B,
        Subtract = 0x6D,
        Divide = 0x6F,
        /// <summary>
        /// F1 to F16 run without gaps from 0x70 to 0x7F.
        /// </summary>
        F1 = 0x70, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12, F13, F14, F15, F16,
        NumLock = 0x90,
        Scroll = 0x91,
        LeftShift = 0xA0,
        RightShift = 0xA1,
        LeftControl = 0xA2,
        RightControl = 0xA3,
        LeftAlt = 0xA4,
        RightAlt = 0xA5,
        Oemplus = 0xBB,
        OemMinus = 0xBD,
    }

    /// <summary>Modifier keys held with a key.</summary>
    [Flags]
    public enum ModifierKeys
    {
        /// <summary>
        /// Flags combine with |, for example Shift | Control is 3.
        /// </summary>
        None = 0,
        Shift = 1,
        Control = 2,
        Alt = 4,
        Meta = 8,
    }

    /// <summary>A key with the modifier keys held with it.</summary>
    public readonly struct KeyState
    {
        public KeyState(KeyEx key, ModifierKeys modifierKeys)
        {
            Key = key;
            ModifierKeys = modifierKeys;
        }

        public KeyEx Key { get; }

        public ModifierKeys ModifierKeys { get; }
    }

    /// <summary>How a keyword key is sent: pressed and released, or only pressed down, or only released.</summary>
    public enum KeyPressType
    {
        /// <summary>
        /// Sends the key down and then up.
        /// </summary>
        Press,
        KeyDown,
        KeyUp,
    }
}
