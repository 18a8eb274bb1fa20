using SyreVan.Grids.Storage.PlugIns.Miscellaneous;
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Grids.Storage.PlugIns.MediaPlayer;


namespace SyreVan.Grids.Storage.PlugIns.MediaPlayer.CommandDefinitions
{
    /// <summary>
    /// Defines the "Volume down" command.
    /// </summary>
    public class DecreaseVolumeCommandDefinition : CommandDefinition
    {
        private static DecreaseVolumeCommandDefinition? _instance;

        /// <summary>
        /// Gets the command definition singleton.
        /// </summary>
        public static DecreaseVolumeCommandDefinition Instance
        {
            get
            {
                return _instance ?? (_instance = new DecreaseVolumeCommandDefinition());
            }
        }

        /// <summary>
        /// Gets the ID for the command.
        /// </summary>
        public override string ID
        {
            get
            {
                return MusicVideoConstants.VolumeDownCommandId;
            }
        }

        /// <summary>
        /// Gets whether command should appear in labels and commands bar.
        /// </summary>
        public override bool IsDisplayedInBrowser
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Gets the string that can be used by the UI to identify this <see cref="CommandDefinition"/> when it is displayed to the user.
        /// </summary>
        public override string DisplayName
        {
            get { return "Quieter".T("Media Player"); }
        }

        /// <summary>
        /// Gets a short but descriptive string that describes the command in more detail, specifically for <see cref="CommandCategory"/> displays.
        /// </summary>
        public override string DisplayShortDescription
        {
            // Delegate to description.
            get { return DisplayDescription; }
        }

        /// <summary>
        /// Gets an describing this command definition.
        /// </summary>
        public override string DisplayDescription
        {
            get { return "Reduce the volume of the Music/video cell by 10%.".T("Media Player"); }
        }

        /// <summary>
        /// Gets whether a command can be included in an auto-repeat group or button.
        /// </summary>
        public override bool IsValidAutoRepeatCommand
        {
            get { return true; }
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
        /// Gets the type of execution for this command based on the specified parameters.
        /// </summary>
        /// <param name="parameters">A <see cref="SyreVan.Grids.Storage.Grid3.Common.ParameterDictionary"/>.</param>
        /// <returns>The <see cref="CommandExecutionType"/> for the command.</returns>
        public override CommandExecutionType GetExecutionType(ParameterDictionary parameters)
        {
            return CommandExecutionType.Asynchronous;
        }

        /// <summary>
        /// Gets a zero-based number indicating the sort order of the command.
        /// </summary>
        public override int SortIndex
        {
            get { return 23; }
        }

        /// <summary>
        /// Gets the symbols associated with the specified language that are integral to the correct execution of this command definition.
        /// </summary>
        /// <param name="language">The language.</param>
        /// <returns>A <c>IEnumerable&lt;<see cref="Symbols.LibrarySymbol"/>&gt;</c> instance, that may or may not contain any elements, but will never be <b>null</b>.</returns>
        protected sealed override IEnumerable<string> GetSymbolReferences(string language)
        {
            yield return "music_minus.wmf";
            yield return "subtract.wmf";
        }

        private DecreaseVolumeCommandDefinition() : base()
        {
        }
    }
}
