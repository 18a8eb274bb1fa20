/*
 * Base for sidebar panes, each of which supplies a display name.
 */
using SyreVan.ComponentModel;

namespace SyreVan.Grids.Grid3.Modules.GridEditor.ViewModels.Sidebar
{
    public abstract class SidebarViewModel : ViewModelBase
    {
        public abstract string Name { get; }
    }
}
