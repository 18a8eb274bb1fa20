/*
 * Keeps a list of column definition view models in step with a model collection of column
 * definitions, and raises ColumnDefinitionsChanged whenever a column is added or removed or any
 * column view model raises a property change. In normal mode it listens to its own
 * CollectionChanged and to each item's PropertyChanged. In thumbnail mode it neither keeps in sync
 * nor listens, so the event never fires. Removed items, and on disposal every remaining item, are
 * unhooked and disposed by this collection.
 */
using SyreVan.Collections.Generic;
using SyreVan.Grids.Storage.Grid3.Grids;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;

namespace SyreVan.Grids.Grid3.Modules.GridViewer.ViewModels
{
    public class ColumnDefinitionViewModelCollection : ObservableViewModelSynchronisingCollection<ColumnDefinitionViewModel, ColumnDefinition>
    {
        /// <summary>
        /// Raised with empty arguments that say nothing about what changed, so handlers must
        /// re-read the columns themselves.
        /// </summary>
        public event EventHandler ColumnDefinitionsChanged;

        public ColumnDefinitionViewModelCollection(ObservableCollection<ColumnDefinition> modelCollection, bool useThumbnailContent = false)
            : base(createViewModelFunctions: new Dictionary<Type, Func<ColumnDefinition, ColumnDefinitionViewModel>>()
            {
                { typeof (ColumnDefinition), x => new ColumnDefinitionViewModel(x) }
            },
            modelCollection, keepInSync: !(useThumbnailContent))
        {
            // Listeners are attached only in synchronised mode; the direct call covers items
            // already present when this body runs, which CollectionChanged will never report.
            if (!useThumbnailContent)
            {
                CollectionChanged += HandleCollectionChanged;
                AttachDefinitionListeners(this);
            }
        }

        private void HandleCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Old items are detached before new ones are attached, so a Replace moves the handler
            // from the outgoing view model to the incoming one.
            if (e.OldItems != null)
                DetachDefinitionListeners(e.OldItems.OfType<ColumnDefinitionViewModel>());
            if (e.NewItems != null)
                AttachDefinitionListeners(e.NewItems.OfType<ColumnDefinitionViewModel>());
            ColumnDefinitionsChanged?.Invoke(this, EventArgs.Empty);
        }

        private void AttachDefinitionListeners(IEnumerable<ColumnDefinitionViewModel> columnDefinitions)
        {
            foreach (var columnDefinition in columnDefinitions)
                columnDefinition.PropertyChanged += HandleColumnWidthChanged;
        }

        private void DetachDefinitionListeners(IEnumerable<ColumnDefinitionViewModel> columnDefinitions)
        {
            foreach (var columnDefinition in columnDefinitions)
            {
                columnDefinition.PropertyChanged -= HandleColumnWidthChanged;
                // Removal from this collection ends the view model's life, so it must not be
                // reused after being removed.
                columnDefinition.Dispose();
            }
        }

        /// <summary>
        /// Fires for a change to any property, not only width.
        /// </summary>
        private void HandleColumnWidthChanged(object sender, PropertyChangedEventArgs e)
        {
            ColumnDefinitionsChanged?.Invoke(this, EventArgs.Empty);
        }

        protected override void OnDispose()
        {
            CollectionChanged -= HandleCollectionChanged;
            // Disposes every item still held, in thumbnail mode too, where removing the
            // never-attached handler has no effect.
            DetachDefinitionListeners(this);
            base.OnDispose();
        }
    }
}
