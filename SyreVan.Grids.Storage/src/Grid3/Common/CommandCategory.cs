/*
 * Describes a command category. The public constructor makes a top-level category, and the
 * internal one makes a child that links to its parent and inherits the parent's symbol.
 */
using Color = SyreVan.Common.Color;

namespace SyreVan.Grids.Storage.Grid3.Common
{
    public class CommandCategory
    {
        public string DisplayName { get; private set; }
        public string ID { get; private set; }
        public Color DefaultColour { get; set; }
        public string Symbol { get; private set; }
        public bool IsDisplayedInBrowser { get; private set; }
        public int SortOrder { get; internal set; }
        public CommandCategory Parent { get; private set; }

        public CommandCategory(string id, string displayName, Color color, string symbol, bool isDisplayedInBrowser = true)
        {
            DisplayName = displayName;
            ID = id;
            DefaultColour = color;
            Symbol = symbol;
            IsDisplayedInBrowser = isDisplayedInBrowser;
        }

        internal CommandCategory(CommandCategory parent, string id, string displayName, Color? color = null)
        {
            DisplayName = displayName;
            ID = id;
            // A child takes the parent's colour unless one is given and is always shown in the
            // browser; parent must not be null.
            DefaultColour = color ?? parent.DefaultColour;
            Symbol = parent.Symbol;
            IsDisplayedInBrowser = true;
            Parent = parent;
        }
    }
}
