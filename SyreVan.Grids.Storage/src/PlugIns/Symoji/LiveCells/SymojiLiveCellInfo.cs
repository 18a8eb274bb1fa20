/*
 * Describes the Symoji viewer live cell: a viewer-type cell with the Symoji.Animation sub type,
 * texts translated in the Live Cell Types context, a wide thumbnail and a caption users cannot
 * edit. It does not override Commands; instead its long description points users to the Symoji
 * action command, whose display name is read from that command's singleton each time the text is
 * built.
 */
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Grids.Storage.PlugIns.Framework;
using SyreVan.Grids.Storage.PlugIns.Framework.SpecialCells;
using SyreVan.Grids.Storage.PlugIns.Symoji.CommandDefinitions;
using SyreVan.Symbols;
using SyreVan.Translation;

namespace SyreVan.Grids.Storage.PlugIns.Symoji.LiveCells
{
    /// <summary>
    /// Defines the Symoji plugin live cell.
    /// </summary>
    public class SymojiLiveCellInfo : LiveCellInfoDefinitionBase
    {
        #region Singleton
        /// <summary>
        /// The singleton instance.
        /// </summary>
        public static readonly SymojiLiveCellInfo Instance = new SymojiLiveCellInfo();

        /// <summary>
        /// Private; the static Instance, made by a field initializer, is the only object.
        /// </summary>
        private SymojiLiveCellInfo()
        {
        }
        #endregion

        #region Members

        /// <see cref="LiveCellInfoDefinitionBase.CellSubType"/>
        public override string CellSubType => "Symoji.Animation";

        /// <see cref="LiveCellInfoDefinitionBase.DisplayName"/>
        public override string DisplayName => StringTranslator.T("Symoji viewer", "Live Cell Types");

        /// <see cref="LiveCellInfoDefinitionBase.ShortDescription"/>
        public override string ShortDescription => StringTranslator.T("Displays a symoji animation.", "Live Cell Types");

        /// <see cref="LiveCellInfoDefinitionBase.LongDescription"/>
        public override string LongDescription
        {
            // Built on every read, so it follows the current translation of both the template and
            // the command name.
            get
            {
                // Reading Instance creates the command singleton if it does not exist yet; the
                // variable holds that command.
                var dialog = AnimationActionCommandDefinition.Instance;
                // The template is translated first and the command name then replaces {0}; with a
                // display name of Symoji the text ends with Use the Symoji cell to display a
                // Symoji animation.
                return string.Format(StringTranslator.T("Displays a symoji animation.\n\nUse the {0} cell to display a Symoji animation", "Live Cell Types"), dialog.DisplayName);
            }
        }

        /// <see cref="LiveCellInfoDefinitionBase.Image"/>
        public override ISymbol Image => new LibrarySymbol("[GRID3X]symoji.wmf");


        /// <see cref="LiveCellInfoDefinitionBase.Category"/>
        public override CommandCategory Category => CommandCategories.Symoji;

        /// <see cref="LiveCellInfoDefinitionBase.HasWideThumbnail"/>
        public override bool HasWideThumbnail => true;


        /// <see cref="LiveCellInfoDefinitionBase.LiveCellType"/>
        public override LiveCellType LiveCellType => LiveCellType.Viewer;

        /// <see cref="LiveCellInfoDefinitionBase.IsCaptionEditable"/>
        public override bool IsCaptionEditable => false;
        #endregion
    }
}
