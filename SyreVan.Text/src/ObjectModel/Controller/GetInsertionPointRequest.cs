namespace SyreVan.Text.ObjectModel.Controller
{
    public enum GetInsertionPointRequest
    {
        /// <summary>
        /// Finds the specified position in the document.
        /// If the position is a separator then tries to get the opposite side of the separator.
        /// </summary>
        Nonseparator,

        ItemBefore,

        ItemAfter,
        Exact, Force
    }
}
