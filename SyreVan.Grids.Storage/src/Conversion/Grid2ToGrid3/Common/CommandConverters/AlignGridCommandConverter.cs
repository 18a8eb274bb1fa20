/*
 * Maps "grid.align" to ComputerControl.AlignGridWindow. The base class creates the Grid 3 command,
 * and this class only translates the two numeric Grid 2 parameters into horizontal and vertical
 * alignment through the lookup tables.
 */
using SyreVan.Grids.Storage.Grid2.Common;
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Grids.Storage.PlugIns.ComputerControl;
using Command = SyreVan.Grids.Storage.Grid3.Common.Command;

namespace SyreVan.Grids.Storage.Conversion.Grid2ToGrid3.Common.CommandConverters
{
    internal class AlignGridCommandConverter : SingleCommandConverter
    {
        public AlignGridCommandConverter()
            : base("grid.align", "ComputerControl.AlignGridWindow", false)
        {
        }

        /// <summary>
        /// The table maps Grid 2 parameter text to alignment: "0" NoChange, "1" Left, "2" Centre,
        /// "3" Right. The vertical table is the same, with Top and Bottom.
        /// </summary>
        private static Dictionary<string, Storage.Common.HorizontalAlignment> _horizontalAlignmentParameters = new[]
		{
			new { g2 = "0", g3 = Storage.Common.HorizontalAlignment.NoChange },
            new { g2 = "1", g3 = Storage.Common.HorizontalAlignment.Left },
            new { g2 = "2", g3 = Storage.Common.HorizontalAlignment.Centre },
            new { g2 = "3", g3 = Storage.Common.HorizontalAlignment.Right },
        }.ToDictionary(x => x.g2, x => x.g3);

		private static Dictionary<string, Storage.Common.VerticalAlignment> _verticalAlignmentParameters = new[]
		{
			new { g2 = "0", g3 = Storage.Common.VerticalAlignment.NoChange },
            new { g2 = "1", g3 = Storage.Common.VerticalAlignment.Top },
            new { g2 = "2", g3 = Storage.Common.VerticalAlignment.Centre },
            new { g2 = "3", g3 = Storage.Common.VerticalAlignment.Bottom },
        }.ToDictionary(x => x.g2, x => x.g3);

        /// <summary>
        /// Assumes keys 1 and 2 exist, since the indexers are used without a check. For example,
        /// parameters {1:"2", 2:"3"} set Centre horizontally and Bottom vertically. A value outside
        /// "0" to "3", such as "4", leaves that alignment unset.
        /// </summary>
        protected override void ConvertParameters(IReadOnlyDictionary<int, CommandParameter> g2CommandParameters, CommandConversionContext context, Command g3Command)
        {
			if (_horizontalAlignmentParameters.ContainsKey(g2CommandParameters[1].Value))
			{
				AlignmentCommandDefinition.SetHorizontalAlignment(g3Command.Parameters, _horizontalAlignmentParameters[g2CommandParameters[1].Value]);
			}

			if (_verticalAlignmentParameters.ContainsKey(g2CommandParameters[2].Value))
			{
				AlignmentCommandDefinition.SetVerticalAlignment(g3Command.Parameters, _verticalAlignmentParameters[g2CommandParameters[2].Value]);
			}
        }
    }
}
