/*
 * Pairs an object's text content with its unquoted ETag.
 */
namespace SyreVan.Grids.Storage.Services;

public class S3Resource
{
    public S3Resource(string content, string etag)
    {
        Content = content;
        ETag = etag;
    }

    public string Content { get; }
    public string ETag { get; }
}
