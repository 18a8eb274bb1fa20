/*
 * Common base for special-cell definitions. Subclasses must supply the cell type, subtype, names,
 * descriptions and category, while the rest default to browser-visible, single-instance, sort
 * order 0, no image and no commands.
 */
using SyreVan.Grids.Storage.Grid3.Grids;
using System.Collections.Generic;
using System.Linq;
using SyreVan.Symbols;
using SyreVan.Grids.Storage.Grid3.Common;

namespace SyreVan.Grids.Storage.PlugIns.Framework.SpecialCells
{
	public abstract class SpecialCellInfoDefinitionBase : ISpecialCellInfoDefinition
	{
		public abstract CellType CellType { get; }

		public abstract string CellSubType { get; }

		public virtual bool IsDisplayedInBrowser => true;

		public virtual bool HasWideThumbnail => false;

		public virtual bool ThereCanOnlyBeOne => true;

		public abstract string DisplayName { get; }

		public abstract string ShortDescription { get; }

		public abstract string LongDescription { get; }

		public virtual int SortOrder => 0;

		public virtual ISymbol Image => null;

		public virtual IEnumerable<CommandDefinition> Commands => Enumerable.Empty<CommandDefinition>();

		public abstract CommandCategory Category { get; }
	}
}
