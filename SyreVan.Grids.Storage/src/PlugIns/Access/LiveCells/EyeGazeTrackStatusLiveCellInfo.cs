/*
 * Describes a live cell in the eye gaze access category that shows a track status description,
 * with translated texts, a fixed library symbol and symbolized previews. The constructor is
 * private, so callers share the single Instance.
 */
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Grids.Storage.PlugIns.Framework.SpecialCells;
using SyreVan.Symbols;
using SyreVan.Translation;

namespace SyreVan.Grids.Storage.PlugIns.Access.LiveCells
{
    public class EyeGazeTrackStatusLiveCellInfo : LiveCellInfoDefinitionBase
    {
        private EyeGazeTrackStatusLiveCellInfo() { }

        public static readonly EyeGazeTrackStatusLiveCellInfo Instance = new EyeGazeTrackStatusLiveCellInfo();

        public override bool SymbolizeCommandPreview => true;
        /// <summary>
        /// A new LibrarySymbol is built each time Image is read.
        /// </summary>
        public override ISymbol Image => new LibrarySymbol("[GRID3X]eg_track_status_description.wmf");

        public override string CellSubType => "Settings.TrackStatus";

        public override string DisplayName => StringTranslator.T("Track status description", "Live Cell Types");

        public override string ShortDescription => StringTranslator.T("Display the current track status description.", "Live Cell Types");

        public override string LongDescription => StringTranslator.T("Displays the current track status description. This describes what the eye gaze camera can currently see.\n\nIf feature is unavailable for the selected camera, cell is hidden.", "Live Cell Types");

        public override CommandCategory Category => CommandCategories.AccessEyeGaze;
    }
}
