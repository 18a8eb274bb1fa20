using System;
using System.Collections.Generic;
using SyreVan.Common;
using SyreVan.Drawing;
using SyreVan.Symbols.MetafileReader.Records;
using SyreVan.Symbols.SymbolLibraryService;

namespace SyreVan.Symbols.MetafileReader
{
    /// <summary>
    /// The playback device context of one metafile being read: where records draw, the objects they create, the
    /// mapping from the metafile's picture frame to its logical coordinates, the world transform and clip in force,
    /// and, while a metafile is optimised, the byte map and the records found unused.
    /// </summary>
    internal sealed class DrawingStateManager : IDisposable
    {
        /// <summary>The fill colour of the rectangles and polygons that mark out the intended bounds of a Widgit symbol.</summary>
        internal static readonly Color WidgitMarkerColor = Color.FromRgb(0xFF, 0x00, 0xFF);

        private readonly Stack<(DrawingState State, PlatformTransform WorldTransform, PlatformGeometry Clip)> _savedStates = new Stack<(DrawingState, PlatformTransform, PlatformGeometry)>();
        private PlatformTransform _worldTransform = PlatformFactory.IdentityTransform;
        private PlatformGeometry _clip;
        private int _pushCount;

        public DrawingStateManager(PlatformDrawingContext drawingContext, KnownPictureLibraries pictureLibrary, Dictionary<long, byte?>? byteOptimisations)
        {
            DrawingContext = drawingContext;
            PictureLibrary = pictureLibrary;
            ByteOptimisations = byteOptimisations;
            ObjectStore = new ObjectStore();
            DrawingState = new DrawingState(ObjectStore);
        }

        public PlatformDrawingContext DrawingContext { get; }

        public KnownPictureLibraries PictureLibrary { get; }

        /// <summary>While a metafile is optimised, its bytes by offset: a replacement byte, or null to leave the byte out.</summary>
        public Dictionary<long, byte?>? ByteOptimisations { get; }

        public ObjectStore ObjectStore { get; }

        public DrawingState DrawingState { get; private set; }

        /// <summary>The picture frame, in 0.01 mm.</summary>
        public Rect Frame { get; set; }

        /// <summary>The size of the reference device, in pixels.</summary>
        public Size DeviceSize { get; set; }

        /// <summary>The size of the reference device, in millimetres.</summary>
        public Size Millimeters { get; set; }

        public Rect Viewport { get; set; }

        public Rect Window { get; set; }

        /// <summary>The window extent as a WMF set it, signs kept.</summary>
        public Point OriginalSize { get; set; }

        /// <summary>The current position of WMF line drawing.</summary>
        public Point DrawingPosition { get; set; }

        public int MiterLimit { get; set; } = 10;

        /// <summary>The world transform; records draw in world coordinates under it.</summary>
        public PlatformTransform WorldTransform
        {
            get => _worldTransform;
            set
            {
                _worldTransform = value;
                ApplyWorldTransformAndClip();
            }
        }

        /// <summary>The clip, in world coordinates, or null.</summary>
        public PlatformGeometry Clip
        {
            get => _clip;
            set
            {
                _clip = value;
                ApplyWorldTransformAndClip();
            }
        }

        /// <summary>The bounds that Widgit marker shapes announced, or null where there were none.</summary>
        public List<Rect>? WidgitBoundsMarkers { get; private set; }

        public IEnumerable<RecordBase> UnusedRecords => ObjectStore.UnusedRecords;

        /// <summary>Records a marker of the intended bounds; the record that drew it is not drawn.</summary>
        public void AddBoundsMarker(RecordBase record, Rect bounds)
        {
            (WidgitBoundsMarkers ??= new List<Rect>()).Add(bounds);
            ObjectStore.AddUnusedRecord(record);
        }

        public bool IsWidgitMarkerBrushSelected()
        {
            return ObjectStore.PeekSelectedObject<PlatformBrush>() is PlatformSolidColorBrush brush && brush.Color == WidgitMarkerColor;
        }

        /// <summary>Saves the state (SaveDC).</summary>
        public void PushDrawingState()
        {
            _savedStates.Push((DrawingState, _worldTransform, _clip));
            DrawingState = DrawingState.Clone();
        }

        /// <summary>Restores the state saved last (RestoreDC); without one, nothing changes.</summary>
        public void PopDrawingState()
        {
            if (_savedStates.Count == 0)
                return;

            (DrawingState, _worldTransform, _clip) = _savedStates.Pop();
            ApplyWorldTransformAndClip();
        }

        /// <summary>Undoes the world transform and clip on the drawing context.</summary>
        public void Dispose()
        {
            for (; _pushCount > 0; _pushCount--)
                DrawingContext.Pop();
        }

        private void ApplyWorldTransformAndClip()
        {
            Dispose();

            if (!_worldTransform.IsIdentity)
            {
                DrawingContext.PushTransform(_worldTransform);
                _pushCount++;
            }

            if (_clip != null)
            {
                DrawingContext.PushClip(_clip);
                _pushCount++;
            }
        }
    }
}
