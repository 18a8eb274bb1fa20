/*
 * Wraps a command category for display, exposing its display name, its default colour and its
 * position in CommandCategories.All as a sort order. GetViewModel caches one view model per
 * category in a static dictionary, so repeated calls for the same category return the same
 * instance.
 */
using SyreVan.Collections.Generic;
using SyreVan.ComponentModel;
using SyreVan.Grids.Storage.Grid3.Common;
using System.Collections.Generic;
using System.Linq;

namespace SyreVan.Grids.Grid3.Modules.GridViewer.ViewModels
{
    public class CommandCategoryViewModel : ViewModelBase
    {
        private CommandCategoryViewModel(CommandCategory model)
        {
            _model = model;
            // The sort order is the category's index in CommandCategories.All, or -1 if the
            // category is not in that list.
            _sortOrder = CommandCategories.All.ToList().IndexOf(_model);
        }

        private readonly CommandCategory _model;
        public CommandCategory Model
        {
            get { return _model; }
        }


        public string Name
        {
            get { return _model.DisplayName; }
        }

        public SyreVan.Common.Color Color
        {
            get { return _model.DefaultColour; }
        }

        private readonly int _sortOrder;
        public int SortOrder
        {
            get { return _sortOrder; }
        }

        private static readonly Dictionary<CommandCategory, CommandCategoryViewModel> _viewModels = new Dictionary<CommandCategory, CommandCategoryViewModel>();
        public static CommandCategoryViewModel GetViewModel(CommandCategory model)
        {
            // Cached instances are never removed, and the private constructor makes this the only
            // way to get one.
            if (!_viewModels.ContainsKey(model))
                _viewModels.Add(model, new CommandCategoryViewModel(model));
            return _viewModels[model];
        }
    }
}
