/*
 * Handles a Grid2 environment control receiver command through ObsoleteG2CommandConverter and
 * derives a Grid3 auto-content subtype from it.
 */
using SyreVan.Grids.Storage.Grid2.Common;

namespace SyreVan.Grids.Storage.Conversion.Grid2ToGrid3.Common.CommandConverters
{
    public class EnvironmentControlReceiverCommandConverter : ObsoleteG2CommandConverter
    {
        public EnvironmentControlReceiverCommandConverter(string g2CommandId) : base(g2CommandId)
        {
        }

        public static string GetAutoContentSubType(Command g2Command)
        {
            // "Television:power" gives "EnvironmentControl.Television", and a value without a
            // colon is used whole. Command here is the Grid2 type.
            return "EnvironmentControl." + g2Command.Parameters[1].Value.Split(':').FirstOrDefault();
        }
    }
}
