/*
 * Represents a video file as a symbol whose picture is a thumbnail obtained from the video player
 * for the file path. The thumbnail bytes are cached after the first successful fetch, and each
 * read of PictureStream returns a new stream over those bytes.
 */
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.MusicVideo;
using SyreVan.Grids.Storage;
using SyreVan.Grids.Storage.Common;
using SyreVan.Symbols;


namespace SyreVan.Grids.Grid3.Framework.Symbols
{
    public class VideoSymbol : FileSymbol, ISymbol
    {
        private readonly IVideoPlayer _player;

        private byte[]? _thumbnail;

        public override Stream PictureStream
        {
            get
            {
                // A null result from the player is not cached, so the fetch is tried again on the
                // next read.
                if (_thumbnail == null)
                {
                    _thumbnail = _thumbnail = _player.ThumbnailFile(PictureReference);
                }
                if (_thumbnail != null)
                {
                    return new MemoryStream(_thumbnail);
                }
                return null;
            }
        }

        public VideoSymbol(string path, IVideoPlayer player)
            : base(path)
        {
            _player = player;
        }

        public override ISymbol Clone()
        {
            return new VideoSymbol(PictureReference, _player);
        }

        public override bool ContentEquals(ISymbol symbol)
        {
            // Content matches only another video symbol with an identical, case-sensitive path
            // string.
            return symbol is VideoSymbol videoSymbol && videoSymbol.PictureReference == PictureReference;
        }
    }
}
