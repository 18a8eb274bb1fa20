/*
 * Holds the inputs handed to a live cell fabricator: language, the cell's content model, its text
 * processor, and its style and commands view models.
 */
using System.Globalization;
using SyreVan.Grids.Grid3.Framework.Util;
using SyreVan.Grids.Grid3.Modules.GridViewer.ViewModels.CellContentViewModels;
using SyreVan.Grids.Grid3.Modules.GridViewer.ViewModels.CellContentViewModels.Commands;
using SyreVan.Grids.Storage.Grid3.Grids;
using SyreVan.Text.TextProcessing;

namespace SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Framework
{
    public class LiveCellFabricationParameters
    {
        public string Language { get; set; }
        /// <summary>
        /// Computed from Language through GetSafeCultureInfo on every read, so it follows any later
        /// change to Language.
        /// </summary>
        public CultureInfo CultureInfo => LocaleNotFoundException.GetSafeCultureInfo(Language);
        public CellContentModel Model { get; set; }
        public TextProcessor TextProcessor { get; set; }
        public CellStyleContentViewModel Style { get; set; }
        public ICellCommandsContentViewModel Commands { get; set; }
    }
}
