/*
 * Abstractions for browsing photo and video libraries as trees of folders and files. A provider
 * creates photo or video folder sources from a CompareInfo, and sources hand out folders by name
 * or by known location. Each folder lists its subfolders and files, links to its parent and can be
 * refreshed. Files expose a path, name and caption, open a stream, produce a symbol and can be
 * deleted.
 */
using SyreVan.Symbols;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Framework.Media;

public interface IMediaFile
{
    string FullPath { get; }
    string Name { get; }
    string Caption { get; }

    Stream Read();
    ISymbol GetSymbol();

    void Delete();
}
public interface IMediaFolder : IDisposable
{
    string Name { get; }
    IMediaFolder Parent { get; }

    IReadOnlyList<IMediaFolder> SubFolders { get; }
    IReadOnlyList<IMediaFile> Files { get; }

    void Refresh(bool includeSubfolders);
}

public interface IMediaFolderSource
{
    IMediaFolder GetFolder(string folderName);
}

public interface IMediaFolderSourceProvider
{
    IPhotoFolderSource CreatePhotoLibrarySource(CompareInfo compareInfo);
    IVideoFolderSource CreateVideoLibrarySource(CompareInfo compareInfo);
}

public interface IPhotoFolderSource : IMediaFolderSource
{
    IMediaFolder GetFolder(KnownPhotoFolder folder);
    void SavePhoto(KnownPhotoFolder folder, SyreVan.Grids.Storage.Common.FileData photo);
}

public interface IVideoFolderSource : IMediaFolderSource
{
    IMediaFolder GetMyVideosFolder();
}

public enum KnownPhotoFolder
{
    MyPictures,
    Snapshots,
    Attachments
}
