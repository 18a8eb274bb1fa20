using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Framework.Media;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.MusicVideo.ViewModels;
using SyreVan.Grids.Storage.PlugIns.MediaPlayer;
using SyreVan.Symbols;
using System.Linq;

namespace SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.MusicVideo;

/// <summary>
/// Content item for the list of artists
/// </summary>
internal class ArtistCellContent : MediaCellContentBase
{
    private readonly IMusicPlayer _player;
    private ISymbol? _image;

    /// <summary>
    /// The artist object for this content item
    /// </summary>
    public string Artist { get; private set; }

    /// <summary>
    /// Symbol used to represent this artist
    /// </summary>
    public override ISymbol? Image
    {
        get
        {
            return _image ??= _player.GetAlbums(Artist)
                                     .Select(a => AudioTrackMediaViewModel.GetAlbumArt(a, _player))
                                     .Where(a => a != null)
                                     .FirstOrDefault() ?? base.Image;
        }
        protected set => base.Image = value;
    }

    /// <summary>
    /// Operation is supported
    /// </summary>
    public override bool IsAutoContentNavigator => true;

    /// <summary>
    /// Creates a new ArtistCellContent object
    /// </summary>
    /// <param name="artist">An artist object</param>
    public ArtistCellContent(string artist, IMusicPlayer player) : base(AudioTrackMediaViewModel.GetArtistText(artist), MusicVideoConstants.ArtistSymbol)
    {
        _player = player;
        Artist = artist;
    }

}
