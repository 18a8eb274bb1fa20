/*
 * Stand-in for the computer's cameras (the operating system's video capture devices). There are none
 * here: the cameras are the pictures of a folder, one camera for each picture, named after the file,
 * each seeing always that picture. A picture put in the folder is a camera plugged in, noticed when the
 * cameras are next looked at. A snapshot is that picture as it is (it is not scaled); no folder, no cameras.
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

    private readonly BulkChangeObservableCollection<string> _cameraNames = new BulkChangeObservableCollection<string>();

    /// <param name="folder">The folder whose pictures are the cameras.</param>
    public CameraService(string folder)
    {
      _folder = folder;
    }

    public BulkChangeObservableCollection<string> CameraNames
    {
      get
      {
        var pictures = Pictures().Select(Path.GetFileNameWithoutExtension).ToList();
        foreach (var unplugged in _cameraNames.Except(pictures).ToList())
          _cameraNames.Remove(unplugged);
        foreach (var plugged in pictures.Except(_cameraNames).ToList())
        {
          // Whoever watches the cameras may look at them again meanwhile.
          if (!_cameraNames.Contains(plugged))
            _cameraNames.Add(plugged);
        }
        return _cameraNames;
      }
    }

    public ICamera AcquireCamera(string name)
    {
      var file = Pictures().FirstOrDefault(f => Path.GetFileNameWithoutExtension(f) == name);
      return file == null ? null : new Camera(file);
    }

    private string[] Pictures() =>
      string.IsNullOrEmpty(_folder) || !Directory.Exists(_folder)
        ? Array.Empty<string>()
        : Directory.GetFiles(_folder).Where(f => PictureExtensions.Contains(Path.GetExtension(f).ToLowerInvariant())).OrderBy(f => f, StringComparer.Ordinal).ToArray();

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
