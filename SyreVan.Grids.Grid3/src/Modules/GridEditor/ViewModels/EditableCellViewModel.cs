/*
 * Wraps one cell's content view model for the grid editor and re-raises changes from that content
 * as events on the cell. A change to the content's IsEmpty re-raises IsVisible, and any style
 * property change becomes StyleChanged. Caption and image changes become CaptionChanged and
 * ImageChanged. A value change on any parameter of a command with parameter symbols becomes
 * PictureSuggestionsChanged. AttachHandlers makes every subscription and DetachHandlers undoes it.
 * Replacing Content or disposing the cell detaches from the current content before anything else
 * happens.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using SyreVan.ComponentModel;
using SyreVan.Grids.Grid3.Modules.GridEditor.EditActions;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Grammar;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Framework.Workspace;
using SyreVan.Grids.Grid3.Modules.GridViewer.ViewModels;
using SyreVan.Grids.Grid3.Modules.GridViewer.ViewModels.CellContentViewModels;
using SyreVan.Grids.Grid3.Modules.GridViewer.ViewModels.CellContentViewModels.Commands;
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Grids.Storage.Grid3.Grids;
using SyreVan.Text.TextProcessing.Grammar;
using SyreVan.Text.TextProcessing.Predictor;
using SyreVan.Grids.Grid3.Modules.GridViewer.ViewModels.CellContentViewModels.CaptionAndImage;

namespace SyreVan.Grids.Grid3.Modules.GridEditor.ViewModels
{
    public class EditableCellViewModel : CellViewModelBase
    {
        private CellSelectionType _isSelected;
        private CreateWriteCellTextAction _createWriteCellTextAction;
        private bool _isEditingCaption;

        public event PropertyChangedEventHandler StyleChanged;
        public event EventHandler PictureSuggestionsChanged;
        public event EventHandler CaptionChanged;
        public event EventHandler ImageChanged;

        /// <summary>
        /// AttachHandlers dereferences both Content and Content.StyleContent, so the content passed
        /// to the base constructor must be non-null and must have style content.
        /// </summary>
        public EditableCellViewModel(GridViewModel gridViewModel, Cell model, CellContentViewModel content) : base(gridViewModel, model, content)
        {
            AttachHandlers();
            IsResizable = true;
        }

        public bool IsResizable { get; set; }

        public override CellContentViewModel Content
        {
            get => base.Content;
            // Detaching before the assignment releases the old content's subscriptions and its
            // audio description view model. Assigning the same instance still detaches and then
            // reattaches it.
            set
            {
                DetachHandlers();
                base.Content = value;
                AttachHandlers();
            }
        }

        public CellSelectionType IsSelected
        {
            get => _isSelected;

            set
            {
                // Skips the notification when the value is unchanged.
                if (_isSelected != value)
                {
                    _isSelected = value;
                    NotifyOfPropertyChange(nameof(IsSelected));
                }
            }
        }

        public CreateWriteCellTextAction CreateWriteCellTextAction
        {
            get => _createWriteCellTextAction;

            // There is no equality check, so assigning the same action still raises a
            // notification.
            set
            {
                _createWriteCellTextAction = value;
                NotifyOfPropertyChange(nameof(CreateWriteCellTextAction));
            }
        }

        public bool IsEditingCaption
        {
            get => _isEditingCaption;

            set
            {
                if (_isEditingCaption != value)
                {
                    _isEditingCaption = value;

                    // Leaving caption editing throws away the pending write action. Entering
                    // caption editing does not create one.
                    if (!value)
                    {
                        CreateWriteCellTextAction = null;
                    }

                    NotifyOfPropertyChange(nameof(IsEditingCaption));
                }
            }
        }

        /// <summary>
        /// The array is filled straight away, so both helpers run before the audio description
        /// refresh. Helpers that have nothing to change yield null, and those entries are filtered
        /// out. The sequence can therefore be empty.
        /// </summary>
        public IEnumerable<EditAction<CellContentViewModel>> RefreshProgrammaticCaption()
        {
            EditAction<CellContentViewModel>[] actions = new EditAction<CellContentViewModel>[]
            {
                CapitalisationHelper.UpdateLetterCell(this, Capitalisation.NoCapitalization),
                GrammarHelper.UpdateGrammarCell(Grid, this, new VerbState())
            };
            Content.RefreshSetsAudioDescriptionProgrammatically();

            return actions.Where(a => a != null);
        }
        
        /// <summary>
        /// This is null when the owning grid is not an EditableGridViewModel. The null is passed on
        /// as it is to any new CellAudioDescriptionViewModel.
        /// </summary>
        private EditableGridViewModel EditableGridViewModel => Grid as EditableGridViewModel;

        /// <summary>
        /// It exists only while the content has caption-and-image content. A new one is created on
        /// each attach, and it is disposed and cleared on detach.
        /// </summary>
        public CellAudioDescriptionViewModel CellAudioDescriptionViewModel { get; private set; }

        /// <summary>
        /// Holds exactly the parameters this cell is subscribed to, so that they can be
        /// unsubscribed later even after the commands collection has changed.
        /// </summary>
        private readonly List<Parameter> _observedCommandParameters = new List<Parameter>();

        /// <summary>
        /// Only IsEmpty changes are passed on. All other content property changes are ignored here.
        /// </summary>
        private void HandleContentPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(CellContentViewModel.IsEmpty))
            {
                NotifyOfPropertyChange(nameof(IsVisible));
            }
        }
        private void HandleCaptionAndImagePropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case nameof(ICellCaptionAndImageContentViewModel.Caption):
                    CaptionChanged?.Invoke(this, EventArgs.Empty);
                    break;
                case nameof(ICellCaptionAndImageContentViewModel.Image):
                    ImageChanged?.Invoke(this, EventArgs.Empty);
                    break;
            }
        }

        /// <summary>
        /// The original event arguments are passed on, so listeners can see which style property
        /// changed, but the sender becomes this cell.
        /// </summary>
        private void HandleStylePropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            StyleChanged?.Invoke(this, e);
        }

        private void RaisePictureSuggestionsChanged()
        {
            PictureSuggestionsChanged?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// True only for normal cells that have no content.
        /// </summary>
        public bool CanCreateCell => Content.CellType == CellType.Normal && Content.IsEmpty;

        public override bool IsVisible
        {
            // Cells whose visibility is AllUsers always report themselves as invisible here. Every
            // other cell defers to the base rule.
            get { return (CellVisibility != CellVisibility.AllUsers) && base.IsVisible; }
        }

        private void AttachHandlers()
        {
            Content.PropertyChanged += HandleContentPropertyChanged;
            Content.StyleContent.PropertyChanged += HandleStylePropertyChanged;

            if (Content.CaptionAndImageContent != null)
            {
                Content.CaptionAndImageContent.PropertyChanged += HandleCaptionAndImagePropertyChanged;
                CellAudioDescriptionViewModel = new CellAudioDescriptionViewModel(this, EditableGridViewModel);
            }

            // The collection subscription keeps parameter subscriptions current as commands are
            // added or removed. The first attach of parameter handlers happens immediately.
            if (Content.CommandsContent is IEditableCellCommandsContentViewModel commandsContentViewModel)
            {
                commandsContentViewModel.CommandsForEdit.CollectionChanged += HandleCommandsCollectionChanged;
                AttachCommandParameterHandlers();
            }
        }

        private void DetachHandlers()
        {
            Content.PropertyChanged -= HandleContentPropertyChanged;
            Content.StyleContent.PropertyChanged -= HandleStylePropertyChanged;

            if (Content.CaptionAndImageContent != null)
            {
                Content.CaptionAndImageContent.PropertyChanged -= HandleCaptionAndImagePropertyChanged;
            }

            // It is disposed whether or not the content has caption-and-image content, because it
            // may have been created for earlier content.
            if (CellAudioDescriptionViewModel != null)
            {
                CellAudioDescriptionViewModel.Dispose();
                CellAudioDescriptionViewModel = null;
            }


            if (Content.CommandsContent is IEditableCellCommandsContentViewModel commandsContentViewModel)
            {
                commandsContentViewModel.CommandsForEdit.CollectionChanged -= HandleCommandsCollectionChanged;
            }

            // This runs unconditionally, so parameters subscribed earlier are released even when
            // the content no longer exposes editable commands.
            DetachCommandParameterHandlers();
        }

        /// <summary>
        /// Any kind of collection change rebuilds the whole set of parameter subscriptions.
        /// </summary>
        private void HandleCommandsCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            AttachCommandParameterHandlers();
        }

        private void AttachCommandParameterHandlers()
        {
            // Clearing first stops parameters that survived a collection change from being
            // subscribed twice.
            DetachCommandParameterHandlers();

            if (Content.CommandsContent is IEditableCellCommandsContentViewModel commandsContentViewModel)
            {
                // For example, two commands where only one has parameter symbols and that one has
                // three parameters give three subscriptions.
                var parametersNeedingSuggestionTriggers =  commandsContentViewModel
                    .CommandsForEdit
                    .Where(c => c.CommandDefinition.HasParameterSymbols)
                    .SelectMany(c => c.Parameters)
                    .Select(p => p.Value);

                foreach (Parameter observableParameter in parametersNeedingSuggestionTriggers)
                {
                    observableParameter.ValueChanged += HandleCommandParameterValueChanged;
                    _observedCommandParameters.Add(observableParameter);
                }
            }
        }

        private void DetachCommandParameterHandlers()
        {
            foreach(var observedParameter in _observedCommandParameters)
            {
                observedParameter.ValueChanged -= HandleCommandParameterValueChanged;
            }
            _observedCommandParameters.Clear();
        }

        private void HandleCommandParameterValueChanged(object sender, EventArgs e)
        {
            RaisePictureSuggestionsChanged();
        }

        /// <summary>
        /// Handlers are detached before base disposal, while Content is still reachable.
        /// </summary>
        protected override void OnDispose()
        {
            DetachHandlers();
            base.OnDispose();
        }

        public bool IsDimmedByShowMe => false;
    }
}
