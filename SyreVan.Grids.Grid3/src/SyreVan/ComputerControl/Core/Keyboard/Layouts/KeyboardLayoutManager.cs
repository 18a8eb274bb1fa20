/*
 * Stand-in for the operating system's active keyboard layout, which this machine has none of: the layout is US
 * English. A key types its character there (with Shift, the shifted one); a key that types nothing (arrows,
 * function keys, modifiers) or a key held with Control, Alt or the Windows key gives no character.
 */
namespace SyreVan.ComputerControl.Core.Keyboard.Layouts
{
    public sealed class KeyboardLayoutManager : IKeyboardLayoutManager
    {
        private const string ShiftedDigits = ")!@#$%^&*(";

        public string GetCharacterForKey(KeyState keyState)
        {
            if ((keyState.ModifierKeys & (ModifierKeys.Control | ModifierKeys.Alt | ModifierKeys.Meta)) != 0)
            {
                return string.Empty;
            }
            bool shift = keyState.ModifierKeys.HasFlag(ModifierKeys.Shift);
            var key = keyState.Key;
            if (key >= KeyEx.A && key <= KeyEx.Z)
            {
                char letter = (char)('a' + (key - KeyEx.A));
                return (shift ? char.ToUpperInvariant(letter) : letter).ToString();
            }
            if (key >= KeyEx.Key0 && key <= KeyEx.Key9)
            {
                return (shift ? ShiftedDigits[key - KeyEx.Key0] : (char)('0' + (key - KeyEx.Key0))).ToString();
            }
            switch (key)
            {
                case KeyEx.Space: return " ";
                case KeyEx.Back: return "\b";
                case KeyEx.Tab: return "\t";
                case KeyEx.Return: return "\r";
                case KeyEx.Escape: return "\u001b";
                case KeyEx.Multiply: return "*";
                case KeyEx.Add: return "+";
                case KeyEx.Subtract: return "-";
                case KeyEx.Divide: return "/";
                case KeyEx.Oemplus: return shift ? "+" : "=";
                case KeyEx.OemMinus: return shift ? "_" : "-";
                default: return string.Empty;
            }
        }
    }
}
