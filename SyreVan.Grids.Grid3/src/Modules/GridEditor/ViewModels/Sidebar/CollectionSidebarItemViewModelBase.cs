/*
 * Holds an open or collapsed flag for a sidebar item and raises a change notification only when
 * the value actually changes.
 */
using SyreVan.ComponentModel;

namespace SyreVan.Grids.Grid3.Modules.GridEditor.ViewModels.Sidebar {
    public abstract class CollectionSidebarItemViewModelBase : ViewModelBase {
        private bool _isOpen;
        public bool IsOpen {
            get {
                return _isOpen;
            }
            set {
                if (_isOpen != value) {
                    _isOpen = value;
                    NotifyOfPropertyChange("IsOpen");
                }
            }
        }
    }
}
