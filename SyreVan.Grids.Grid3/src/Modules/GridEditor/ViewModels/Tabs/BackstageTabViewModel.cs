/*
 * Backs the grid editor's "Grid Set" backstage tab. It exposes four buttons (new grid, add from
 * another grid set, save, export), each bound to a command that is created on first access and
 * then cached. Saving and discarding are handed to the parent view model. New-grid and copy
 * commands run through EditActionCommand, which returns an edit action, or an empty
 * GridEditActionGroup when the dialog is cancelled. Export saves first, then shows a save dialog
 * and copies the stored grid set entry, prompting to retry on failure. Opening the tab refreshes
 * the embedded grids list.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using SyreVan.Annotations;
using SyreVan.Grids.Grid3.Framework;
using SyreVan.Grids.Grid3.Framework.ErrorHandling;
using SyreVan.Grids.Grid3.Framework.Input;
using SyreVan.Grids.Grid3.Framework.Input.Handlers;
using SyreVan.Grids.Grid3.Framework.Persistence;
using SyreVan.Grids.Grid3.Framework.Services;
using SyreVan.Grids.Grid3.Framework.UI;
using SyreVan.Grids.Grid3.Framework.UI.Commands;
using SyreVan.Grids.Grid3.Modules.GridEditor.EditActions;
using SyreVan.Grids.Grid3.Modules.Windows.Framework;
using SyreVan.Grids.Grid3.Modules.Windows.Framework.Services;
using SyreVan.Grids.Grid3.Modules.Windows.Framework.ViewModels;
using SyreVan.Grids.Grid3.Modules.Windows.Grid.ViewModels;
using SyreVan.Grids.Grid3.Modules.Windows.Symbol.ViewModels;
using SyreVan.Grids.Storage;
using SyreVan.Grids.Storage.Grid3.Actions;
using SyreVan.Grids.Storage.Grid3.Grids;
using SyreVan.Grids.Storage.Grid3.GridSetAttributes.Home;
using SyreVan.Grids.Storage.PlugIns.Speech;
using SyreVan.IO.Memory;
using SyreVan.Services;
using SyreVan.Services.Logging;
using SyreVan.Translation;

namespace SyreVan.Grids.Grid3.Modules.GridEditor.ViewModels.Tabs
{
    public class BackstageTabViewModel : TabViewModel
    {
        /// <summary>
        /// Kept so that each EditActionCommand built below receives the same editing context that
        /// the base class was given.
        /// </summary>
        private readonly GridEditingContext _editingContext;
        private bool _isOpen;

        public BackstageGridsViewModel GridsViewModel { get; private set; }

        public override string Header
        {
            get { return StringTranslator.T("Grid Set", "Grid Editor"); }
        }

        public override string KeyTipKeys
        {
            get { return StringTranslator.T("F", "Grid Editor KeyTips"); }
        }

        /// <summary>
        /// Filled once in the constructor. The Items setter discards any assignment, so the set of
        /// buttons cannot change after construction.
        /// </summary>
        private List<BackstageButtonViewModel> _items;
        public IEnumerable<BackstageButtonViewModel> Items
        {
            get
            {
                return _items;
            }
            set {}
        }

        public bool IsOpen {
            get { return _isOpen; }
            // Setting true runs GridsViewModel.Search(true) before notifying, so the list is
            // refreshed every time the tab opens. Setting false only notifies. The notification is
            // raised even when the value does not change.
            set
            {
                _isOpen = value;
                if (value)
                {
                    GridsViewModel.Search(true);
                }

                NotifyOfPropertyChange(nameof(IsOpen));
            }
        }

        public ICommand OpenGridCommand
        {
            // Forwards to the embedded grids list, which the constructor creates before anything
            // can read this property.
            get { return GridsViewModel.OpenGridCommand; }
        }
        

        private IAsyncCommand _saveCommand;
        public IAsyncCommand SaveCommand
        {
            get
            {
                // CanExecute always returns true. This passes true to TrySaveGridSet, whereas
                // export passes false.
                return _saveCommand ?? (_saveCommand = new AsyncDelegateCommand(async () =>
                {
                    await ParentViewModel.TrySaveGridSet(true);
                }, () => true));
            }
        }

        private ICommand _exportCommand;

        public ICommand ExportCommand
        {
            get
            {
                return _exportCommand ?? (_exportCommand = new AsyncDelegateCommand<object>(async (p) =>
                {
                    // The confirmation appears only on Windows when there are unsaved changes, and
                    // any answer other than Yes cancels the export. On other platforms the save
                    // goes ahead without asking.
                    if (PlatformUtility.PlatformType == PlatformType.Windows && EditingContext.HasUnsavedChanges)
                    {
                        var saveBeforeExportResult = await MessageBoxUtility.ShowAsync(StringTranslator.T("Your changes to this grid set will be saved. Would you like to continue?", "Grid Editor"), null, PlatformMessageBoxButton.YesNo, PlatformMessageBoxResult.No, null);
                        if (saveBeforeExportResult != PlatformMessageBoxResult.Yes)
                        {
                            return;
                        }
                    }

                    // The export copies the stored entry rather than the in-memory edits. A failed
                    // or refused save therefore stops here, so that stale content is not exported.
                    if (!await ParentViewModel.TrySaveGridSet(false))
                    {
                        return;
                    }

                    // The dialog is filtered to the grid set's storage extension and suggests its
                    // display name. The command parameter p is passed through, and the callback
                    // returns the outcome of the retry wrapper.
                    await ServiceContainer.GlobalInstance.GetService<IWindowManager>().ShowSaveFileDialog(Window, async (path) =>
                    {
                        // Exceptions rethrown by ExportGridSetAsync reach this wrapper, which
                        // shows the retry prompt.
                        return await PersisterExceptionHandler.TryActionWithRetry(() =>
                            {
                                ExportGridSetAsync(path);
                            }, StringTranslator.T("Failed to export this grid set. Would you like to try again?", "Grid Editor Prompts"), null);
                    }, new FileExtensionInfo[] { GridSet.StorageGridSet.FileExtension }, GridSet.DisplayName, StringTranslator.T("Grid Set Files", "Grid Editor"), p);
                }));
            }
        }

        /// <summary>
        /// Runs synchronously: it reads the saved grid set entry and writes it under the chosen
        /// folder, then closes the file tab.
        /// </summary>
        private void ExportGridSetAsync(string path)
        {
            try
            {
                string sourceFolderPath = Path.GetDirectoryName(path);
                // The extension comes from GridSet.Name, not from the chosen path. For example,
                // path "C:\Out\MySet.x" with Name "Home.gridset" writes "MySet.gridset" into
                // "C:\Out".
                string sourceFileName = Path.GetFileNameWithoutExtension(path) + Path.GetExtension(GridSet.Name);

                // Both the input stream and the folder are disposed when the block exits,
                // including when the write throws.
                using (Stream input = GridApp.UserGridSets.GetGridSetEntry(GridSet.Name).Read())
                using (var folder = GridApp.DataStore.GetFolder(sourceFolderPath, false, IO.ArchiveMode.Write))
                {
                    folder.WriteEntry(input, sourceFileName);
                }

                // Reached only after a successful write, so the tab stays open while a retry is
                // offered.
                ParentViewModel.FileTab.IsOpen = false;
            }
            catch (Exception ex)
            {
                // Logs the error and rethrows, so the caller's retry wrapper still sees the
                // failure.
                Logger.Instance.ErrorFormat("Error exporting grid set: {0}", ex);
                throw;
            }
        }

        public BackstageTabViewModel(GridEditorViewModelBase parentViewModel, GridEditingContext editingContext) : base(parentViewModel, editingContext)
        {
            _editingContext = editingContext;

            // AddDisposable ties the grids list's lifetime to this view model.
            GridsViewModel = AddDisposable(new BackstageGridsViewModel(ParentViewModel, editingContext));

            // Reading the command properties here creates every button's command during
            // construction. Key tips are fixed letters, whereas names are translated.
            _items = new List<BackstageButtonViewModel>
            {
                new BackstageButtonViewModel
                {
                    Name = StringTranslator.T("New grid", "Grid Editor"),
                    KeyTip = "N",
                    Command = NewGridCommand
                },
                new BackstageButtonViewModel
                {
                    Name = CopyGridFromOtherGridSetLabel,
                    KeyTip = "C",
                    Command = CopyGridFromOtherGridSetCommand
                },
                new BackstageButtonViewModel
                {
                    Name = StringTranslator.T("Save all changes", "Grid Editor"),
                    KeyTip = "S",
                    Command = SaveCommand
                },
                new BackstageButtonViewModel
                {
                    Name = StringTranslator.T("Export grid set", "Grid Editor"),
                    KeyTip = "E",
                    Command = ExportCommand
                }
            };
        }

        public override IEnumerable<InputKeyBinding> GetInputBindings()
        {
            // Save is the only command given a keyboard shortcut.
            yield return ParentViewModel.Parent.CreateKeyBinding(SaveCommand, InputKey.Save);
        }

        private ICommand _newGridCommand;

        public ICommand NewGridCommand
        {
            get
            {
                return _newGridCommand ?? (_newGridCommand = new EditActionCommand(_editingContext, async () =>
                {
                    // The dialog view model is disposed only after its DialogResult has been read.
                    using (var viewModel = new NewGridBrowserWindowViewModel(ParentViewModel.GridSet, ParentViewModel.Grid.Model.Grid, this))
                    {
                        await ServiceContainer.GlobalInstance.GetService<IWindowManager>().ShowBrowserWindow<NewGridBrowserWindowViewModel>(viewModel, ParentViewModel.Parent);

                        // A null result means no grid was chosen. Returning an empty group gives
                        // EditActionCommand a no-op action.
                        var result = (GridBrowserNewGridResult)viewModel.DialogResult;
                        if (result != null)
                        {
                            // When the action creates the grid, the callback navigates to it and
                            // closes the file tab.
                            return new CreateGridAction(result, ParentViewModel.GridSet.Grids, g =>
                            {
                                GridApp.Navigation.JumpToGrid(g, null);
                                ParentViewModel.FileTab.IsOpen = false;
                            });
                        }
                        else
                        {
                            return new GridEditActionGroup();
                        }
                    }
                }, () => true));
            }
        }

        public string CopyGridFromOtherGridSetLabel { get { return StringTranslator.T("Add from another grid set", "Grid Editor"); } }

        private ICommand _copyGridFromOtherGridSetCommand;
        public ICommand CopyGridFromOtherGridSetCommand
        {
            get
            {
                return _copyGridFromOtherGridSetCommand ?? (_copyGridFromOtherGridSetCommand = new EditActionCommand(_editingContext, async () =>
                {
                    using (var viewModel = new OtherGridSetGridsBrowserWindowViewModel())
                    {
                        await ServiceContainer.GlobalInstance.GetService<IWindowManager>().ShowBrowserWindow<OtherGridSetGridsBrowserWindowViewModel>(viewModel, ParentViewModel.Parent);
                        // A null or empty selection falls through to the empty action, just like a
                        // cancelled dialog.
                        if (viewModel.Results != null && viewModel.Results.Any())
                        {
                            var gridResults = viewModel.Results.Cast<GridBrowserCopyGridFromOtherGridSetResult>().ToList();
                            List<GridContainer> copiedGrids;
                            // Copies are made into a temporary in-memory grid set, which is
                            // disposed once every selected grid has been copied.
                            using (var gridSet = new Storage.Grid3.GridSet(new MemoryArchiveFolder("CopyFromOtherGridSet", null)))
                            {
                                copiedGrids = gridResults.Select(x => x.Model.Copy(gridSet, x.Model.Name)).ToList();
                            }

                            // The source grid set is taken from the first result only.
                            var otherGridSet = gridResults.First().GridSet.StorageGridSet;

                            return new CopyGridsFromOtherGridSetAction(GridsViewModel, otherGridSet, copiedGrids, ParentViewModel.GridSet.Grids);
                        }
                        else
                        {
                            return new GridEditActionGroup();
                        }
                    }
                }, () => true));
            }
        }

        private ICommand _discardChangesCommand;
        public ICommand DiscardChangesCommand
        {
            // This command is not among the backstage buttons; it only forwards to
            // RequestDiscardChanges on the parent view model.
            get { return _discardChangesCommand ?? (_discardChangesCommand = new DelegateCommand(async () => await ParentViewModel.RequestDiscardChanges())); }
        }
    }
}
