using SyreVan.Text.ObjectModel;

namespace SyreVan.Text.Tests
{
    /// <summary>
    /// Stands in for the operating system's clipboard: keeps a copy of what was copied and hands out
    /// a fresh copy on each paste, as a clipboard that holds serialized data does.
    /// </summary>
    internal class InMemoryClipboard : IClipboardService
    {
        private object _data;

        public void SetClipboard<T>(T data)
        {
            _data = data is TextBase textBase ? textBase.Clone() : data;
        }

        public T GetClipboard<T>()
        {
            var data = _data is TextBase textBase ? textBase.Clone() : _data;
            return data is T result ? result : default(T);
        }
    }
}
