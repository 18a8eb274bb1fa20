using System;
using SyreVan.ComponentModel;
using SyreVan.Grids.Grid3.Modules.GridEditor.ViewModels;

namespace SyreVan.Grids.Grid3.Modules.CommandEditor.ViewModels.CommandParameterEditors
{
    public class EditActionCreatedEventArgs : EventArgs
    {
        public Modules.GridEditor.EditActions.EditAction<SyreVan.Grids.Grid3.Modules.GridViewer.ViewModels.IGridViewModel> EditAction { get; set; }
    }

    public abstract class CommandParameterEditorViewModelBase : ViewModelBase
    {
        public event EventHandler<EditActionCreatedEventArgs> EditActionCreated;

        protected void RaiseEditActionCreated(EditActionCreatedEventArgs args)
        {
            if (EditActionCreated != null)
                EditActionCreated(this, args);
        }

        /// <summary>
        /// Sometimes an editor will act upon a command parameter that belongs to something in a different context (some editors act on a gridCell, a Plug-In, etc...).
        /// When that's the case, this property should be set to the editor that is active at the moment.
        /// </summary>
        public GridEditorViewModelBase Editor { get; set; }

        #region IsVisible

        public bool IsVisible
        {
            get
            {
                return _isVisible;
            }
            set
            {
                _isVisible = value;
                NotifyOfPropertyChange("IsVisible");
            }
        }

        private bool _isVisible = true;

        #endregion

    }
}
