/*
 * Sidebar pane with a fixed name and an information text; setting the text raises change
 * notification, and so does the assignment in the constructor.
 */
using SyreVan.Grids.Grid3.Modules.GridEditor.ViewModels.Modal;

namespace SyreVan.Grids.Grid3.Modules.GridEditor.ViewModels.Sidebar
{
    public class InfoSidebarViewModel : SidebarViewModel
    {
        private string _information;

        public override string Name { get; }

        public string Information
        {
            get { return _information; }
            set
            {
                _information = value;
                NotifyOfPropertyChange("Information");
            }
        }

        public InfoSidebarViewModel(string name, string information)
        {
            Name = name;
            Information = information;
        }
    }
}
