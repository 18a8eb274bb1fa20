/*
 * Keeps a list of view models that mirrors a model collection, making each view model with the
 * creator registered for the model's runtime type or its nearest base type. With keepInSync, model
 * changes come in through OnModelsChanged, and view models inserted into or removed from this
 * collection go back to the models through InsertItem and RemoveItem. The _updatingFromModels flag
 * marks which direction is being applied, so neither side echoes the other's change back. Without
 * keepInSync, the models are read once, and later additions arrive only through AddModel and
 * AddRangeModels, which then create the view model themselves. A view model is matched to its
 * model through ISynchronisingViewModel and Equals on the model.
 */
using System.Collections.ObjectModel;
using System.Collections.Specialized;

namespace SyreVan.Collections.Generic
{
    /// <summary>
    /// A collection of view models kept in step with a collection of models: each model gets the view model that the
    /// creator for its type makes. While synchronising, models added, removed, moved or replaced change the view models
    /// likewise (models reset keep the view models of those still there), and view models of <see cref="ISynchronisingViewModel{T}"/> added or removed here change the models.
    /// </summary>
    public class ObservableViewModelSynchronisingCollection<TViewModel, TModel> : ObservableCollection<TViewModel>, IDisposable
    {
        private readonly IDictionary<Type, Func<TModel, TViewModel>> _creators;
        private readonly ObservableCollection<TModel> _models;
        private readonly bool _synchronise;
        /// <summary>
        /// True while one side is being written from the other. While it is set, OnModelsChanged
        /// returns at once and InsertItem and RemoveItem leave the models untouched.
        /// </summary>
        private bool _updatingFromModels;

        public ObservableViewModelSynchronisingCollection(Dictionary<Type, Func<TModel, TViewModel>> createViewModelFunctions, ObservableCollection<TModel> modelCollection, bool keepInSync)
        {
            _creators = createViewModelFunctions;
            _models = modelCollection;
            _synchronise = keepInSync;
            // Set during the initial fill so the view models added here are not pushed back into
            // the models they came from.
            _updatingFromModels = true;
            try
            {
                foreach (var model in modelCollection)
                {
                    Add(Create(model));
                }
            }
            finally
            {
                _updatingFromModels = false;
            }
            // Subscribes only after the initial fill, so the models already present are not
            // handled a second time.
            if (keepInSync)
            {
                modelCollection.CollectionChanged += OnModelsChanged;
            }
        }

        /// <summary>Adds a model (and so, when in step, its view model).</summary>
        public void AddModel(TModel model)
        {
            _models.Add(model);
            // In step, the model collection's Add event has already created the view model in
            // OnModelsChanged; otherwise it must be made here.
            if (!_synchronise)
            {
                Add(Create(model));
            }
        }

        /// <summary>Adds models; with <paramref name="replace"/> they take the place of all the models there were.</summary>
        public void AddRangeModels(IEnumerable<TModel> models, bool replace = false)
        {
            // Copied first so that a sequence built from the model collection itself still yields
            // its items after the Clear below.
            var list = models.ToList();
            if (replace)
            {
                _models.Clear();
                // In step, clearing the models raises a Reset that rebuilds the view models from
                // the now-empty models, so only the out-of-step case clears them here.
                if (!_synchronise)
                {
                    Clear();
                }
            }
            foreach (var model in list)
            {
                AddModel(model);
            }
        }

        public void RemoveRange(IEnumerable<TViewModel> items)
        {
            // Copied so removing does not change the sequence being enumerated, for example when
            // this collection itself is passed in. Each Remove goes through RemoveItem, so in step
            // the models are removed too.
            foreach (var item in items.ToList())
            {
                Remove(item);
            }
        }

        public bool IsDisposed { get; private set; }

        private TViewModel Create(TModel model)
        {
            // Walks from the runtime type up through its base types. With a creator only for Base,
            // a Derived model gets Base's creator; if no type in the chain has one,
            // InvalidOperationException is thrown.
            var type = model.GetType();
            while (type != null)
            {
                if (_creators.TryGetValue(type, out var create))
                {
                    return create(model);
                }
                type = type.BaseType;
            }
            throw new InvalidOperationException($"No view model is made for {model.GetType().Name}");
        }

        /// <summary>
        /// A linear scan that returns the first view model whose Model equals the given one. View
        /// models that do not implement ISynchronisingViewModel never match.
        /// </summary>
        private int IndexOfModel(TModel model)
        {
            for (int i = 0; i < Count; i++)
            {
                if (this[i] is ISynchronisingViewModel<TModel> vm && Equals(vm.Model, model))
                {
                    return i;
                }
            }
            return -1;
        }

        private void OnModelsChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Drops events raised while this collection is itself writing to the models, because
            // the view model is already in place.
            if (_updatingFromModels)
            {
                return;
            }
            _updatingFromModels = true;
            try
            {
                switch (e.Action)
                {
                    case NotifyCollectionChangedAction.Add:
                        for (int i = 0; i < e.NewItems.Count; i++)
                        {
                            var model = (TModel)e.NewItems[i];
                            if (IndexOfModel(model) < 0)
                            {
                                // Each new model goes at its own index, or at the end when the
                                // index is -1, clamped to Count because the view models can be
                                // fewer than the models. For example, a starting index of 5 with 3
                                // view models inserts at 3. Models that already have a view model
                                // are skipped.
                                Insert(Math.Min(e.NewStartingIndex < 0 ? Count : e.NewStartingIndex + i, Count), Create(model));
                            }
                        }
                        break;
                    case NotifyCollectionChangedAction.Remove:
                        // Models without a matching view model are ignored.
                        foreach (TModel model in e.OldItems)
                        {
                            var index = IndexOfModel(model);
                            if (index >= 0)
                            {
                                RemoveAt(index);
                            }
                        }
                        break;
                    case NotifyCollectionChangedAction.Move:
                        {
                            // Only the first moved item is handled. A target index at or past
                            // Count leaves the view model where it is.
                            var index = IndexOfModel((TModel)e.OldItems[0]);
                            if (index >= 0 && e.NewStartingIndex < Count)
                            {
                                Move(index, e.NewStartingIndex);
                            }
                        }
                        break;
                    case NotifyCollectionChangedAction.Replace:
                        {
                            // Only the first item is handled. When the old model has no view
                            // model, the new one is appended at the end instead.
                            var index = IndexOfModel((TModel)e.OldItems[0]);
                            var created = Create((TModel)e.NewItems[0]);
                            if (index >= 0)
                            {
                                this[index] = created;
                            }
                            else
                            {
                                Add(created);
                            }
                        }
                        break;
                    default:
                        // The view models of the models still there are kept, with what they hold (a document's unsaved text).
                        var kept = this.ToList();
                        Clear();
                        foreach (var model in _models)
                        {
                            // A kept view model is reused when its Model equals the model;
                            // otherwise a new one is made. The order follows the models.
                            Add(kept.FirstOrDefault(vm => vm is ISynchronisingViewModel<TModel> synchronising && Equals(synchronising.Model, model)) ?? Create(model));
                        }
                        break;
                }
            }
            finally
            {
                _updatingFromModels = false;
            }
        }

        protected override void InsertItem(int index, TViewModel item)
        {
            base.InsertItem(index, item);
            // An inserted view model is pushed into the models only in step and only when its
            // model is not there already. The model index is clamped, so inserting at 4 with 2
            // models puts the model at 2.
            if (!_updatingFromModels && _synchronise && item is ISynchronisingViewModel<TModel> vm && !_models.Contains(vm.Model))
            {
                _updatingFromModels = true;
                try
                {
                    _models.Insert(Math.Min(index, _models.Count), vm.Model);
                }
                finally
                {
                    _updatingFromModels = false;
                }
            }
        }

        protected override void RemoveItem(int index)
        {
            // Read before base.RemoveItem, which takes the item out of the list.
            var item = this[index];
            base.RemoveItem(index);
            if (!_updatingFromModels && _synchronise && item is ISynchronisingViewModel<TModel> vm)
            {
                _updatingFromModels = true;
                try
                {
                    // Removes the first model equal to the view model's Model, under the flag so
                    // the resulting Remove event is ignored.
                    _models.Remove(vm.Model);
                }
                finally
                {
                    _updatingFromModels = false;
                }
            }
        }

        /// <summary>
        /// Hook for subclasses, run once after the model subscription is dropped.
        /// </summary>
        protected virtual void OnDispose()
        {
        }

        public void Dispose()
        {
            // Repeated calls do nothing, so unsubscribing and OnDispose happen at most once.
            if (IsDisposed)
            {
                return;
            }
            IsDisposed = true;
            if (_synchronise)
            {
                _models.CollectionChanged -= OnModelsChanged;
            }
            OnDispose();
        }
    }
}
