/*
 * Mirrors an observable source into a target list by building one shadow per source item through a
 * factory table keyed by type, and removing that shadow when the item leaves. The constructor
 * shadows the items already present and then subscribes, so every later change goes through
 * OnSourceChanged into Add and Remove, which share the _shadows dictionary from source item to
 * shadow. The target does not follow the source's order: new shadows are appended at the end, and
 * a move rebuilds the item's shadow and appends it again. When the target is a
 * BulkChangeObservableCollection, each batch goes in through a single AddRange or RemoveRange
 * call.
 */
using System.Collections.ObjectModel;
using System.Collections.Specialized;

namespace SyreVan.Collections.Generic
{
    /// <summary>
    /// Keeps a target list in step with an observable source: each source item is shown in the target as the item its
    /// runtime type maps to (items of types without a mapping are left out, or, with <c>mapBaseTypes</c>, mapped by
    /// their nearest mapped base type). Stops following the source when disposed.
    /// </summary>
    public sealed class ObservableCollectionShadower<TTarget, TSource> : System.IDisposable
    {
        private readonly Dictionary<Type, Func<TSource, TTarget>> _mapping;
        private readonly ObservableCollection<TSource> _source;
        private readonly IList<TTarget> _target;
        private readonly bool _mapBaseTypes;
        /// <summary>
        /// Keyed by source item, so an item that appears twice in the source still gets a single
        /// shadow.
        /// </summary>
        private readonly Dictionary<TSource, TTarget> _shadows = new Dictionary<TSource, TTarget>();

        public ObservableCollectionShadower(Dictionary<Type, Func<TSource, TTarget>> mapping, ObservableCollection<TSource> source, IList<TTarget> target, bool mapBaseTypes)
        {
            _mapping = mapping;
            _source = source;
            _target = target;
            _mapBaseTypes = mapBaseTypes;
            // Existing items are shadowed before subscribing, so the first change event finds them
            // already in _shadows.
            Add(source);
            _source.CollectionChanged += OnSourceChanged;
        }

        private void OnSourceChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Reset:
                    // A Reset carries no item lists, so every shadow is dropped and the whole
                    // source is shadowed again; items still present get newly built shadows rather
                    // than keeping their old ones.
                    Remove(_shadows.Keys.ToList());
                    Add(_source);
                    break;
                default:
                    // Old items are removed before new ones are added, so for a Replace or Move of
                    // the same item the shadow is removed and then made again instead of being
                    // skipped as already present.
                    if (e.OldItems != null) Remove(e.OldItems.Cast<TSource>());
                    if (e.NewItems != null) Add(e.NewItems.Cast<TSource>());
                    break;
            }
        }

        private void Add(IEnumerable<TSource> items)
        {
            var added = new List<TTarget>();
            foreach (var item in items)
            {
                // Null items and items whose type finds no factory get no shadow.
                var map = item == null ? null : FindMapping(item.GetType());
                // The ContainsKey check stops an item that is already shadowed from getting a
                // second shadow.
                if (map == null || _shadows.ContainsKey(item)) continue;
                var shadow = map(item);
                _shadows[item] = shadow;
                added.Add(shadow);
            }
            // A bulk-capable target gets the whole batch in one call, even when the batch is
            // empty.
            if (_target is BulkChangeObservableCollection<TTarget> bulk) bulk.AddRange(added);
            else foreach (var shadow in added) _target.Add(shadow);
        }

        private void Remove(IEnumerable<TSource> items)
        {
            var removed = new List<TTarget>();
            foreach (var item in items)
            {
                // Items that never got a shadow, such as unmapped or null ones, are ignored here.
                if (item != null && _shadows.Remove(item, out var shadow)) removed.Add(shadow);
            }
            if (_target is BulkChangeObservableCollection<TTarget> bulk) bulk.RemoveRange(removed);
            else foreach (var shadow in removed) _target.Remove(shadow);
        }

        private Func<TSource, TTarget> FindMapping(Type type)
        {
            // Without _mapBaseTypes the step sets t to null, so only the exact type is tried. With
            // it, the loop walks up to object: a Dog deriving from Animal, with only Animal
            // mapped, gets Animal's factory.
            for (var t = type; t != null; t = _mapBaseTypes ? t.BaseType : null)
            {
                if (_mapping.TryGetValue(t, out var map)) return map;
            }
            return null;
        }

        public void Dispose()
        {
            // Only unsubscribes: the shadows already in the target stay there.
            _source.CollectionChanged -= OnSourceChanged;
        }
    }
}
