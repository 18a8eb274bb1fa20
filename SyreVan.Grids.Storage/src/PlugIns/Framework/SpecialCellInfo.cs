/*
 * Describes the special cell kinds (workspace, auto-content and live cells) as read-only text
 * metadata plus a few settable display options. The base constructor stores its six arguments,
 * starts with an empty command list, turns browser display on, and gives workspace cells a wide
 * thumbnail. Each subclass passes its own fixed CellType to the base and turns an optional image
 * name into a LibrarySymbol by putting "[GRID3X]" in front of it. The auto-content kind also
 * derives its SortOrder from its page command's SortIndex.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Grids.Storage.Grid3.Grids;
using SyreVan.Grids.Storage.PlugIns.AutoContent;
using SyreVan.Symbols;

namespace SyreVan.Grids.Storage.PlugIns.Framework
{
    [Obsolete("To be removed")]
    public class SpecialCellInfo : ISpecialCellInfoDefinition
    {
        public CellType CellType { get; }

        public string CellSubType { get; }

        public string DisplayName { get; }

        public string ShortDescription { get; }

        public string LongDescription { get; }

        public CommandCategory Category { get; }

        public bool IsDisplayedInBrowser { get; set; }

        /// <summary>
        /// Fixed at true for every instance; it has no setter and is not virtual, so no subclass
        /// can change it.
        /// </summary>
        public bool ThereCanOnlyBeOne => true;

        public bool HasWideThumbnail { get; set; }

        public int SortOrder { get; set; }

        public ISymbol Image { get; set; }

        public IEnumerable<CommandDefinition> Commands { get; set; }

        public SpecialCellInfo(CellType cellType, string cellSubType, string displayName, string shortDescription, string longDescription, CommandCategory category)
        {
            CellType = cellType;
            CellSubType = cellSubType;
            DisplayName = displayName;
            ShortDescription = shortDescription;
            LongDescription = longDescription;
            Category = category;

            // Starts as an empty sequence so readers can enumerate Commands without a null check,
            // unless a caller later assigns null.
            Commands = Enumerable.Empty<CommandDefinition>();

            IsDisplayedInBrowser = true;

            // Only the workspace type gets a wide thumbnail here; other types keep false until a
            // caller sets it.
            if (cellType == CellType.Workspace)
            {
                HasWideThumbnail = true;
            }
        }
    }

    [Obsolete("To be removed")]
    public class WorkspaceCellInfo : SpecialCellInfo, IWorkspaceInfoDefinition
    {
        public string EditModeText { get; private set; }

        public WorkspaceCellInfo(string workspaceId, string displayName, string shortDescription, string longDescription, string image, CommandCategory category, string editModeText = null) : base(CellType.Workspace, workspaceId, displayName, shortDescription, longDescription, category)
        {
            EditModeText = editModeText;
            // A null image leaves Image null; otherwise a name such as "verb.wmf" becomes the
            // symbol reference "[GRID3X]verb.wmf".
            Image = image == null ? null : new LibrarySymbol("[GRID3X]" + image);
        }
    }

    [Obsolete("To be removed")]
    public class AutoContentCellInfo : SpecialCellInfo, IAutoContentInfoDefinition
    {
        public string CommandDescription { get; private set; }

        public AutoContentPageCommandDefinition PageCommandDefinition { get; private set; }

        public AutoContentIndexing Indexing { get; private set; }

        public AutoContentCellInfo(string cellSubType, string displayName, string shortDescription, string longDescription, string commandDescription, string image, CommandCategory category, AutoContentPageCommandDefinition pageCommandDefinition, AutoContentIndexing indexing = AutoContentIndexing.None) : base(CellType.AutoContent, cellSubType, displayName, shortDescription, longDescription, category)
        {
            if (pageCommandDefinition != null)
            {
                // Sort order sits one below the page command's index, so SortIndex 5 gives
                // SortOrder 4; without a page command SortOrder stays 0.
                SortOrder = pageCommandDefinition.SortIndex - 1;
            }
            Image = image == null ? null : new LibrarySymbol("[GRID3X]" + image);
            CommandDescription = commandDescription;
            PageCommandDefinition = pageCommandDefinition;
            Indexing = indexing;
        }
    }

    [Obsolete("To be removed")]
    public class LiveCellInfo : SpecialCellInfo, ILiveCellInfoDefinition
    {
        public LiveCellType LiveCellType { get; set; }

        public bool IsCaptionEditable { get; set; }

        public bool SymbolizeCommandPreview => false;

        /// <summary>
        /// Empty by default; virtual so a subclass can supply its own definitions.
        /// </summary>
        public virtual IEnumerable<ParameterDefinition> ParameterDefinitions => Enumerable.Empty<ParameterDefinition>();

        public LiveCellInfo(string cellSubType, string displayName, string shortDescription, string longDescription, string image, CommandCategory category) : base(CellType.LiveCell, cellSubType, displayName, shortDescription, longDescription, category)
        {
            // Every live cell starts as the Info kind; the setter lets callers change it
            // afterwards.
            LiveCellType = LiveCellType.Info;
            Image = image == null ? null : new LibrarySymbol("[GRID3X]" + image);
        }
    }
}
