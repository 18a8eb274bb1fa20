/*
 * Builds the Grid 3 scan-block audio descriptions from Grid 2 cues whose id is "blk" followed by
 * one digit. A null cue collection gives an empty result.
 */
using SyreVan.Grids.Storage.Grid2.Grids;
using SyreVan.Grids.Storage.Grid3.Grids;
using System.Linq;

namespace SyreVan.Grids.Storage.Conversion.Grid2ToGrid3.Grids
{
    public static class ScanBlockAudioDescriptionCollectionConverter
    {
        public static ScanBlockAudioDescriptionCollection Convert(CueCollection g2Cues)
        {
            if (g2Cues == null)
            {
                return new ScanBlockAudioDescriptionCollection();
            }

            // The id must be exactly four characters, and the digit check limits the block number
            // to 1 through 8. For example, "blk2" with text "Top" becomes block 2 with description
            // "Top".
            return new ScanBlockAudioDescriptionCollection(g2Cues
                .Where(c => !string.IsNullOrWhiteSpace(c.Text) && c.Id?.Length == 4 && c.Id.StartsWith("blk") && c.Id[3] > '0' && c.Id[3] < '9')
                .Select(c => new ScanBlockAudioDescription() { ScanBlock = int.Parse(c.Id.Substring(3)), AudioDescription = c.Text }));
        }
    }
}
