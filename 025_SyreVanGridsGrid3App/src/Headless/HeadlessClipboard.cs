/*
 * Stands in for the operating system's clipboard, which the headless program has none of: it keeps what was
 * copied (a copy of copied text with its symbols) for the next paste, as a clipboard holding serialized data does.
 */
using SyreVan.Text;
using SyreVan.Text.ObjectModel;

namespace SyreVan.Grids.Grid3.App.Headless
{
    public sealed class HeadlessClipboard : IClipboardService
    {
        private object _data;

        public void SetClipboard<T>(T data)
        {
            _data = data is TextBase text ? text.Clone() : data;
        }

        public T GetClipboard<T>()
        {
            var data = _data is TextBase text ? text.Clone() : _data;
            return data is T result ? result : default;
        }
    }
}
