/*
 * Exposes a camera's image as an untyped object and an awaitable SnapShot that returns FileData,
 * with an optional nullable size cap. Its Dispose takes an Action to continue with.
 */
using System.Threading.Tasks;
using SyreVan.Grids.Grid3.Framework.Diagnostics;
using SyreVan.Grids.Grid3.Framework.Files;
using DirectShowLib;
using System;
using System.Drawing.Imaging;
using System.Windows.Media.Imaging;
using System.Windows;
using SyreVan.Grids.Storage.Common;
using SyreVan.Grids.Grid3.Framework.Metrics;
using CaptureOnce.Toolkit;
using USBeCamLib;

namespace SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Photos
{
  public interface ICamera
  {
    object BitmapSource { get; }

    Task<FileData> SnapShot(int? maxImageSize = null);

    void Dispose(System.Action continueWith);
  }
}
