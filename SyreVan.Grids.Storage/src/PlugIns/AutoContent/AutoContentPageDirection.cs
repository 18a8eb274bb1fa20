/*
 * Paging moves for auto content, 0 to 4 with translated labels. Every alias on the lines below
 * equals one of these five, so ToNextPage, Forward and PageForward all give Next at 0.
 */
using SyreVan.Translation;

namespace SyreVan.Grids.Storage.PlugIns.AutoContent;

public enum AutoContentPageDirection
{
    [Translate("Next page", "Auto Content")]
    Next,
    [Translate("Previous page", "Auto Content")]
    Previous,
    [Translate("First page", "Auto Content")]
    Start,
    [Translate("Last page", "Auto Content")]
    End,
    [Translate("A-Z index", "Auto Content")]
    Index,
    First = Start, Forward = Next, Last = End, NextPage = Next, PreviousPage = Previous, Reset = Start, ToFirstPage = Start, ToIndexPage = Index, ToLastPage = End, ToNextPage = Next, ToPreviousPage = Previous,
    ButtonIndexing = Index, GoToItem = Index, PageForward = Next
}
