/*
 * Converts between one fixed Grid 2 id and one fixed Grid 3 id given to the constructor; both id
 * lists hold just that id and are sealed. Converting back is off unless supportConvertBack is
 * true, in which case ConvertIdBack returns the Grid 2 id for any Grid 3 id passed in.
 */
using System.Collections.Generic;
using G3CommandDefinition = SyreVan.Grids.Storage.Grid3.Common.CommandDefinition;

namespace SyreVan.Grids.Storage.Conversion.Grid2ToGrid3.Common.CommandConverters
{
    public class SingleCommandConverter : SimpleCommandConverter
    {
        private readonly string _g2CommandId;
        private readonly string _g3CommandId;
        private readonly bool _supportConvertBack;

        /// <summary>
        /// The incoming id is not checked; every call gets the configured Grid 3 id.
        /// </summary>
        protected override string ConvertId(string g2CommandId)
        {
            return _g3CommandId;
        }

        protected override string ConvertIdBack(string g3CommandId)
        {
            if (!_supportConvertBack)
            {
                return null;
            }

            return _g2CommandId;
        }

        sealed public override IEnumerable<string> G2CommandIds
        {
            get
            {
                yield return _g2CommandId;
            }
        }

        sealed public override IEnumerable<string> G3CommandIds
        {
            get
            {
                yield return _g3CommandId;
            }
        }

        public SingleCommandConverter(string g2CommandId, string g3CommandId, bool supportConvertBack = false, bool reportError = true, bool acceptsGridCells = true)
        {
            _g2CommandId = g2CommandId;
            _g3CommandId = g3CommandId;
            _supportConvertBack = supportConvertBack;
        }

    }
}
