/*
 * Keeps a collection of contact view models in step with a collection of contact models. It holds
 * one view model per distinct contact id, because several models may share an id. The constructor
 * subscribes to the model collection and then forces a full rebuild. An add creates a view model
 * for a new id or refreshes the existing one. A remove refreshes the view model while any model
 * with that id remains and drops it otherwise. Dispose empties the collection and unsubscribes.
 */
using System;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using SyreVan.Grids.Storage.Grid3.ContactCaches;

namespace SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Framework.Contacts
{
    public class ObservableContactSynchronisingCollection : ObservableCollection<ContactViewModel>, IDisposable
    {
        private readonly Func<string, ContactViewModel> _viewModelFactory;
        private readonly ObservableCollection<Contact> _modelCollection;

        public ObservableContactSynchronisingCollection(Func<string, ContactViewModel> viewModelFactory, ObservableCollection<Contact> modelCollection)
        {
            _viewModelFactory = viewModelFactory;
            _modelCollection = modelCollection;

            _modelCollection.CollectionChanged += HandleModelCollectionChanged;
            // A simulated Reset builds the initial contents from the models that already exist.
            HandleModelCollectionChanged(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
        }

        private void HandleModelCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Reset:
                    ClearItems();
                    // Distinct ensures that ids shared by several models produce only one view
                    // model.
                    foreach (var item in _modelCollection.Select(c => c.Id).Distinct())
                    {
                        Add(_viewModelFactory(item));
                    }
                    break;
                case NotifyCollectionChangedAction.Add:
                    foreach (Contact model in e.NewItems)
                    {
                        // SingleOrDefault throws if two view models share an id; the Reset and Add
                        // paths keep ids unique.
                        var viewModel = this.SingleOrDefault(c => c.Id == model.Id);
                        if (viewModel == null)
                        {
                            Add(_viewModelFactory(model.Id));
                        }
                        else
                        {
                            viewModel.Refresh();
                        }
                    }
                    break;
                case NotifyCollectionChangedAction.Remove:
                    foreach (Contact model in e.OldItems)
                    {
                        // Single requires that a view model for the removed model's id already
                        // exists.
                        var viewModel = this.Single(vm => vm.Id == model.Id);
                        // Other models with the same id may remain, and in that case the view
                        // model is refreshed from them instead of being removed.
                        if (_modelCollection.Any(c => c.Id == model.Id))
                        {
                            viewModel.Refresh();
                        }
                        else
                        {
                            Remove(viewModel);
                        }
                    }
                    break;
                default:
                    // Replace and Move are not handled and throw.
                    throw new NotSupportedException();
            }
        }

        public void Dispose()
        {
            // ClearItems raises a Reset notification on this collection before the handler is
            // detached.
            ClearItems();
            _modelCollection.CollectionChanged -= HandleModelCollectionChanged;
        }
    }
}
