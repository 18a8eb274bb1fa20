/*
 * Plain view model for a backstage button, holding its display name, key tip and bound command.
 */
using SyreVan.Grids.Grid3.Framework.UI;
using SyreVan.Grids.Grid3.Framework.UI.Commands;
using System.Windows.Input;

namespace SyreVan.Grids.Grid3.Modules.GridEditor.ViewModels.Tabs
{
    public class BackstageButtonViewModel
    {
        public string Name { get; set; }
        public string KeyTip { get; set; }
        public ICommand Command { get; set; }


    }
}
