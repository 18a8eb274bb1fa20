/*
 * Stand-in for the computer's cameras (the operating system's video capture devices). There are none
 * here: the cameras are the pictures of a folder, one camera for each picture, named after the file,
 * each seeing always that picture. A snapshot is that picture as it is (it is not scaled); no folder,
 * no cameras.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using SyreVan.Collections.Generic;
using SyreVan.Grids.Storage.Common;

namespace SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Photos
{
  public class CameraService : ICameraService
  {
    private static readonly string[] PictureExtensions = { ".jpg", ".jpeg", ".png", ".bmp", ".gif" };
    private readonly string _folder;

    /// <param name="folder">The folder whose pictures are the cameras.</param>
    public CameraService(string folder)
    {
      _folder = folder;
      if (!string.IsNullOrEmpty(folder) && Directory.Exists(folder))
      {
        foreach (var file in Directory.GetFiles(folder).Where(f => PictureExtensions.Contains(Path.GetExtension(f).ToLowerInvariant())).OrderBy(f => f, StringComparer.Ordinal))
          CameraNames.Add(Path.GetFileNameWithoutExtension(file));
      }
    }

    public BulkChangeObservableCollection<string> CameraNames { get; } = new BulkChangeObservableCollection<string>();

    public ICamera AcquireCamera(string name)
    {
      if (!CameraNames.Contains(name))
        return null;
      var file = Directory.GetFiles(_folder).First(f => Path.GetFileNameWithoutExtension(f) == name && PictureExtensions.Contains(Path.GetExtension(f).ToLowerInvariant()));
      return new Camera(file);
    }

    private class Camera : ICamera
    {
      private readonly string _file;

      public Camera(string file)
      {
        _file = file;
      }

      /// <summary>What the camera sees.</summary>
      public object BitmapSource => new FileSymbol(_file);

      public Task<FileData> SnapShot(int? maxImageSize = null) =>
        Task.FromResult(FileData.FromBytes("Snapshot" + Path.GetExtension(_file), File.ReadAllBytes(_file)));

      public void Dispose(Action continueWith) => continueWith?.Invoke();
    }
  }
}
