/*
 * Tracks which audio description the user is editing in the grid and lets them hear it spoken. The
 * constructor gathers the audio description view models present in the grid's editable items at
 * that moment, both standalone ones and those attached to editable cells, and subscribes to each
 * one's StartedEditing event. Whichever one raises the event becomes the current view model, and
 * HasAudioDescription and the preview command both read its text. Playing builds an
 * AudioDescription from the grid set's locale settings and sends it to the globally registered
 * auditory feedback service as spoken feedback.
 */
using System.Linq;
using System.Windows.Input;
using SyreVan.ComponentModel;
using SyreVan.Grids.Grid3.Modules.GridViewer.ViewModels;
using SyreVan.Grids.Input.AuditoryFeedback;
using SyreVan.Services;
using SyreVan.Translation;

namespace SyreVan.Grids.Grid3.Modules.GridEditor.ViewModels.Sidebar {
    /// <summary>
    /// Audio description preview sidebar viewmodel
    /// </summary>
    public class AudioDescriptionPreviewSidebarViewModel : SidebarViewModel {
        /// <summary>
        /// Supplies the locale settings used when the preview is spoken.
        /// </summary>
        private readonly GridSetViewModel _gridSet;
        private readonly EditableGridViewModel _editableGrid;
        /// <summary>
        /// Null until an audio description starts editing, and set back to null if a sender is not
        /// an AudioDescriptionViewModel.
        /// </summary>
        private AudioDescriptionViewModel _currentAudioDescriptionViewModel;
        private ICommand _previewAudioDescriptionCommand;

        /// <summary>
        /// Construct and initialise a new instance of the <see cref="AudioDescriptionPreviewSidebarViewModel"/> class.
        /// </summary>
        public AudioDescriptionPreviewSidebarViewModel(GridSetViewModel gridSet, EditableGridViewModel grid) {
            _gridSet = gridSet;
            _editableGrid = grid;
            // The item list is enumerated only once, inside the loop, so items added to the grid
            // later are never subscribed.
            var editableEditableCellViewModels = _editableGrid.EditableItems.OfType<EditableCellViewModel>();
            var audioDescriptionViewModels = _editableGrid.EditableItems.OfType<AudioDescriptionViewModel>();
            // OfType drops cells whose CellAudioDescriptionViewModel is null. These view models
            // must derive from AudioDescriptionViewModel, because they are concatenated with the
            // standalone ones.
            var cellAudioDescriptionViewModels = editableEditableCellViewModels.Select(editableCell => editableCell.CellAudioDescriptionViewModel).OfType<CellAudioDescriptionViewModel>();
            foreach (var audioDescriptionViewModel in audioDescriptionViewModels.Concat(cellAudioDescriptionViewModels)) {
                // Passing the unsubscribe delegate along with the subscribe delegate lets the base
                // class detach the handler later.
                AddDisposableEventHandler(e => audioDescriptionViewModel.StartedEditing += e,
                                  e => audioDescriptionViewModel.StartedEditing -= e,
                                  OnAudioDescriptionStartedEditing);
            }
        }

        private void OnAudioDescriptionStartedEditing(object sender, System.EventArgs args) {
            // The sender is the view model that raised StartedEditing. The as cast turns any other
            // sender into null, which also makes HasAudioDescription false.
            CurrentAudioDescriptionViewModel = sender as AudioDescriptionViewModel;
        }

        /// <summary>
        /// gets the current audio description viewmodel
        /// </summary>
        public AudioDescriptionViewModel CurrentAudioDescriptionViewModel {
            get => _currentAudioDescriptionViewModel;
            private set {
                _currentAudioDescriptionViewModel = value;
                // Raised on every set, even when the value is unchanged, so dependent members such
                // as HasAudioDescription are re-evaluated.
                NotifyOfPropertyChange(() => CurrentAudioDescriptionViewModel);
            }
        }
        /// <summary>
        /// has audio description
        /// </summary>
        [DependsOn(nameof(CurrentAudioDescriptionViewModel))]
        public bool HasAudioDescription => !string.IsNullOrEmpty(CurrentAudioDescriptionViewModel?.AudioDescription);

        /// <summary>
        /// preview audio description command
        /// </summary>
        public ICommand PreviewAudioDescriptionCommand => _previewAudioDescriptionCommand ??= new RelayCommand(_ => PlayAudioDescription());

        private void PlayAudioDescription() {
            var text = CurrentAudioDescriptionViewModel?.AudioDescription;
            // Null or empty text plays nothing, which is the same condition under which
            // HasAudioDescription is false.
            if (string.IsNullOrEmpty(text))
                return;

            var audioDescription = new AudioDescription(_gridSet.Locale.Settings, text);
            ServiceContainer.GlobalInstance.GetService<IAuditoryFeedback>().PlayFeedback(AuditoryFeedbackType.Spoken, audioDescription);
        }

        /// <inheritdoc />
        public override string Name => StringTranslator.T("Audio highlighting", "Grid Editor");
    }
}
