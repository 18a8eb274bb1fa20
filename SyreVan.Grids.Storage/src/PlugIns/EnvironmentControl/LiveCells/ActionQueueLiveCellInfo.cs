/*
 * Describes the environment control action queue as a live cell type: one shared instance supplies
 * its sub-type, translated name and descriptions, queue category, symbol and layout flags to the
 * code that lists and builds live cells.
 */
using System;
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Grids.Storage.Grid3.Palettes;
using SyreVan.Grids.Storage.PlugIns.Framework;
using SyreVan.Grids.Storage.PlugIns.Framework.SpecialCells;
using SyreVan.Symbols;
using SyreVan.Translation;

namespace SyreVan.Grids.Storage.PlugIns.EnvironmentControl.LiveCells
{
    /// <summary>
    ///     The environment control action queue live cell.
    /// </summary>
    public class ActionQueueLiveCellInfo : LiveCellInfoDefinitionBase
    {
        /// <summary>
        /// Created once when the type is initialised; the private constructor keeps this the only
        /// instance.
        /// </summary>
        public static readonly ActionQueueLiveCellInfo Instance = new ActionQueueLiveCellInfo();

        private ActionQueueLiveCellInfo()
        {
        }

        public override string CellSubType
        {
            // Uses the same string as EnvironmentControlConstants.EnvironmentControlLiveCellID.
            get { return "EnvironmentControl"; }
        }

        public override string DisplayName
        {
            get { return StringTranslator.T("Action queue", "Live Cell Types"); }
        }

        public override string ShortDescription
        {
            get { return StringTranslator.T("Displays a sequence of environment control actions.", "Live Cell Types"); }
        }

        public override string LongDescription
        {
            get { return StringTranslator.T("The action queue displays a sequence of environment control actions.  You can add actions to this list, and then send them in one go.", "Live Cell Types"); }
        }

        public override CommandCategory Category
        {
            get { return CommandCategories.EnvironmentControlQueue; }
        }

        public override ISymbol Image
        {
            // A new LibrarySymbol is created on every read, so each caller gets a separate object.
            get { return new LibrarySymbol("[GRID3X]ecu.wmf"); }
        }

        public override bool HasWideThumbnail
        {
            get { return true; }
        }

        public override int SortOrder
        {
            get { return -1; }
        }

        public override LiveCellType LiveCellType
        {
            get { return LiveCellType.Viewer; }
        }

        public override bool IsCaptionEditable
        {
            get
            {
                // The user cannot change the caption of a cell of this type.
                return false;
            }
        }
    }
}
