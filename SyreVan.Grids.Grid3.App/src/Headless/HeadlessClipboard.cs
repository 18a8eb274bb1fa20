/*
 * Stands in for the operating system's clipboard, which the headless program has none of: it keeps what was
 * copied (a copy of copied text with its symbols) for the next paste, as a clipboard holding serialized data does.
 * The editor's cells are held as the clipboard holds them, serialized with their pictures and sounds, so each
 * paste takes out new copies.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using SyreVan.Grids.Grid3.Modules.GridEditor.Services;
using SyreVan.Grids.Storage.Common.Serialization;
using SyreVan.Text;
using SyreVan.Text.ObjectModel;

namespace SyreVan.Grids.Grid3.App.Headless
{
    public sealed class HeadlessClipboard : IClipboardServiceEx
    {
        private object _data;

        public event PropertyChangedEventHandler PropertyChanged;

        public bool ContainsCells => _data is IClipboardCollection;

        public void SetClipboard<T>(T data)
        {
            _data = data is TextBase text ? text.Clone() : data;
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(ContainsCells)));
        }

        public T GetClipboard<T>()
        {
            var data = _data is TextBase text ? text.Clone() : _data;
            return data is T result ? result : default;
        }

        public IClipboardCollection Copy<T>(IEnumerable<T> items) => new SerializedItems<T>(items);

        /// <summary>Items as the clipboard holds them: their XML and, for each, its files.</summary>
        private sealed class SerializedItems<TItem> : IClipboardCollection
        {
            private readonly string[] _items;
            private readonly byte[][] _files;

            public SerializedItems(IEnumerable<TItem> items)
            {
                _items = BinarySerializer.Serialize(items, out _files);
            }

            public IEnumerable<T> Paste<T>() => BinarySerializer.Deserialize<TItem>(_items, _files).OfType<T>().ToList();
        }
    }
}
