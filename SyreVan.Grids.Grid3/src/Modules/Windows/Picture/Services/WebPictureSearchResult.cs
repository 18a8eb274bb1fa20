/*
 * Wraps one image search entry and fetches its pictures over HTTP on demand. The thumbnail is
 * downloaded synchronously on first request and cached as Image. The full-size content is
 * downloaded asynchronously and replaces Image only when its bytes are recognised as an image. A
 * failed download yields null instead of throwing.
 */
using System;
using System.Net.Http;
using System.Threading.Tasks;
using SyreVan.Grids.Storage;
using SyreVan.Grids.Storage.Common;
using SyreVan.Grids.Storage.Services;
using SyreVan.Symbols;
using SyreVan.Text.TextProcessing.Symboliser;

namespace SyreVan.Grids.Grid3.Modules.Windows.Picture.Services
{
    public class WebPictureSearchResult : PictureSearchResult
    {
        private readonly Value _result;

        public WebPictureSearchResult(Value result, IPictureSearchSource pictureSearchSource)
            : base(string.Empty, null, pictureSearchSource)
        {
            _result = result;
        }

        public ISymbol LoadThumbnail()
        {
            if (Image == null)
                return Image = DownloadSymbolAsync(_result.thumbnailUrl, _result.encodingFormat).Result;
            return this.Image;
        }

        public async Task LoadFullImageAsync()
        {
            var symbol = await DownloadSymbolAsync(_result.contentUrl, _result.encodingFormat);
            if (symbol != null)
            {
                using (var stream = symbol.GetStream())
                {
                    var isImageService = ServiceProvider.CreateService<IImageSourceService>();
                    // A failed or non-image download leaves the thumbnail in place as Image.
                    if (isImageService.IsImage(stream))
                        Image = symbol;
                }
            }
        }

        private static async Task<DataSymbol> DownloadSymbolAsync(string url, string encodingFormat)
        {
            try
            {
                using (var client = new HttpClient())
                {
                    var bytes = await client.GetByteArrayAsync(url);
                    // The entry's encoding format becomes the extension, so "jpeg" gives the name
                    // BingImage.jpeg.
                    return new DataSymbol(bytes, "BingImage." + encodingFormat);
                }
            }
            catch (Exception)
            {
                // Do Nothing
            }
            return null;
        }
    }
}
