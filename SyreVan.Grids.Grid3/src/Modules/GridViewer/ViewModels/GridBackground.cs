/*
 * Describes a grid's background as either a solid colour or an image, and tells whether that
 * background counts as light. Create picks the kind from the grid: a solid colour when the grid
 * has no background image, otherwise an image background that opens the image stream only when
 * asked. InMemoryImageGridBackground instead copies the image bytes once when it is constructed
 * and then hands out fresh read-only streams over them.
 */
using SyreVan.ComponentModel;
using SyreVan.Grids.Storage.Grid3.Grids;
using System;
using System.IO;

namespace SyreVan.Grids.Grid3.Modules.GridViewer.ViewModels
{
    public abstract class GridBackground : ViewModelBase
    {
        public abstract bool IsLight { get; }

        public static GridBackground Create(Grid grid)
        {
            if (grid.BackgroundImage == null)
                return new SolidColorGridBackground(grid.BackgroundColour);
            else
            {
                // The image is captured in a local, so the stream factory keeps using this image
                // even if the grid's background image is replaced later.
                var backgroundImage = grid.BackgroundImage;
                return new ImageGridBackground(() => backgroundImage.GetStream());
            }
        }
    }
    public class SolidColorGridBackground : GridBackground
    {
        private Common.Color _color;
        public Common.Color Color
        {
            get { return _color; }
            // Notifies IsLight as well, since lightness is computed from this colour.
            protected set
            {
                _color = value;
                NotifyOfPropertyChange("Color");
                NotifyOfPropertyChange("IsLight");
            }
        }

        public override bool IsLight
        {
            get
            {
                double h, s, l;
                Common.Color.RGBtoHSL(Color.R, Color.G, Color.B, out h, out s, out l);

                // if the background was deliberately set to transparent, assume light
                return Color.A == 0 || l > 0.5;
            }
        }

        public SolidColorGridBackground(Common.Color color)
        {
            Color = color;
        }

        public override bool Equals(object obj)
        {
            // Equality depends on the colour alone, so two instances with the same colour compare
            // equal.
            if (obj == null || !(obj is SolidColorGridBackground))
                return false;
            return ((SolidColorGridBackground)obj).Color.Equals(this.Color);
        }

        public override int GetHashCode()
        {
            return ("SolidColorGridBackground" + _color.ToString()).GetHashCode();
        }
    }
    public class ImageGridBackground : GridBackground
    {
        private readonly Func<Stream> _getImageData;
        public virtual Stream GetImageData()
        {
            // Returns null when no factory was given, as with the in-memory subclass, which passes
            // null to this constructor.
            return _getImageData?.Invoke();
        }

        public override bool IsLight
        {
            // Image backgrounds are always treated as dark.
            get { return false; }
        }

        public ImageGridBackground(Func<Stream> getImageData)
        {
            _getImageData = getImageData;
        }
    }
    public class InMemoryImageGridBackground : ImageGridBackground
    {
        private readonly MemoryStream _imageData = new MemoryStream();
        public override Stream GetImageData()
        {
            // Each call returns a new non-writable stream over a copy of the buffered bytes, so a
            // caller can read and dispose it without affecting later calls.
            return new MemoryStream(_imageData.ToArray(), false);
        }

        public InMemoryImageGridBackground(Func<Stream> getImageData) : base(null)
        {
            // The source stream is read once and disposed here; the factory itself is not kept.
            using (var imageData = getImageData.Invoke())
            {
                imageData.CopyTo(_imageData);
            }
            _imageData.Seek(0, SeekOrigin.Begin);
        }
    }
}
