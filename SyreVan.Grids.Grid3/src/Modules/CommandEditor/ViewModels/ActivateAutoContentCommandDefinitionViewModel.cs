/*
 * Wraps an auto-content definition as a read-only command sidebar entry. It copies the display
 * name, command description, category view model, image and requirement once in the constructor,
 * so later reads never go back to the source definition.
 */
using SyreVan.ComponentModel;
using SyreVan.Grids.Grid3.Modules.GridViewer.ViewModels;
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Grids.Storage.PlugIns.Framework;
using SyreVan.Symbols;

namespace SyreVan.Grids.Grid3.Modules.CommandEditor.ViewModels
{
    public class ActivateAutoContentCommandDefinitionViewModel : ViewModelBase, ICommandSidebarDefinitionViewModel
    {
        #region Fields

        private readonly string _name;
        private readonly CommandCategoryViewModel _category;
        private readonly ISymbol _image;
        private readonly string _shortDescription;
        private readonly CommandRequirement _requirement;

        #endregion

        #region Properties

        public string Name => _name;

        public string ShortDescription => _shortDescription;

        public CommandCategoryViewModel Category => _category;

        public ISymbol Image => _image;

        public CommandRequirement Requirement => _requirement;

        #endregion

        public ActivateAutoContentCommandDefinitionViewModel(IAutoContentInfoDefinition autoContentInfo)
        {
            _name = autoContentInfo.DisplayName;
            _shortDescription = autoContentInfo.CommandDescription;
            _category = CommandCategoryViewModel.GetViewModel(autoContentInfo.Category);
            _image = autoContentInfo.Image;
            // When the auto content has no page command definition, the requirement falls back to
            // CommandRequirement.None instead of null.
            _requirement = autoContentInfo.PageCommandDefinition?.Requirement ?? CommandRequirement.None;
        }
    }
}
