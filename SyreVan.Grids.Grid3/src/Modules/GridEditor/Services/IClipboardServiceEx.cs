/*
 * Adds typed copy and paste to the clipboard service: Copy returns a collection that later yields
 * items through Paste, and ContainsCells reports cell content.
 */
using SyreVan.Text;
using SyreVan.Text.ObjectModel;
using System.Collections.Generic;
using System.ComponentModel;

namespace SyreVan.Grids.Grid3.Modules.GridEditor.Services;

public interface IClipboardCollection
{
    IEnumerable<T> Paste<T>();
}

public interface IClipboardServiceEx : IClipboardService, INotifyPropertyChanged
{
    bool ContainsCells { get; }
    IClipboardCollection Copy<T>(IEnumerable<T> items);
}
