/*
 * Stand-in for the Dropbox SDK's file types (Dropbox.Api, not served here). It holds the data types
 * the sync code names: the metadata of a remote entry, an upload session's cursor, folder listings
 * and the error a delete gives for a path that is gone. The cloud itself is reached through the
 * program's own IDropboxClient.
 */
using System.Collections.Generic;

namespace Dropbox.Api.Files
{
    /// <summary>A remote entry (file, folder or deleted entry).</summary>
    public abstract class Metadata
    {
        protected Metadata(string name, string pathLower, string pathDisplay)
        {
            Name = name;
            PathLower = pathLower;
            PathDisplay = pathDisplay;
        }

        public string Name { get; }

        public string PathLower { get; }

        public string PathDisplay { get; }

        public bool IsFile => this is FileMetadata;

        public FileMetadata AsFile => this as FileMetadata;

        public bool IsFolder => this is FolderMetadata;

        public bool IsDeleted => this is DeletedMetadata;
    }

    public class FileMetadata : Metadata
    {
        public FileMetadata(string name, string pathLower, string pathDisplay, string rev, ulong size, string contentHash = null)
            : base(name, pathLower, pathDisplay)
        {
            Rev = rev;
            Size = size;
            ContentHash = contentHash;
        }

        public string Rev { get; }

        public ulong Size { get; }

        public string ContentHash { get; }
    }

    public class FolderMetadata : Metadata
    {
        public FolderMetadata(string name, string pathLower, string pathDisplay)
            : base(name, pathLower, pathDisplay)
        {
        }
    }

    public class DeletedMetadata : Metadata
    {
        public DeletedMetadata(string name, string pathLower, string pathDisplay)
            : base(name, pathLower, pathDisplay)
        {
        }
    }

    /// <summary>Where an upload session has got to. Kept in the sync queue between runs, so it can be written and read back.</summary>
    public class UploadSessionCursor
    {
        public UploadSessionCursor()
        {
        }

        public UploadSessionCursor(string sessionId, ulong offset)
        {
            SessionId = sessionId;
            Offset = offset;
        }

        public string SessionId { get; set; }

        public ulong Offset { get; set; }
    }

    public class ListFolderResult
    {
        public ListFolderResult(IList<Metadata> entries, string cursor, bool hasMore)
        {
            Entries = entries;
            Cursor = cursor;
            HasMore = hasMore;
        }

        public IList<Metadata> Entries { get; }

        public string Cursor { get; }

        public bool HasMore { get; }
    }

    public class ListFolderLongpollResult
    {
        public ListFolderLongpollResult(bool changes, ulong? backoff = null)
        {
            Changes = changes;
            Backoff = backoff;
        }

        public bool Changes { get; }

        public ulong? Backoff { get; }
    }

    public class LookupError
    {
        public LookupError(bool isNotFound)
        {
            IsNotFound = isNotFound;
        }

        public bool IsNotFound { get; }
    }

    public class DeleteError
    {
        public DeleteError(LookupError pathLookup)
        {
            AsPathLookup = pathLookup == null ? null : new PathLookup(pathLookup);
        }

        public bool IsPathLookup => AsPathLookup != null;

        public PathLookup AsPathLookup { get; }

        public sealed class PathLookup
        {
            public PathLookup(LookupError value)
            {
                Value = value;
            }

            public LookupError Value { get; }
        }
    }
}
