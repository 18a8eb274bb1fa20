using SyreVan.ComponentModel;
using SyreVan.Grids.Grid3.Modules.GridViewer.ViewModels.CellContentViewModels.CaptionAndImage;
using SyreVan.Grids.Storage.Grid3.Grids;
using SyreVan.Symbols;

namespace SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Speech
{
    /// <summary>
    /// Abstract base class for a content view model that changes its image according to an opacity value.
    /// Implements UI binding properties.
    /// </summary>
    public abstract class VolumeImageContentViewModel : CellEditableCaptionContentViewModel
    {
        private bool _mute;
        private int _volume;

        /// <summary>
        /// Gets whether the volume control is muting audio output.
        /// </summary>
        public bool Mute
        {
            get { return _mute; }
            protected set
            {
                if (_mute == value) return;
                _mute = value;
                NotifyOfPropertyChange(nameof(Mute));
            }
        }

        /// <summary>
        /// Gets the volume setting.
        /// </summary>
        public int Volume
        {
            get { return _volume; }
            protected set
            {
                if (_volume == value) return;
                _volume = value;
                NotifyOfPropertyChange(nameof(Volume));
            }
        }

        /// <summary>
        /// Gets the the image source.
        /// </summary>
        public virtual ISymbol SourceImage => null;

        /// <summary>
        /// Gets the opacity of the image.
        /// </summary>
        [DependsOn(nameof(Mute))]
        public double NumberOpacity
        {
            get { return Mute ? 0.5 : 1.0; }
        }

        /// <summary>
        /// Initializes a new <see cref="VolumeImageContentViewModel"/> class.
        /// </summary>
        /// <param name="captionAndImageContent">The content control providing caption/image.</param>
        protected VolumeImageContentViewModel(CaptionAndImageCellContent? captionAndImageContent)
            : base(captionAndImageContent)
        {
        }
    }
}
