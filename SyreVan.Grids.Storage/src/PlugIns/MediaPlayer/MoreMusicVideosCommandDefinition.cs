using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Grids.Storage.PlugIns.AutoContent;

namespace SyreVan.Grids.Storage.PlugIns.MediaPlayer
    {
    /// <summary>
    /// Defines the "More Music Videos" command.
    /// </summary>
    public class MoreMusicVideosCommandDefinition : AutoContentPageCommandDefinition
        {
        private static MoreMusicVideosCommandDefinition? _instance;

        /// <summary>
        /// Gets the command definition singleton.
        /// </summary>
        public static MoreMusicVideosCommandDefinition Instance
            {
            get
                {
                return _instance ?? (_instance = new MoreMusicVideosCommandDefinition());
                }
            }

        /// <summary>
        /// Gets the ID for the command.
        /// </summary>
        public override string ID
            {
            get
                {
                return MusicVideoConstants.MoreMusicVideosCommandId;
                }
            }

        /// <summary>
        /// Gets a zero-based number indicating the sort order of the command.
        /// </summary>
        public override int SortIndex
            {
            get { return 31; }
            }

        /// <summary>
        /// Gets the category for the command.
        /// </summary>
        public override CommandCategory Category
            {
            get
                {
                return CommandCategories.MusicVideo;
                }
            }

        /// <summary>
        /// Gets the tag name associated with the specified auto content cell type.
        /// </summary>
        protected override string AutoContentName
            {
            get
                {
                return "music/videos".T("Auto Content");
                }
            }

        /// <summary>
        /// Initializes a new instance of the <see cref="MoreMusicVideosCommandDefinition"/> class.
        /// </summary>
        private MoreMusicVideosCommandDefinition() : base()
            {
            }
        }
    }
