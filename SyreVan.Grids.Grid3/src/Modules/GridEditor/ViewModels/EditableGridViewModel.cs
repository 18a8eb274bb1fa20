/*
 * A grid view model for the editor that exposes EditableItems, a collection mirroring the grid's
 * cells together with audio description items. When the assigned editor shows auditory prompts,
 * one column item per column definition and one row item per row definition are added. The grid
 * watches the editor's AreAuditoryPromptsVisible and Grid properties. On either change it disposes
 * and removes every existing audio description item, rebuilds them if prompts are visible, and
 * raises AreAuditoryPromptsVisible.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SyreVan.Collections.Generic;
using SyreVan.ComponentModel;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Framework;
using SyreVan.Grids.Grid3.Modules.GridViewer.ViewModels;
using SyreVan.Grids.Grid3.Modules.GridViewer.ViewModels.CellContentViewModels;
using SyreVan.Grids.Storage.Grid3.Grids;
using System.ComponentModel;

namespace SyreVan.Grids.Grid3.Modules.GridEditor.ViewModels
{
    public class EditableGridViewModel : GridViewModel
    {
        private readonly BulkChangeObservableCollection<ViewModelBase> _editableItems;
        private GridEditorViewModelBase _editor;

        public EditableGridViewModel(GridSetViewModel gridSetViewModel, GridContainer gridContainer, IPlugInManager plugInManager, Func<GridViewModel, Cell, CellContentViewModel, CellViewModelBase> createCellCallback)
            : base(gridSetViewModel, gridContainer, plugInManager, false, createCellCallback)
        {
            // Only EditableCellViewModel has a mapping, and it passes the cell instance through
            // unchanged.
            var viewTypeMapping = new Dictionary<Type, Func<CellViewModelBase, ViewModelBase>>
            {
                {
                    typeof(EditableCellViewModel), (c =>
                    c)
                }
            };

            _editableItems = new BulkChangeObservableCollection<ViewModelBase>();

            // The shadower keeps EditableItems in step with Cells. It is registered with
            // AddDisposable so it is released together with this grid.
            AddDisposable(new ObservableCollectionShadower<ViewModelBase, CellViewModelBase>
                (viewTypeMapping, Cells.AsObservableCollection, _editableItems, true));
        }

        public BulkChangeObservableCollection<ViewModelBase> EditableItems => _editableItems;

        /// <summary>
        /// The setter moves the property-change subscription from the old editor to the new one.
        /// Assigning an editor does not itself rebuild audio descriptions or raise a notification.
        /// </summary>
        public GridEditorViewModelBase Editor
        {
            get => _editor;
            set
            {
                if (_editor != null)
                {
                    _editor.PropertyChanged -= HandleEditorPropertyChanged;
                }

                _editor = value;

                if (_editor != null)
                {
                    _editor.PropertyChanged += HandleEditorPropertyChanged;
                }
            }
        }

        /// <summary>
        /// This is false when no editor is assigned.
        /// </summary>
        public override bool AreAuditoryPromptsVisible => Editor?.AreAuditoryPromptsVisible == true;

        private void HandleEditorPropertyChanged(object sender, PropertyChangedEventArgs args)
        {
            if (args.PropertyName != nameof(Editor.AreAuditoryPromptsVisible) && args.PropertyName != nameof(Editor.Grid))
            {
                return;
            }

            // Removing first means repeated notifications never duplicate items. For example, with
            // 3 columns and 4 rows, a change removes the 7 old items and adds 7 new ones.
            DisposeAudioDescriptions();

            if (Editor.AreAuditoryPromptsVisible)
            {
                foreach (ColumnAudioDescriptionViewModel columnAudioDescription in ColumnDefinitions.Select(c => new ColumnAudioDescriptionViewModel(c, this)))
                {
                    _editableItems.Add(columnAudioDescription);
                }

                foreach (RowAudioDescriptionViewModel rowAudioDescription in RowDefinitions.Select(r => new RowAudioDescriptionViewModel(r, this)))
                {
                    _editableItems.Add(rowAudioDescription);
                }
            }

            NotifyOfPropertyChange(nameof(AreAuditoryPromptsVisible));
        }

        private void DisposeAudioDescriptions()
        {
            // The array snapshot means the loop removes items from EditableItems while iterating a
            // separate copy rather than the collection itself.
            AudioDescriptionViewModel[] audioDescriptions = EditableItems.OfType<AudioDescriptionViewModel>().ToArray();

            foreach (AudioDescriptionViewModel audioDescription in audioDescriptions)
            {
                audioDescription.Dispose();
                EditableItems.Remove(audioDescription);
            }
        }

        /// <summary>
        /// Unsubscribing from the editor first stops a late notification from rebuilding audio
        /// descriptions after they have been disposed.
        /// </summary>
        protected override void OnDispose()
        {
            if (_editor != null)
            {
                _editor.PropertyChanged -= HandleEditorPropertyChanged;
            }

            DisposeAudioDescriptions();
            base.OnDispose();
        }
    }
}
