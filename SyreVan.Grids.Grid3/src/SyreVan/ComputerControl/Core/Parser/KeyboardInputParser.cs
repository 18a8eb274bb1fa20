/*
 * Turns a key-sending string into a sequence of tokens: a named key in braces becomes a
 * KeywordToken, doubled braces and ordinary characters become UnicodeCharacters, and a space
 * becomes the space-bar key. Names are looked up without regard to case, so {enter} and {ENTER}
 * both give Return. Parsing is deferred by yield, so nothing is read until the result is
 * enumerated, and a null string yields no tokens.
 */
using SyreVan.ComputerControl.Core.Keyboard;
using SyreVan.ComputerControl.Core.Keyboard.Layouts;
using SyreVan.ComputerControl.Core.Keyboard.Tokens;

namespace SyreVan.ComputerControl.Core.Parser
{
    /// <summary>The key names that a key-sending string may give in braces, with the key each stands for.</summary>
    public static class InputKeywords
    {
        /// <summary>
        /// Case-insensitive, and several names can share one key, such as BS, BKSP and BACKSPACE;
        /// "~" also gives Return.
        /// </summary>
        public static readonly IReadOnlyDictionary<string, KeyEx> SpecialKeyKeywords = new Dictionary<string, KeyEx>(StringComparer.OrdinalIgnoreCase)
        {
            ["BACKSPACE"] = KeyEx.Back, ["BS"] = KeyEx.Back, ["BKSP"] = KeyEx.Back,
            ["BREAK"] = KeyEx.Pause, ["CAPSLOCK"] = KeyEx.Capital,
            ["DEL"] = KeyEx.Delete, ["DELETE"] = KeyEx.Delete, ["INS"] = KeyEx.Insert, ["INSERT"] = KeyEx.Insert,
            ["DOWN"] = KeyEx.Down, ["UP"] = KeyEx.Up, ["LEFT"] = KeyEx.Left, ["RIGHT"] = KeyEx.Right,
            ["END"] = KeyEx.End, ["HOME"] = KeyEx.Home, ["PGDN"] = KeyEx.PageDown, ["PGUP"] = KeyEx.PageUp,
            ["ENTER"] = KeyEx.Return, ["~"] = KeyEx.Return, ["ESC"] = KeyEx.Escape, ["HELP"] = KeyEx.Help,
            ["NUMLOCK"] = KeyEx.NumLock, ["SCROLLLOCK"] = KeyEx.Scroll, ["PRTSC"] = KeyEx.PrintScreen, ["TAB"] = KeyEx.Tab,
            ["ADD"] = KeyEx.Add, ["SUBTRACT"] = KeyEx.Subtract, ["MULTIPLY"] = KeyEx.Multiply, ["DIVIDE"] = KeyEx.Divide,
            ["SHIFT"] = KeyEx.ShiftKey, ["CONTROL"] = KeyEx.ControlKey, ["CTRL"] = KeyEx.ControlKey, ["ALT"] = KeyEx.Menu,
            ["WIN"] = KeyEx.LeftWindows,
            ["F1"] = KeyEx.F1, ["F2"] = KeyEx.F2, ["F3"] = KeyEx.F3, ["F4"] = KeyEx.F4, ["F5"] = KeyEx.F5, ["F6"] = KeyEx.F6,
            ["F7"] = KeyEx.F7, ["F8"] = KeyEx.F8, ["F9"] = KeyEx.F9, ["F10"] = KeyEx.F10, ["F11"] = KeyEx.F11, ["F12"] = KeyEx.F12,
            ["F13"] = KeyEx.F13, ["F14"] = KeyEx.F14, ["F15"] = KeyEx.F15, ["F16"] = KeyEx.F16,
        };
    }

    /// <summary>
    /// Reads a key-sending string: "{NAME}" presses a named key, "{NAME down}" and "{NAME up}" press or release it,
    /// "{{" and "}}" are braces; a space is the space bar and every other character is sent as itself.
    /// </summary>
    public class KeyboardInputParser
    {
        private readonly IKeyboardLayoutManager _layoutManager;

        public KeyboardInputParser(IKeyboardLayoutManager layoutManager)
        {
            _layoutManager = layoutManager;
        }

        public IEnumerable<IInputToken> Parse(string input)
        {
            // A null input counts as length 0, so no tokens come out.
            for (int i = 0; i < (input?.Length ?? 0); i++)
            {
                char c = input[i];
                // A doubled brace gives one literal brace and skips the second. A lone "}" falls
                // through and is sent as itself.
                if ((c == '{' || c == '}') && i + 1 < input.Length && input[i + 1] == c)
                {
                    i++;
                    yield return new UnicodeCharacter(c);
                    continue;
                }
                if (c == '{')
                {
                    // A name has at least one character, so the closing brace is searched for
                    // starting two places on.
                    int end = input.IndexOf('}', i + 2);
                    if (end > i)
                    {
                        // Words are split on spaces with empty entries dropped, so "{ shift  down
                        // }" gives "shift" and "down".
                        var parts = input.Substring(i + 1, end - i - 1).Split(' ', StringSplitOptions.RemoveEmptyEntries);
                        // An unknown name such as {FOO} falls through, so "{" and then each
                        // following character, the closing brace included, are sent as themselves.
                        if (parts.Length > 0 && InputKeywords.SpecialKeyKeywords.TryGetValue(parts[0], out var key))
                        {
                            // Any second word other than down or up gives a plain Press, and any
                            // words after the second are ignored.
                            var pressType = parts.Length > 1 && parts[1].Equals("down", StringComparison.OrdinalIgnoreCase) ? KeyPressType.KeyDown
                                : parts.Length > 1 && parts[1].Equals("up", StringComparison.OrdinalIgnoreCase) ? KeyPressType.KeyUp
                                : KeyPressType.Press;
                            // Jumps to the closing brace; the loop's increment then moves past it.
                            i = end;
                            yield return new KeywordToken(key, pressType);
                            continue;
                        }
                    }
                }
                // Only the plain space goes through the space-bar key; every other character, tab
                // and newline included, is sent as itself.
                yield return c == ' ' ? new NonUnicodeCharacter(KeyEx.Space) : new UnicodeCharacter(c);
            }
        }
    }
}
