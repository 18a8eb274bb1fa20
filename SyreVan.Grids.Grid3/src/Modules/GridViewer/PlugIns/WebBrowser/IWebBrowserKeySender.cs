/*
 * A key sender tied to a settable WebBrowserContainer that adds single virtual-key presses.
 */
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.ComputerControl;

namespace SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.WebBrowser
{
  public interface IWebBrowserKeySender : IKeySender
  {
    WebBrowserContainer WebBrowser { get; set; }

    void KeyPress(int virtualKeyCode);
  }
}
