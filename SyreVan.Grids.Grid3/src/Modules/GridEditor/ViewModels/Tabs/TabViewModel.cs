using System.Collections.Generic;
using System.ComponentModel;
using System.Linq.Expressions;
using System.Windows.Input;
using SyreVan.ComponentModel;
using SyreVan.Grids.Grid3.Framework.Input;
using SyreVan.Grids.Grid3.Framework.UI;
using SyreVan.Grids.Grid3.Framework.UI.Commands;
using SyreVan.Grids.Grid3.Modules.GridEditor.EditActions;
using SyreVan.Grids.Grid3.Modules.GridViewer.ViewModels;
using SyreVan.Grids.Grid3.Modules.GridWindow.ViewModels;
using SyreVan.Services;

namespace SyreVan.Grids.Grid3.Modules.GridEditor.ViewModels.Tabs {
    /// <summary>Baseclass for the different tabs in the GridEditor window</summary>
    public abstract class TabViewModel : ViewModelBase {
        private ICommand _finishEditingCommand, _undoCommand;
        /// <summary>Baseclass for the different tabs in the GridEditor window</summary>
        public TabViewModel(GridEditorViewModelBase parentViewModel, GridEditingContext editingContext) {
            ParentViewModel = parentViewModel;
            AddDisposeAction(DetachGridPropertyChangedHandler);
            AddDisposableEventHandler(h => ParentViewModel.PropertyChanged += h, h => ParentViewModel.PropertyChanged -= h, OnParentViewModelPropertyChanged);
            AddDisposableEventHandler(h => ParentViewModel.SelectedCellsChanged += h, h => ParentViewModel.SelectedCellsChanged -= h, OnSelectedCellsChanged);
            EditingContext = editingContext;
            AttachGridPropertyChangedHandler();
        }
        #region Public Abstract Properties
        /// <summary>Gets the header of the TabViewModel.</summary>
        public abstract string Header { get; }
        /// <summary>Gets the keytip keys for the tab</summary>
        public abstract string KeyTipKeys { get; }
        #endregion
        #region Public Input Bindings
        /// <summary>Override this method to define input bindings for each tab respectively.</summary>
        public virtual IEnumerable<InputKeyBinding> GetInputBindings() {
            yield break;
        }
        #endregion
        #region Public Properties
        private bool _isEnabled = true;
        /// <summary>Gets whether the tab is enabled</summary>
        public bool IsEnabled {
            get { return _isEnabled; }
            set {
                _isEnabled = value;
                NotifyOfPropertyChange(() => IsEnabled);
            }
        }
        /// <summary>Gets the parent viewmodel of this TabViewModel</summary>
        protected GridEditorViewModelBase ParentViewModel { get; }
        /// <summary>Gets the GridSet of the GridEditorViewModelBase</summary>
        public GridSetViewModel GridSet { get { return ParentViewModel.GridSet; } }
        /// <summary>Gets a windowviewmodel of the GridSetViewModel that is being edited.</summary>
        public GridWindowViewModelBase Window { get { return ParentViewModel.Parent; } }
        /// <summary>Gets the <see cref="GridEditingContext"/>.</summary>
        protected GridEditingContext EditingContext { get; }
        #endregion
        #region Ribbon Groups
        private SettingsRibbonGroupBoxViewModel _settingsRibbonGroup;
        /// <summary>Gets the Settings group of the ribbon.</summary>
        public SettingsRibbonGroupBoxViewModel SettingsRibbonGroup { get => (_settingsRibbonGroup ??= AddDisposable(new SettingsRibbonGroupBoxViewModel(Window, (w, t) => ParentViewModel.ShowUserSettings(t)))); }
        #endregion
        #region Commands
        /// <summary>Gets the FinishEditing command.</summary>
        public ICommand FinishEditingCommand {
            get {
                return _finishEditingCommand ?? (_finishEditingCommand = new DelegateCommand(async () => {
                    var result = await ParentViewModel.RequestClose();
                    if (result == PlatformMessageBoxResult.Cancel) return;
                    if (result == PlatformMessageBoxResult.No) await ParentViewModel.DiscardChangesAndSwitchToViewer();
                    else await Window.SetActiveViewTypeAsync(ActiveViewType.Viewer, false);

                }));
            }
        }
        /// <summary>Gets the Undo command.</summary>
        public ICommand UndoCommand {
            get {
                return _undoCommand ?? (_undoCommand = CreateUndoCommand());
            }
        }
        /// <summary>Creates an <see cref="ICommand"/> to undo the last action.</summary>
        private ICommand CreateUndoCommand() {
            return new DelegateCommand(() => EditingContext.UndoLastAction(),
                                       () => EditingContext.HasActionsToUndo)
                                            .WithNotifier(EditingContext,
                                                          d => AddDisposable(d), 
                                                          x => x.HasActionsToUndo);
        }
        #endregion
        #region private methods
        private void OnParentViewModelPropertyChanged(object sender, PropertyChangedEventArgs args) {
            switch (args.PropertyName) {
                case nameof(GridEditorViewModelBase.Grid):
                    AttachGridPropertyChangedHandler();
                    break;
            }
        }

        private void AttachGridPropertyChangedHandler() {
            DetachGridPropertyChangedHandler();
            _observedGrid = ParentViewModel.Grid;
            if (_observedGrid!=null) _observedGrid.PropertyChanged+=OnGridPropertyChanged;
            AttachAdditionalGridEventHandlers(_observedGrid);
        }

        private void DetachGridPropertyChangedHandler() {
            if (_observedGrid == null) return;
            _observedGrid.PropertyChanged-=OnGridPropertyChanged;
            _observedGrid = null;
        }
        #endregion
        private GridViewModel _observedGrid = null;
        /// <summary>Override this method for write grid-specific attaching of event handlers.</summary>
        protected virtual void AttachAdditionalGridEventHandlers(GridViewModel newGrid) {}
        /// <summary>Handles the <see cref="GridViewModel.PropertyChanged"/> event.</summary>
        protected virtual void OnGridPropertyChanged(object sender, PropertyChangedEventArgs e) { }
        /// <summary>Handles the <see cref="GridEditorViewModelBase.SelectedCellsChanged"/> event.</summary>
        protected virtual void OnSelectedCellsChanged(object sender, System.EventArgs e) { }
    }
}
