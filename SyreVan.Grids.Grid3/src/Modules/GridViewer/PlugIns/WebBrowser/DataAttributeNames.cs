namespace SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.WebBrowser
{
  // these are html dataset names (which append "data-" so we can following any rules about unrecognized
  // attributes from a XML style spec
  internal static class DataAttributeNames
  {
    public const string CssPropertyOriginal = "sensory-css-temp-";
    public const string Generated           = "grid-generated";
    public const string ReadingMode         = "grid-reading-mode";
    public const string Word                = "grid-word";
    public const string CurrentWord         = "grid-current-word";
    public const string Chunk               = "grid-chunk";
    public const string CurrentChunk        = "grid-current-chunk";

    public const string HotSpot             = "sensory-hotspot";
    public const string CurrentHotSpot      = "sensory-current-hotspot";

    public const string CurrentSpokenWord   = "sensory-current-spoken-word";
  }
}
