using SyreVan.Common;
using SyreVan.Text.ObjectModel.Controller;

namespace SyreVan.Text.Controls.ViewModels
{
    /// <summary>
    /// Provides the minimum required APIs for a text run control to show its state to the user.
    /// </summary>
    public interface ITextRunView
    {
        /// <summary>
        /// The width of the control.
        /// </summary>
        double ActualWidth { get; }

        /// <summary>
        /// The height of the control.
        /// </summary>
        double ActualHeight { get; }

        /// <summary>
        /// Translate a local point to a global one
        /// </summary>
        /// <param name="point">The position within the text run control know, using 0,0 as a reference</param>
        /// <returns>The point position relative to the whole screen.</returns>
        Point PointToScreen(Point point);

        /// <summary>
        /// Translate a global point to a local one
        /// </summary>
        /// <param name="point">The position on the whole screen to translate</param>
        /// <returns>A local point position which is relative to 0,0 on the text run.</returns>
        Point PointFromScreen(Point point);

        /// <summary>
        /// Gets the width of some text.
        /// Allows callers to get the width of this text even if there are trailing whitespace characters.
        /// </summary>
        /// <param name="length">The length of the text.</param>
        /// <returns>The width of the text in the text run.</returns>
        double GetWidthIncludingTrailingWhitespace(int length);

        /// <summary>
        /// Brings the cursor into view if required.
        /// </summary>
        void BringCursorIntoView();
    }
}
