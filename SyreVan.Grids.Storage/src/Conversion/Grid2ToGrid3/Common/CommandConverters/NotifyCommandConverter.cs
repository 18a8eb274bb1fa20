/*
 * Maps the Grid 2 "postinfo" command to the Grid 3 "Settings.Notify" command by ID alone, through
 * SimpleCommandConverter.
 */
using System.Collections.Generic;

namespace SyreVan.Grids.Storage.Conversion.Grid2ToGrid3.Common.CommandConverters
{
    internal partial class NotifyCommandConverter : SimpleCommandConverter
    {
        /// <summary>
        /// Any Grid 2 ID passed in maps to Settings.Notify, whatever the argument is.
        /// </summary>
        protected override string ConvertId(string g2CommandId)
        {
            return "Settings.Notify";
        }

        /// <summary>
        /// Conversion back returns null for any Grid 3 ID.
        /// </summary>
        protected override string ConvertIdBack(string g3CommandId)
        {
            return null;
        }

        public override IEnumerable<string> G2CommandIds { get { yield return "postinfo"; } }
        public override IEnumerable<string> G3CommandIds { get { yield return "Settings.Notify"; } }
    }
}
