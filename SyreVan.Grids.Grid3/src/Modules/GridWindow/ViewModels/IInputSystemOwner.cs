/*
 * Both refresh arguments are optional: sender defaults to null and pauseBeforeDwells defaults to
 * false.
 */
namespace SyreVan.Grids.Grid3.Modules.GridWindow.ViewModels
{
  public interface IInputSystemOwner
  {
    void RefreshInputSystem(object sender = null, bool pauseBeforeDwells = false);
  }
}
