/*
 * Describes the main music/video live cell, a display-only singleton that shows the current track
 * or video. Unlike the play/pause and volume cells, it overrides neither SortOrder nor Commands,
 * so those come from LiveCellInfoDefinitionBase.
 */
using SyreVan.Symbols;
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Grids.Storage.PlugIns.Framework;
using SyreVan.Grids.Storage.PlugIns.Framework.SpecialCells;


namespace SyreVan.Grids.Storage.PlugIns.MediaPlayer
{
    /// <summary>
    /// Music/video live cell.
    /// </summary>
    public class PlayerLiveCellInfo : LiveCellInfoDefinitionBase
    {
        /// <summary>
        /// Single instance.
        /// </summary>
        public static readonly PlayerLiveCellInfo Instance = new PlayerLiveCellInfo();

        /// <summary>
        /// Initializes a new instance of the <see cref="PlayerLiveCellInfo"/> class.
        /// </summary>
        private PlayerLiveCellInfo()
        {
        }

        /// <summary>
        /// Equals MusicVideoConstants.MusicVideoLiveCellID, and so also the plug-in and auto
        /// content cell IDs, which all hold "MusicVideo".
        /// </summary>
        public override string CellSubType
        {
            get { return "MusicVideo"; }
        }

        /// <summary>
        /// Gets the display name for the cell.
        /// </summary>
        public override string DisplayName
        {
            get { return "Music/video cell".T("Live Cell Types"); }
        }

        public override string ShortDescription
        {
            get { return "Displays the currently playing music track or video.".T("Live Cell Types"); }
        }

        /// <summary>
        /// Returns the same translated text as ShortDescription.
        /// </summary>
        public override string LongDescription
        {
            get { return "Displays the currently playing music track or video.".T("Live Cell Types"); }
        }

        /// <summary>
        /// Builds a new LibrarySymbol on every read rather than caching one, as the static symbols
        /// in MusicVideoConstants do.
        /// </summary>
        public override ISymbol Image
        {
            get { return new LibrarySymbol("[GRID3X]music-and-video.wmf"); }
        }

        public override CommandCategory Category
        {
            get { return CommandCategories.MusicVideo; }
        }

        public override bool HasWideThumbnail
        {
            get { return true; }
        }

        // Displays information, no need for highlighter.
        public override LiveCellType LiveCellType
        {
            get { return LiveCellType.Viewer; }
        }

        /// <summary>
        /// The caption is fixed here, whereas the play/pause and volume cells allow it to be
        /// edited.
        /// </summary>
        public override bool IsCaptionEditable
        {
            get { return false; }
        }
    }
}
