/*
 * An observable list of Markdown headings for binding, created either empty or filled from an
 * existing sequence of headings.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace SyreVan.Grids.Grid3.Modules.Windows.GridSet.ViewModels;

public class MarkdownCollectionViewModel : ObservableCollection<MarkdownHeading>
{
    public MarkdownCollectionViewModel(IEnumerable<MarkdownHeading> collection) : base(collection)
    {
    }

    public MarkdownCollectionViewModel()
    {
    }
}
