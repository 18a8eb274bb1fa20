/*
 * Describes the volume live cell, a singleton that shows the music/video volume and mute state and
 * exposes the media volume command as its only command.
 */
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Grids.Storage.PlugIns.Framework.SpecialCells;
using SyreVan.Grids.Storage.PlugIns.MediaPlayer.CommandDefinitions;


namespace SyreVan.Grids.Storage.PlugIns.MediaPlayer
{
    /// <summary>
    /// Volume live cell.
    /// </summary>
    public class VolumeLiveCellInfo : LiveCellInfoDefinitionBase
    {
        /// <summary>
        /// Single instance.
        /// </summary>
        public static readonly VolumeLiveCellInfo Instance = new VolumeLiveCellInfo();

        /// <summary>
        /// Initializes a new instance of the <see cref="VolumeLiveCellInfo"/> class.
        /// </summary>
        private VolumeLiveCellInfo()
        {
        }

        /// <summary>
        /// Must stay equal to MusicVideoConstants.MusicVideoVolumeLiveCellID; MediaVolumeCommandId
        /// also holds this string.
        /// </summary>
        public override string CellSubType
        {
            get { return "MusicVideo.Volume"; }
        }

        /// <summary>
        /// Gets the display name for the cell.
        /// </summary>
        public override string DisplayName
        {
            get { return "Volume".T("Live Cell Types"); }
        }

        public override string ShortDescription
        {
            get { return "Displays the current music and video volume and whether music and video are muted.".T("Live Cell Types"); }
        }

        /// <summary>
        /// Returns the same translated text as ShortDescription.
        /// </summary>
        public override string LongDescription
        {
            get { return "Displays the current music and video volume and whether music and video are muted.".T("Live Cell Types"); }
        }

        public override CommandCategory Category
        {
            get { return CommandCategories.MusicVideo; }
        }

        /// <summary>
        /// Sorts after the play/pause cell, which returns 1.
        /// </summary>
        public override int SortOrder
        {
            get { return 20; }
        }

        /// <summary>
        /// The caption can be edited, as on the play/pause cell but not on the music/video cell.
        /// </summary>
        public override bool IsCaptionEditable
        {
            get { return true; }
        }

        /// <summary>
        /// An iterator yielding the shared MediaVolumeCommandDefinition singleton, the single
        /// command this cell offers.
        /// </summary>
        public override IEnumerable<CommandDefinition> Commands
        {
            get
            {
                yield return MediaVolumeCommandDefinition.Instance;
            }
        }
    }
}
