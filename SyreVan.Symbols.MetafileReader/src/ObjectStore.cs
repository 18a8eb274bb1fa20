/*
 * Keeps the metafile's object table: numbered slots of pens, brushes and typefaces, the object
 * currently selected for each kind, and fallbacks used when none is selected. Every record that
 * creates, selects, reads or deletes an object is logged against it. This lets indexed objects
 * that were never drawn with have all their records reported as unused. Stock objects and two
 * recolourable white objects are loaded at construction.
 */
using SyreVan.Common;
using SyreVan.Drawing;
using SyreVan.Symbols.MetafileReader.Records;
using SyreVan.Symbols.SymbolLibraryService;
using System;
using System.Collections.Generic;
using System.Linq;

namespace SyreVan.Symbols.MetafileReader
{
    class ObjectStore // This class serves the same purpose as HGDIOBJ.
    {
        /// <summary>
        /// One table entry. HasBeenUsed turns true only when the object is read through
        /// GetSelectedObjectOrDefault. IsIndexed is true only for objects added with an explicit
        /// index, and only those are reported as unused.
        /// </summary>
        class ObjectInfo
        {
            public object Object;
            public Type Type;
            public bool IsIndexed;
            public bool HasBeenUsed;

            public List<RecordBase> Records;

            public ObjectInfo(object o, RecordBase? createRecord, bool isIndexed)
            {
                this.Object = o;
                this.Type = (o is PlatformBrush ? BRUSHTYPE : o.GetType()); //As 'PlatformSolidColorBrush' is sealed, no point in saving that type as we can cast in the GetSelectedObject<> function.
                this.IsIndexed = isIndexed;

                this.Records = new List<RecordBase>();
                if (createRecord != null)
                    this.Records.Add(createRecord);
            }

            public override string ToString()
            {
                return string.Format("Records: {0}, IsIndexed: {1}, HasBeenUsed: {2}, Type: {3}", this.Records.Count, this.IsIndexed, this.HasBeenUsed, this.Type);
            }
        }

        readonly Dictionary<uint, ObjectInfo> _store;
        readonly List<ObjectInfo> _deletedObjects;
        readonly List<RecordBase> _unusedRecords;

        /// <summary>
        /// Has a slot only for pen, brush and typeface, so asking for any other type fails on the
        /// dictionary lookup. Every brush subtype shares the brush slot.
        /// </summary>
        readonly Dictionary<Type, ObjectInfo?> _currentObjects;
        /// <summary>
        /// Covers pen and brush only, so reading a typeface while none is selected throws.
        /// </summary>
        readonly Dictionary<Type, object> _fallbackObjects;
        readonly PlatformSolidColorBrush _whiteBrush;

        /// <summary>
        /// White always yields the shared white brush, which keeps it among the brushes GetBrushes
        /// returns. Other colours use a matching stock brush if there is one, or else a new brush.
        /// </summary>
        internal PlatformSolidColorBrush CreateSolidColorBrush(Color color)
        {            
            if(color == Colors.White)
                return _whiteBrush;

            var stock = StockObject.GetStockBrush(ref color);
            return stock ?? PlatformFactory.CreateSolidColorBrush(color, false);
        }
        /// <summary>
        /// The lowest key tried when Add picks a free index itself.
        /// </summary>
        public uint ObjectStoreMin = 1;

        public ObjectStore()
        {
            _currentObjects = new Dictionary<Type, ObjectInfo?>();
            _currentObjects[PENTYPE] = null;
            _currentObjects[BRUSHTYPE] = null;
            _currentObjects[TYPEFACETYPE] = null;

            _fallbackObjects = new Dictionary<Type, object>();
            var pen = new MetafilePen();
            pen.Pen = PlatformFactory.CreatePen(true);
            _fallbackObjects[PENTYPE] = pen;
            // The white brush is set here, before the stock loop, so the two overrides below can
            // share it.
            _fallbackObjects[BRUSHTYPE] = _whiteBrush = PlatformFactory.CreateSolidColorBrush(Colors.White, false);

            _unusedRecords = new List<RecordBase>();
            _deletedObjects = new List<ObjectInfo>();
            _store = new Dictionary<uint, ObjectInfo>();
            foreach (var kvp in StockObject.StockObjects)
                _store.Add(kvp.Key, new ObjectInfo(kvp.Value, null, false));
            // The white stock brush and pen are this store's own, which a monochrome symbol recolours.
            _store[0x8000] = new ObjectInfo(_whiteBrush, null, false);
            _store[0x8006] = new ObjectInfo(new MetafilePen(_whiteBrush, 1), null, false);
        }

        public IEnumerable<RecordBase> UnusedRecords
        {
            get
            {
                // Includes deleted and replaced objects, so an object that was created, selected
                // and deleted without ever being drawn with has all its records reported.
                return _store.Select(o => o.Value).Concat(_deletedObjects).Where(o => o.IsIndexed && !o.HasBeenUsed).SelectMany(o => o.Records).Concat(_unusedRecords);
            }
        }

        internal MetafileBrushes GetBrushes(KnownPictureLibraries pictureLibrary, SkinTone skinToneOverride)
        {
            // The white brush is always added, so it may appear twice. Each brush's colour at this
            // moment becomes its original colour.
            var objects = _store.Select(o => o.Value).Concat(_deletedObjects).Where(o => o.HasBeenUsed).Select(o => o.Object);
            return new MetafileBrushes(pictureLibrary, skinToneOverride, objects.OfType<PlatformSolidColorBrush>().Concat(new[] { _whiteBrush }).Concat(objects.OfType<MetafilePen>().Where(p => p.Pen != null).Select(p => p.Pen.Brush).OfType<PlatformSolidColorBrush>()).Select(b => new Tuple<Color, PlatformSolidColorBrush>(b.Color, b)));
        }

        internal static readonly Type PENTYPE = typeof(MetafilePen);
        internal static readonly Type BRUSHTYPE = typeof(PlatformBrush);
        internal static readonly Type TYPEFACETYPE = typeof(MetafileTypeface);

        public void Add(uint? index, object o, RecordBase createRecord)
        {
            uint actualIndex;
            if (index == null)
            {
                // Finds the lowest free key from ObjectStoreMin upward: with keys 1, 2 and 4
                // taken, 3 is chosen.
                for (actualIndex = ObjectStoreMin; _store.ContainsKey(actualIndex); actualIndex++) ;
            }
            else
            {
                actualIndex = index.Value;
                // A replaced object moves to the deleted list so that its records are still
                // judged.
                if (_store.ContainsKey(actualIndex))
                    _deletedObjects.Add(_store[actualIndex]);
            }

            _store[actualIndex] = new ObjectInfo(o, createRecord, index != null);
        }

        public void Remove(uint id, RecordBase deleteRecord)
        {
            var o = _store[id];
            o.Records.Add(deleteRecord);

            _store.Remove(id);
            _deletedObjects.Add(o);

            // Deleting the current object empties its slot. Deleting any other object changes no
            // selection, so for an indexed one the delete record is reported unused even if the
            // object was drawn with.
            if (_currentObjects[o.Type] == o)
                _currentObjects[o.Type] = null;
            else if (o.IsIndexed)
                AddUnusedRecord(deleteRecord);
        }

        public RecordBase SelectObject(uint id, RecordBase selectRecord)
        {
            var o = _store[id];
            o.Records.Add(selectRecord);
            _currentObjects[o.Type] = o;
            // Stock entries start with no records, so for them this returns the first select
            // record ever made.
            return o.Records[0];
        }

        public T GetSelectedObjectOrDefault<T>(RecordBase getRecord) where T : class
        {
            var selectedObject = _currentObjects[typeof(T)];
            
            if (selectedObject != null)
            {
                selectedObject.Records.Add(getRecord);
                selectedObject.HasBeenUsed = true;
                return (T)selectedObject.Object;
            }
            else
            {
                Type type = typeof(T);
                if (_fallbackObjects.ContainsKey(type))
                    return _fallbackObjects[type] as T; //If we get an object of the correct type for a stock object, return it.
                else
                    throw new NotImplementedException("No default object found for this object type.");
            }
        }

        public T? PeekSelectedObject<T>() where T : class
        {
            // Unlike GetSelectedObjectOrDefault, this logs nothing and leaves HasBeenUsed
            // unchanged.
            var objectInfo = _currentObjects[typeof(T)];
            return objectInfo == null ? null : (T)objectInfo.Object;
        }

        public void AddUnusedRecord(RecordBase record)
        {
            _unusedRecords.Add(record);
        }
    }
}
