/*
 * Mutable set of inputs for a workspace fabricator: language, edit-mode text and banner, style,
 * writing-area activation and caption-and-image content.
 */
using System.Globalization;
using SyreVan.Grids.Grid3.Framework.Util;
using SyreVan.Grids.Grid3.Modules.GridViewer.ViewModels.CellContentViewModels;
using SyreVan.Grids.Grid3.Modules.GridViewer.ViewModels.CellContentViewModels.CaptionAndImage;
using SyreVan.Grids.Storage.Grid3.GridSetSettings;

namespace SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Framework
{
    public class WorkspaceFabricationParameters
    {
        public string Language { get; set; }
        public string EditModeText { get; set; }
        public string EditModeBanner { get; set; }
        /// <summary>
        /// Recomputed from Language on every read.
        /// </summary>
        public CultureInfo CultureInfo
        {
            get
            {
                return LocaleNotFoundException.GetSafeCultureInfo(Language);
            }
        }

        public CellStyleContentViewModel Style { get; set; }
        public WritingAreaActivation Activation { get; set; }
        public ICellCaptionAndImageContentViewModel Content { get; set; }
        /// <summary>
        /// Changes this instance and returns it, so calls can be chained. If banner is left out, it
        /// is set back to null rather than keeping its previous value.
        /// </summary>
        public WorkspaceFabricationParameters WithEditModeText(string text, string banner = null)
        {
            this.EditModeText = text;
            this.EditModeBanner = banner;
            return this;
        }
    }
}
