/*
 * Describes the "Animation" live cell type: a viewer with a wide thumbnail and a caption that
 * cannot be edited. Its long description names the animation action command so users know how to
 * drive the cell.
 */
using SyreVan.Translation;
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Grids.Storage.PlugIns.AutoContent;
using SyreVan.Grids.Storage.PlugIns.Framework;
using SyreVan.Grids.Storage.PlugIns.Framework.SpecialCells;
using SyreVan.Grids.Storage.PlugIns.InteractiveLearning.CommandDefinitions;
using SyreVan.Symbols;
using System;

namespace SyreVan.Grids.Storage.PlugIns.InteractiveLearning.LiveCells
{
	public class AnimationLiveCellInfo : LiveCellInfoDefinitionBase
	{
		/// <summary>
		/// Created eagerly when the class is first used, unlike the lazily built command
		/// singletons.
		/// </summary>
		public static readonly AnimationLiveCellInfo Instance = new AnimationLiveCellInfo();

		private AnimationLiveCellInfo() { }

		public override String CellSubType => "Animation";

		public override String DisplayName => "Animation cell".T( "Live Cell Types");

		public override String ShortDescription => "Displays an interactive learning animation.".T( "Live Cell Types");

		public override String LongDescription
		{
			get
			{
				// The template is translated before formatting, so translations must keep {0}; it
				// is filled with the action command's translated display name, for example
				// "Animation action".
				return string.Format("Displays an interactive learning animation.\n\nUse the {0} command to interact with the animation".T("Live Cell Types"),
					AnimationActionCommandDefinition.Instance.DisplayName);
			}
		}

		public override CommandCategory Category => CommandCategories.InteractiveLearning;

		/// <summary>
		/// A new symbol object is built on each read.
		/// </summary>
		public override ISymbol Image => new LibrarySymbol("[GRID3X]apple.wmf");

		public override LiveCellType LiveCellType => LiveCellType.Viewer;

		public override Boolean HasWideThumbnail => true;

		public override Boolean IsCaptionEditable => false;
	}
}
