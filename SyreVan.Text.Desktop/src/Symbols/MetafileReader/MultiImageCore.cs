using System;
using System.IO;
using System.Windows;
using System.Windows.Media;
using SyreVan.Drawing;
using SyreVan.Services;
using SyreVan.Symbols.SymbolLibraryService;

namespace SyreVan.Symbols.MetafileReader
{
    /// <summary>
    /// Shows one symbol inside an element: the symbol's picture (a metafile or a bitmap, with its licence banner) is
    /// read once into a drawing, which is recoloured through <see cref="Visual"/> and drawn where the element asks.
    /// </summary>
    public class MultiImageCore
    {
        /// <summary>The symbol read, or null when none is loaded or it could not be read.</summary>
        public MultiImageVisual Visual { get; private set; }

        public void Load(ISymbol symbol, PlatformFlowDirection flowDirection, FrameworkElement owner)
        {
            Clear();

            SymbolResult result;
            Stream data;
            LicenceBanners banners;
            switch (symbol)
            {
                case DataSymbol dataSymbol:
                    // A picture of the user's own carries no library licence.
                    result = new SymbolResult { RequestStatus = SymbolRequestStatus.Available };
                    data = dataSymbol.GetStream();
                    banners = LicenceBanners.None;
                    break;
                case LibrarySymbol librarySymbol:
                    var libraries = ServiceContainer.GlobalInstance.GetServiceOrDefault<ISymbolLibraryService>();
                    var reference = librarySymbol.SymbolReference;
                    result = libraries?.GetSymbol(reference, flowDirection, false);
                    data = result?.RequestStatus == SymbolRequestStatus.Available ? libraries.GetLibrary(reference.LibraryId).GetArchiveEntry(reference.SymbolId)?.Read() : null;
                    banners = LicenceBanners.All;
                    break;
                default:
                    return;
            }

            if (data == null)
                return;

            var drawing = new PlatformDrawingContext();
            using (data)
            {
                MetafileRenderer.Render(drawing, KnownPictureLibraries.Other, symbol.SkinTone, data, result, banners, out var bounds, out var brushes, out _, false);
                if (!bounds.IsEmpty)
                    Visual = new MultiImageVisual(drawing, bounds, brushes, owner);
            }
        }

        public void Clear()
        {
            Visual?.Dispose();
            Visual = null;
        }

        /// <summary>The size the symbol takes within <paramref name="constraint"/>, keeping its aspect ratio.</summary>
        public Common.Size Measure(Common.Size constraint)
        {
            return Visual == null ? Common.Size.Empty : MultiImageUtility.Measure(constraint, Visual.Bounds.Size);
        }

        /// <param name="transformToRoot">Where the element lies on screen (<see cref="TransformToRoot"/>); drawing in
        /// the element's own coordinates, this plain form does not need it.</param>
        public void Render(DrawingContext drawingContext, Rect rect, Transform transformToRoot)
        {
            Visual?.Render(drawingContext, rect);
        }

        /// <summary>The transform from an element of the given size to the root of its visual tree.</summary>
        public static Transform TransformToRoot(Size size, System.Windows.Media.Visual element)
        {
            var source = PresentationSource.FromVisual(element);
            if (source?.RootVisual == null)
                return Transform.Identity;
            return element.TransformToAncestor(source.RootVisual) as Transform ?? Transform.Identity;
        }
    }

    /// <summary>A symbol read into a drawing: its colours follow the text colour (monochrome symbols) and the default skin tone.</summary>
    public sealed class MultiImageVisual : IDisposable
    {
        private readonly PlatformDrawingContext _drawing;
        private readonly MetafileBrushes _brushes;
        private readonly FrameworkElement _owner;
        private Color _monochromeSymbolColor = Colors.Black;
        private SkinTone _defaultSkinTone;

        internal MultiImageVisual(PlatformDrawingContext drawing, Common.Rect bounds, MetafileBrushes brushes, FrameworkElement owner)
        {
            _drawing = drawing;
            Bounds = bounds;
            _brushes = brushes;
            _owner = owner;
        }

        public Common.Rect Bounds { get; }

        public Color MonochromeSymbolColor
        {
            get => _monochromeSymbolColor;
            set
            {
                _monochromeSymbolColor = value;
                UpdateBrushes();
            }
        }

        public SkinTone DefaultSkinTone
        {
            get => _defaultSkinTone;
            set
            {
                _defaultSkinTone = value;
                UpdateBrushes();
            }
        }

        private void UpdateBrushes()
        {
            if (_brushes != null && _brushes.Update(_monochromeSymbolColor.ToCommonColor(), _defaultSkinTone))
                _owner?.InvalidateVisual();
        }

        /// <summary>Draws the symbol scaled into <paramref name="rect"/>.</summary>
        internal void Render(DrawingContext drawingContext, Rect rect)
        {
            var target = new PlatformDrawingContext(drawingContext);
            target.PushTransform(TransformHelper.GetTransformBetweenRects(Bounds, new Common.Rect(rect.X, rect.Y, rect.Width, rect.Height)));
            target.DrawDrawing(_drawing);
            target.Pop();
        }

        public void Dispose()
        {
            _drawing.Dispose();
        }
    }
}
