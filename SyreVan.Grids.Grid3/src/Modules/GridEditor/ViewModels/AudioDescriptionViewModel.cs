/*
 * Backs the editing of an audio description that belongs to a cell or a column, turning text-box
 * commands into undoable caption actions on the grid editor's editing context. Each text change
 * passes through UpdateEditAction, which either updates the action still on top of the undo
 * history or records a new ChangeCaptionAction. Finishing an edit makes one last pass that cannot
 * create an action, then drops the action so the next edit starts a new one. Property changes
 * raised by the described object are passed on as AudioDescription changes only while no edit is
 * in progress. Subclasses supply the displayed text, the default text and the grid position.
 */
using System;
using System.ComponentModel;
using System.Windows.Input;
using SyreVan.Grids.Grid3.Framework.Speech;
using SyreVan.Grids.Grid3.Modules.GridEditor.EditActions;
using SyreVan.Grids.Grid3.Modules.GridViewer.ViewModels;
using SyreVan.Grids.Storage.Grid3.Grids;
using SyreVan.Grids.Storage.Grid3.Settings;
using SyreVan.Grids.Storage.Grid3.Styles;
using SyreVan.ComponentModel;
using SyreVan.Common;

namespace SyreVan.Grids.Grid3.Modules.GridEditor.ViewModels
{
    public abstract class AudioDescriptionViewModel : ViewModelBase
    {
        protected readonly EditableGridViewModel _editableGridViewModel;

        public abstract string AudioDescription { get; }
        public abstract string DefaultAudioDescription { get; }

        public IHasAudioDescription AudioDescriptionObject { get; }
        public event EventHandler StartedEditing;

        /// <summary>
        /// The action for the current editing session. It is set from the first recorded change
        /// until FinishedEditing clears it, and while it is set HandlePropertyChanged raises no
        /// AudioDescription notification.
        /// </summary>
        private ChangeCaptionAction _editAction;
        private ICommand _startedEditingCommand;
        private ICommand _finishedEditingCommand;
        private ICommand _textChangedCommand;

        public Action LoseFocusAction { get; set; }

        private bool _isDisposed;

        public AudioDescriptionViewModel(EditableGridViewModel editableGridViewModel, IHasAudioDescription audioDescriptionObject)
        {
            AudioDescriptionObject = audioDescriptionObject;
            _editableGridViewModel = editableGridViewModel;

            var viewModel = audioDescriptionObject as INotifyPropertyChanged;
            if (viewModel != null)
            {
                // The removal lambda is passed along with the handler, so the subscription can be
                // undone later.
                AddDisposableEventHandler<PropertyChangedEventHandler>(h => viewModel.PropertyChanged += h,
                                                                                h => viewModel.PropertyChanged -= h,
                                                                                HandlePropertyChanged);
            }
        }

        private void HandlePropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs args)
        {
            if (args.PropertyName == "AudioDescription")
            {
                // Turn Auditory cell prompts on if a custom audio description is set to ensure audio description can be heard
                var editor = _editableGridViewModel?.Editor;
                if (editor != null)
                {
                    editor.AreAuditoryPromptsVisible = true;
                }

                // While an edit is in progress the notification is left to FinishedEditing, which
                // raises it after clearing the action.
                if (_editAction == null)
                {
                    NotifyOfPropertyChange(nameof(AudioDescription));
                }
            }
        }

        public virtual int Column { get => -1; set { } }
        public virtual int Row { get => -1; set { } }
        public int ColumnSpan { get => 1; set { } }
        public int RowSpan { get => 1; set { } }
        public CellVisibility CellVisibility => CellVisibility.Always;
        /// <summary>
        /// Gives a row-major order over a grid that has one extra leading row and one extra leading
        /// column, because header entries report -1. With 4 columns, a cell at column 2 and row 1
        /// gets 2+1+(1+1)*5 = 13. A column header at column 0 (row -1) gets 1. The base defaults of
        /// -1 and -1 give 0.
        /// </summary>
        public int TabIndex => Column + 1 + (Row + 1) * (_editableGridViewModel.ColumnDefinitions.Count + 1);

        #region Commands

        public ICommand StartedEditingCommand
        {
            get { return _startedEditingCommand ?? (_startedEditingCommand = new RelayCommand(() => OnStartedEditing())); }
        }

        private void OnStartedEditing()
        {
            StartedEditing?.Invoke(this, EventArgs.Empty);
        }

        public ICommand FinishedEditingCommand
        {
            get { return _finishedEditingCommand ?? (_finishedEditingCommand = new RelayCommand(o => FinishedEditing(o as string))); }
        }

        public ICommand TextChangedCommand
        {
            get { return _textChangedCommand ?? (_textChangedCommand = new RelayCommand(o => UpdateEditAction(o as string))); }
        }

        private void FinishedEditing(string text)
        {
            // Passing false means no new action is recorded here; the call can only remove a
            // reused action that has become ineffective.
            UpdateEditAction(text, false);
            _editAction = null;
            NotifyOfPropertyChange(nameof(AudioDescription));
        }

        private void UpdateEditAction(string text, bool canCreateEditAction = true)
        {
            var editor = _editableGridViewModel?.Editor;
            // Nothing happens without an editor, after disposal, or when the text already equals
            // the stored description.
            if (editor == null || AudioDescriptionObject.AudioDescription == text || _isDisposed == true)
            {
                return;
            }

            // The existing action is reused only while it is still what PeekLastAction returns; if
            // any other action has been done since, a new one is created.
            bool modifyingEditAction = _editAction != null && _editAction == editor.EditingContext.PeekLastAction();

            if (canCreateEditAction)
            {
                if (modifyingEditAction)
                {
                    _editAction.Update(text);
                }
                else if (text != DefaultAudioDescription || DefaultAudioDescription != AudioDescription)
                {
                    // Example: a cell has an empty stored description and shows the fallback
                    // "Apple". Submitting "Apple" creates no action, because the text equals the
                    // default and the displayed value is that default. The new action records the
                    // old stored value and the new text, and its last callback drops focus and
                    // refreshes AudioDescription.
                    _editAction = new ChangeCaptionAction(str => AudioDescriptionObject.AudioDescription = str,
                                                    AudioDescriptionObject.AudioDescription,
                                                    text,
                                                    () => { LoseFocusAction?.Invoke(); NotifyOfPropertyChange(nameof(AudioDescription)); });

                    editor?.EditingContext.DoAction(_editAction);
                }
            }

            // A reused action that no longer changes anything, such as after typing and then
            // erasing back to the original value, is taken off the undo history.
            if (modifyingEditAction && !_editAction.IsEffective)
            {
                editor.EditingContext.RemoveLastUndoAction();
            }
        }

        protected override void OnDispose()
        {
            // Makes every later UpdateEditAction call return at once.
            _isDisposed = true;
            base.OnDispose();
        }
        #endregion
    }
}
