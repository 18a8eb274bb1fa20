using SyreVan.Grids.Input.Targets;
using SyreVan.Grids.Storage.Grid3.UserLanguageSettings;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.ComputerControl;

namespace SyreVan.Grids.Grid3.Modules.Windows.Notifications.ViewModels
{
    /// <summary>
    /// The window of an accessible popup: its content's cells are the targets the user's access method selects,
    /// and the window closes when the content says a selection answers it.
    /// </summary>
    public class AccessiblePopupViewModel : AccessiblePopupViewModelBase
    {
        public AccessiblePopupViewModel(PopupContentViewModelBase content, UserLanguage language, IRestStateService restStateService, IComputerControlImplementation computerControl)
            : base(content, language, restStateService, computerControl)
        {
        }
    }
}
