/*
 * Source with no items, built when no plug-in supplies an auto-content type; its cell info is an
 * empty definition named after that type in the Grid3 command category. It is always visible, so
 * its cells still show even with nothing in them.
 */
using System.Collections.Generic;
using System.Linq;
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Grids.Storage.Grid3.Styles;
using SyreVan.Grids.Storage.PlugIns.Framework.SpecialCells;

namespace SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.AutoContent
{
    public class UnknownAutoContentSource : AutoContentSource
    {
        public UnknownAutoContentSource(string autoContentType)
        {
            _cellInfo = AutoContentInfoDefinitionBase.CreateEmpty(autoContentType, CommandCategories.Grid3);
        }

        public override AutoContentInfoDefinitionBase CellInfo => _cellInfo;
        private readonly AutoContentInfoDefinitionBase _cellInfo;

        public override IEnumerable<CellContentBase> GetItems(out CellContentBase optionalLastPageItem)
        {
            optionalLastPageItem = null;
            return Enumerable.Empty<CellContentBase>();
        }

        public override bool AlwaysVisible => true;
    }
}
