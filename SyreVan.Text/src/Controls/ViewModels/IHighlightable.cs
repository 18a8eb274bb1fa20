namespace SyreVan.Text.Controls.ViewModels
{
    /// <summary>
    /// Any object that supports highlighting and tracking a selected portion of text.
    /// </summary>
    public interface IHighlightable
    {
        /// <summary>
        /// Indicates that this object is currently selected
        /// </summary>
        bool IsHighlighted { get; set; }

        /// <summary>
        /// Indicates that a part of this object is selected, i.e. the selected text does not include the whole object
        /// </summary>
        bool HighlightMultipleParts { get; set; }
    }
}
