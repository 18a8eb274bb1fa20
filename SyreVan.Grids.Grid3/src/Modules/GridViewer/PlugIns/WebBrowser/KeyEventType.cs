namespace SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.WebBrowser
{
  public enum KeyEventType
  {
    KeyDown,
    KeyUp,
    KeyDownUp,
    KeyDownCharUp,
    Char, //must use this when sending unicode char codes in xwalk
    KeyDownChar
  }
}
