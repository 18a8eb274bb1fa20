/*
 * CSS class names for chunk, word, spoken-word and hotspot highlighting. Because they are public
 * consts, their values are copied into calling assemblies at compile time.
 */
namespace SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.WebBrowser
{
  public static class HighlightCssClassNames
  {
    public const string ChunkHighlightClass      = "grid-highlight-chunk";
    public const string WordHighlightClass       = "grid-highlight-word";
    public const string WordSpokenHighlightClass = "grid-highlight-word-spoken";

    public const string HotSpotHighlightClass    = "grid-highlight-hotspot";
  }
}
