/*
 * Machine-wide general preferences: viewer title-bar mode, update checks, front and rear camera
 * names, printer name, printer properties kept in an external file, and edge gestures. The
 * constructor shows the menu bar and turns update checks on.
 */
using System;
using System.ComponentModel;
using SyreVan.Common.Serialization;
using SyreVan.ComponentModel;
using SyreVan.Grids.Storage.Common;
using SyreVan.Grids.Storage.PCSpeak;
using SyreVan.Grids.Storage.Windows.Speech;
using SyreVan.Grids.Storage.XmlSerialization;

namespace SyreVan.Grids.Storage.Grid3.ComputerSettings
{
    public class GeneralSettings : KeepsUnknownNodesBase
    {
        public ShowViewerTitleBarType ShowViewerTitleBar { get; set; }

        public Boolean CheckForUpdates { get; set; }

        public string FrontFacingCameraName { get; set; }

        public string RearFacingCameraName { get; set; }

        /// <summary>
        /// Returns the front name when isFrontCamera is true and the rear name otherwise. Either
        /// may be null if it was never set.
        /// </summary>
        public string GetCameraName(bool isFrontCamera) => isFrontCamera ? FrontFacingCameraName : RearFacingCameraName;

        public string PrinterName { get; set; }

        /// <summary>
        /// Marked for storage in an external file named by the attribute rather than inline.
        /// </summary>
        [XmlExternalFile("Printer")]
        public FileData PrinterProperties { get; set; }

        /// <summary>
        /// The attribute records false as the default. Nothing in this class applies it, and a new
        /// bool is false anyway.
        /// </summary>
        [DefaultValue(false)]
        public bool EnableEdgeGestures { get; set; }

        public GeneralSettings()
        {
            ShowViewerTitleBar = ShowViewerTitleBarType.ShowMenuBar;
            CheckForUpdates = true;
        }
    }
}
