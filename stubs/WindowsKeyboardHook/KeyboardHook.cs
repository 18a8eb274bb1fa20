/*
 * Stand-in for the global keyboard hook of Windows (user32's low-level keyboard hook), compiled into
 * SyreVan.Grids.Input.Desktop off Windows: the keys come from this program's console. A terminal's keys are
 * read as they are pressed, piped input character by character (letters, digits, space, tab and Enter, as
 * the keys that type them). A console reports no key release, so each key is held down for PressTime and
 * then let go; listeners get the key's Windows virtual-key code, as from the hook.
 */
using System;
using System.IO;
using System.Threading;

namespace SyreVan.Grids.Input.WindowsHooks
{
    public static class KeyboardHook
    {
        /// <summary>How long a key read from the console stays down.</summary>
        public static readonly TimeSpan PressTime = TimeSpan.FromMilliseconds(100);

        public static event KeyboardHookEventHandler KeyDown;

        public static event KeyboardHookEventHandler KeyUp;

        /// <summary>Reads keys from the console until its input ends or the reading is cancelled.</summary>
        public static void ReadConsole(CancellationToken cancellation = default)
        {
            if (Console.IsInputRedirected)
            {
                Read(Console.In, cancellation);
                return;
            }
            while (!cancellation.IsCancellationRequested)
            {
                if (Console.KeyAvailable)
                    Press((int)Console.ReadKey(true).Key);
                else
                    Thread.Sleep(20);
            }
        }

        /// <summary>Reads keys from the text until it ends or the reading is cancelled: each character as the key that types it.</summary>
        public static void Read(TextReader input, CancellationToken cancellation = default)
        {
            int c;
            while (!cancellation.IsCancellationRequested && (c = input.Read()) >= 0)
            {
                int key = VirtualKeyFromChar((char)c);
                if (key != 0)
                    Press(key);
            }
        }

        /// <summary>Presses the key with the given virtual-key code and lets it go after <see cref="PressTime"/>.</summary>
        public static void Press(int virtualKeyCode)
        {
            Hold(virtualKeyCode);
            Thread.Sleep(PressTime);
            Release(virtualKeyCode);
        }

        public static void Hold(int virtualKeyCode)
        {
            KeyDown?.Invoke(null, new KeyboardHookEventArgs(virtualKeyCode, 0, 0));
        }

        public static void Release(int virtualKeyCode)
        {
            KeyUp?.Invoke(null, new KeyboardHookEventArgs(virtualKeyCode, 0, 0));
        }

        private static int VirtualKeyFromChar(char c)
        {
            if (c >= 'a' && c <= 'z')
                return c - 'a' + 'A';
            if ((c >= 'A' && c <= 'Z') || (c >= '0' && c <= '9') || c == ' ' || c == '\t')
                return c;
            return c == '\n' ? 0x0D : 0;
        }
    }
}
