/*
 * Supplies the music and video auto-content cells: a source that holds a list of media cell
 * contents, plus cell types for audio tracks, genres, playlists and albums. SetContent copies the
 * incoming items. It then swaps the list on the UI thread, disposes the previous items, stores the
 * indexing and raises a change notification. GetItems hands out whichever list is current at that
 * moment. Each media cell gets one select command and sorts by its own SortOrder. Genre and album
 * cells flag themselves as navigators, and album cells fetch their art lazily from the music
 * player.
 */
using Newtonsoft.Json;
using SyreVan.ComponentModel;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.AutoContent;
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Grids.Storage.PlugIns.Framework;
using SyreVan.Grids.Storage.PlugIns.Framework.SpecialCells;
using SyreVan.Grids.Storage.PlugIns.MediaPlayer;
using SyreVan.Grids.Storage.PlugIns.MediaPlayer.AutoContentCells;
using SyreVan.Services;
using SyreVan.Symbols;
using SyreVan.Threading;
using SyreVan.Translation;
using System.Collections.Generic;

namespace SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.MusicVideo
{
    class MusicVideoAutoContentSource : AutoContentSource
    {
        #region Private Fields

        /// <summary>
        /// Reported through the Indexing property; it stays null until the UI-thread step of
        /// SetContent has run at least once.
        /// </summary>
        protected AutoContentIndexing _indexing;
        /// <summary>
        /// Replaced as a whole by SetContent rather than changed in place, and the items of the
        /// replaced list are disposed.
        /// </summary>
        private List<Framework.Media.MediaCellContentBase> _items = new List<Framework.Media.MediaCellContentBase>();

        #endregion

        #region Public API

        /// <summary>
        /// Caption is the translated format string with the index filled in; index 3, for example,
        /// gives the translation of "Music/video 3", shown with the music symbol.
        /// </summary>
        public static CellContentBase CreateSampleContent(int index)
        {
            return new CellContent(string.Format(StringTranslator.T("Music/video {0}", "Auto Content"), index), new LibrarySymbol("[GRID3X]music.wmf"));
        }

        #endregion

        #region IAutoContentSource

        /// <summary>
        /// Returns the live list, not a copy, and never supplies a separate last-page item.
        /// </summary>
        public override IEnumerable<CellContentBase> GetItems(out CellContentBase optionalLastPageItem)
        {
            optionalLastPageItem = null;
            return _items;
        }

        public override AutoContentIndexing Indexing
        {
            get
            {
                return _indexing;
            }
        }

        public override AutoContentInfoDefinitionBase CellInfo => MusicAndVideoAutoContentInfo.Instance;

        /// <summary>
        /// Media cells sort by their own SortOrder; any other content falls back to the base
        /// ordering.
        /// </summary>
        public override int GetSortOrder(CellContentBase cellContent)
        {
            if (cellContent is Framework.Media.MediaCellContentBase contentMedia)
                return contentMedia.SortOrder;

            return base.GetSortOrder(cellContent);
        }

        #endregion

        #region ISpecialCellsSource

        /// <summary>
        /// Yields exactly one select command for a media cell and nothing for any other content.
        /// </summary>
        public override IEnumerable<Command> GetCommands(CellContentBase cellContent)
        {
            if (cellContent is Framework.Media.MediaCellContentBase)
            {
                yield return MusicVideoSelectAutoContentCellCommandDefinition.CreateCommand(cellContent);
            }
        }

        #endregion

        #region Internal API

        /// <summary>
        /// The items are copied on the calling thread, but the swap runs through the dispatcher, so
        /// GetItems can still return the old list until that call runs. The false argument is
        /// passed unchanged to InvokeOnUIThread, and goToFirstPage is forwarded to
        /// RaiseAutoContentChanged.
        /// </summary>
        internal void SetContent(IEnumerable<Framework.Media.MediaCellContentBase> items, AutoContentIndexing contentIndexing, bool goToFirstPage = true)
        {
            // copy the items, as the IEnumerable could be the current list itself
            List<Framework.Media.MediaCellContentBase> newItems = new List<Framework.Media.MediaCellContentBase>(items);

            ServiceContainer.GlobalInstance.GetService<IDispatcher>().InvokeOnUIThread(() =>
            {
                // cache the old content for cleanup, then clean it up after its replaced
                var oldItems = _items;

                // set the new content
                _items = newItems;
                // Disposal happens only after the new list is in place, so _items is never left
                // pointing at the disposed items.
                foreach (var item in oldItems)
                {
                    item.Dispose();
                }

                _indexing = contentIndexing;
                // The notification comes last, after both the items and the indexing are updated,
                // so listeners see the two values as a matching pair.
                RaiseAutoContentChanged(goToFirstPage, true);
            }, false);
        }


        #endregion
    }

    /// <summary>
    /// Cell for one track that also keeps its playlist. The caption is "Title - Artist" when
    /// includeArtistInCaption is set (for example "Song - Band") and the title alone otherwise; no
    /// symbol is passed.
    /// </summary>
    class AudioTrackCellContent : Framework.Media.MediaCellContentBase
    {
        #region Public Properties

        public IAudioTrack AudioTrack { get; private set; }
        public IAudioPlaylist Playlist { get; private set; }

        #endregion

        #region Public API

        public AudioTrackCellContent(IAudioPlaylist playlist, IAudioTrack audioTrack, bool includeArtistInCaption) :
            base(includeArtistInCaption ? $"{audioTrack.Title} - {audioTrack.Artist}" : audioTrack.Title, null)
        {
            AudioTrack = audioTrack;
            Playlist = playlist;
        }

        #endregion
    }

    /// <summary>
    /// Genre cell shown with the genre symbol; unlike track cells, it is flagged as an auto-content
    /// navigator.
    /// </summary>
    class GenreCellContent : Framework.Media.MediaCellContentBase
    {
        #region Public API

        public GenreCellContent(string caption) : base(caption, MusicVideoConstants.GenreSymbol)
        { }

        #endregion

        #region Framework.Media.MediaCellContentBase Implementation

        public override bool IsAutoContentNavigator => true;

        #endregion
    }

    /// <summary>
    /// Cell captioned with the playlist's name and shown with the playlist symbol; it keeps the
    /// playlist object for later use.
    /// </summary>
    class PlaylistCellContent : Framework.Media.MediaCellContentBase
    {
        #region Public Properties

        public IAudioPlaylist Playlist { get; private set; }

        #endregion
        #region Public API

        public PlaylistCellContent(IAudioPlaylist playlist) : base(playlist.Name, MusicVideoConstants.PlaylistSymbol)
        {
            Playlist = playlist;
        }

        #endregion
    }

    class AlbumCellContent : Framework.Media.MediaCellContentBase
    {
        #region Private Fields

        private readonly IMusicPlayer _player;
        /// <summary>
        /// Holds the resolved album art after the first read of Image.
        /// </summary>
        private ISymbol _image;

        #endregion
        #region Public Properties

        internal string Album { get; private set; }

        #endregion

        #region Public API

        /// <summary>
        /// The caption comes from the view model's GetAlbumText, while the raw album name is kept
        /// in Album for the art lookup.
        /// </summary>
        public AlbumCellContent(string album, IMusicPlayer player) : base(ViewModels.AudioTrackMediaViewModel.GetAlbumText(album), MusicVideoConstants.AlbumSymbol)
        {
            _player = player;
            Album = album;
        }

        #endregion

        #region Framework.Media.MediaCellContentBase Implementation

        public override ISymbol Image
        {
            get
            {
                // The first read asks the view model for art using the album and the player,
                // falling back to base.Image when none is found. The result is cached, and the
                // setter writes only to base.Image, so once _image is filled, a later assigned
                // image is not returned.
                return _image ?? (_image = ViewModels.AudioTrackMediaViewModel.GetAlbumArt(Album, _player) ?? base.Image);
            }
            protected set
            {
                base.Image = value;
            }
        }

        public override bool IsAutoContentNavigator => true;

        #endregion
    }
}
