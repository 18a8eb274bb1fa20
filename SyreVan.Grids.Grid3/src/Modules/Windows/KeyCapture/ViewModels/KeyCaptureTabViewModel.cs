using System.Collections.Generic;
using SyreVan.Grids.Grid3.Modules.Windows.Framework.ViewModels;
using static SyreVan.Translation.StringTranslator;

namespace SyreVan.Grids.Grid3.Modules.Windows.KeyCapture.ViewModels
{
    /// <summary>
    /// Captures the keys pressed while it is shown (one key, or a combination of keys) in the key string notation of
    /// the keyboard key command: a named key in braces, a character as itself, e.g. "{CONTROL}S". OK closes with them.
    /// </summary>
    public class KeyCaptureTabViewModel : BrowserTabViewModelBase
    {
        private readonly CaptureKeys _mode;
        private readonly List<string> _keys = new List<string>();

        public KeyCaptureTabViewModel(BrowserWindowViewModelBase window, CaptureKeys mode)
            : base(window)
        {
            _mode = mode;
        }

        public override string Name => _mode == CaptureKeys.SingleKey ? T("Press a key", "Key Capture Window") : T("Press a key combination", "Key Capture Window");

        public string CapturedKeys => string.Concat(_keys);

        /// <summary>A key pressed: a character, or the name of a key ("CONTROL", "ENTER").</summary>
        public void KeyPressed(string key)
        {
            if (_mode == CaptureKeys.SingleKey)
            {
                _keys.Clear();
            }
            _keys.Add(key.Length == 1 ? key : "{" + key.ToUpperInvariant() + "}");
            var result = new SearchResultViewModel<string>(CapturedKeys, null, CapturedKeys);
            Items.Clear();
            Items.Add(result);
            SelectedItem = result;
            NotifyOfPropertyChange(nameof(CapturedKeys));
        }
    }
}
