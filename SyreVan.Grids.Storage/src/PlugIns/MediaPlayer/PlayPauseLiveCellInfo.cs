/*
 * Describes the play/pause live cell as a singleton whose CellSubType ties it to
 * MusicVideoConstants.MusicVideoPlayPauseLiveCellID and whose Commands property offers only the
 * play command.
 */
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Grids.Storage.PlugIns.Framework.SpecialCells;
using SyreVan.Grids.Storage.PlugIns.MediaPlayer.CommandDefinitions;


namespace SyreVan.Grids.Storage.PlugIns.MediaPlayer
{
    /// <summary>
    /// Play/pause live cell.
    /// </summary>
    public class PlayPauseLiveCellInfo : LiveCellInfoDefinitionBase
    {
        /// <summary>
        /// Single instance.
        /// </summary>
        public static readonly PlayPauseLiveCellInfo Instance = new PlayPauseLiveCellInfo();

        /// <summary>
        /// Initializes a new instance of the <see cref="PlayPauseLiveCellInfo"/> class.
        /// </summary>
        private PlayPauseLiveCellInfo()
        {
        }

        /// <summary>
        /// Must stay equal to MusicVideoConstants.MusicVideoPlayPauseLiveCellID, which holds the
        /// same literal.
        /// </summary>
        public override string CellSubType
        {
            get { return "MusicVideo.PlayPause"; }
        }

        /// <summary>
        /// Gets the display name for the cell.
        /// </summary>
        public override string DisplayName
        {
            get { return "Play/pause".T("Live Cell Types"); }
        }

        public override string ShortDescription
        {
            get { return "Displays a pause or play symbol depending on whether music is playing.".T("Live Cell Types"); }
        }

        /// <summary>
        /// Returns the same translated text as ShortDescription.
        /// </summary>
        public override string LongDescription
        {
            get { return "Displays a pause or play symbol depending on whether music is playing.".T("Live Cell Types"); }
        }

        public override CommandCategory Category
        {
            get { return CommandCategories.MusicVideo; }
        }

        /// <summary>
        /// Places this cell ahead of the volume live cell, which returns 20.
        /// </summary>
        public override int SortOrder
        {
            get { return 1; }
        }

        public override bool IsCaptionEditable
        {
            get { return true; }
        }

        /// <summary>
        /// An iterator, so each read produces a new sequence; it yields one item, the shared
        /// PlayCommandDefinition singleton.
        /// </summary>
        public override IEnumerable<CommandDefinition> Commands
        {
            get
            {
                yield return PlayCommandDefinition.Instance;
            }
        }
    }
}
