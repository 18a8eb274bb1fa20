/*
 * Describes auto-content special cells and offers two ready-made implementations.
 * AutoContentInfoBasic holds every descriptive value passed to it, while AutoContentInfoEmpty
 * keeps only a subtype and category and reports null for the rest. Callers build them through the
 * CreateBasic and CreateEmpty factories, and sorting is derived from the linked page command.
 */
using SyreVan.Grids.Storage.Grid3.Grids;
using SyreVan.Symbols;
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Grids.Storage.PlugIns.AutoContent;

namespace SyreVan.Grids.Storage.PlugIns.Framework.SpecialCells
{
	public abstract class AutoContentInfoDefinitionBase : SpecialCellInfoDefinitionBase, IAutoContentInfoDefinition
	{
		public static AutoContentInfoDefinitionBase CreateBasic(string cellSubType, string displayName, string shortDescription, string longDescription,
			string commandDescription, string image, CommandCategory category, AutoContentPageCommandDefinition pageCommandDefinition)
		{
			return new AutoContentInfoBasic(cellSubType, displayName, shortDescription, longDescription, commandDescription, image, category, pageCommandDefinition);
		}

		public static AutoContentInfoDefinitionBase CreateEmpty(string cellSubType, CommandCategory category)
		{
			return new AutoContentInfoEmpty(cellSubType, category);
		}

		public override CellType CellType => CellType.AutoContent;

		/// <summary>
		/// Has no setter and is not overridden here, so it reads as the default of its type unless
		/// a subclass overrides it.
		/// </summary>
		public virtual AutoContentIndexing Indexing { get; }

		/// <summary>
		/// Subtracts one from the page command's SortIndex and falls back to zero when there is no
		/// page command. A SortIndex of 3 gives 2, and a null PageCommandDefinition, as in
		/// AutoContentInfoEmpty, gives 0.
		/// </summary>
		public override int SortOrder => (this.PageCommandDefinition?.SortIndex - 1) ?? 0;

		internal class AutoContentInfoBasic : AutoContentInfoDefinitionBase
		{
			public AutoContentInfoBasic(string cellSubType, string displayName, string shortDescription, string longDescription, string commandDescription, string imageText, CommandCategory category, AutoContentPageCommandDefinition pageCommandDefinition)
			{
				this.CellSubType = cellSubType;
				this.DisplayName = displayName;
				this.ShortDescription = shortDescription;
				this.LongDescription = longDescription;
				this.CommandDescription = commandDescription;
				// A null image text leaves Image null; otherwise the text is prefixed with
				// "[GRID3X]" to form a library symbol.
				this.Image = imageText == null ? null : new LibrarySymbol("[GRID3X]" + imageText);
				this.Category = category;
				this.PageCommandDefinition = pageCommandDefinition;
			}

			public override string CellSubType { get; }
			public override string DisplayName { get; }
			public override string ShortDescription { get; }
			public override string LongDescription { get; }
			public override string CommandDescription { get; }
			public override ISymbol Image { get; }
			public override CommandCategory Category { get; }
			public override AutoContentPageCommandDefinition PageCommandDefinition { get; }
		}

		public class AutoContentInfoEmpty : AutoContentInfoDefinitionBase
		{
			/// <summary>
			/// The constructor is internal, so outside code obtains empty instances only through
			/// CreateEmpty.
			/// </summary>
			internal AutoContentInfoEmpty(string cellSubType, CommandCategory category)
			{
				this.CellSubType = cellSubType;
				this.Category = category;
			}

			public override string CellSubType { get; }
			public override string DisplayName => null;
			public override string ShortDescription => null;
			public override string LongDescription => null;
			public override CommandCategory Category { get; }
			public override string CommandDescription => null;
			public override AutoContentPageCommandDefinition PageCommandDefinition => null;
		}

		public abstract AutoContentPageCommandDefinition PageCommandDefinition { get; }

		public abstract string CommandDescription { get; }
	}
}
