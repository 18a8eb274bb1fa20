/*
 * Lists camera names in a BulkChangeObservableCollection of strings and hands out an ICamera for a
 * name through AcquireCamera. ICamera does not extend IDisposable, so cleanup of the returned
 * camera goes through its Dispose(Action) overload.
 */
using SyreVan.Grids.Grid3.Framework.Diagnostics;
using SyreVan.Grids.Grid3.Framework.UI;
using CaptureOnce.Toolkit.ViewModels;
using CaptureOnce.Toolkit;
using DirectShowLib;
using StandardMVVM;
using SyreVan.Grids.Grid3.Framework.Collections;
using TinyMessenger;
using SyreVan.Grids.Grid3.Framework.Messaging;
using SyreVan.Grids.Grid3.Modules.GridViewer.ViewModels;
using SyreVan.Grids.Grid3.Modules.GridViewer.Events;
using SyreVan.Collections.Generic;
using SyreVan.ComponentModel;
using SyreVan.Grids.Grid3.Framework.Environment;
using USBeCamLib;

namespace SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Photos
{
  public interface ICameraService
  {
    BulkChangeObservableCollection<string> CameraNames { get; }
    ICamera AcquireCamera(string name);
  }
}
