/*
 * Supplies auto content cells that list the application windows reported by the computer control
 * service. Each cell gets a command carrying that window's handle. It can subscribe to window-list
 * changes and refresh its items when they fire, and disposal removes the subscription. Without the
 * service it yields no items, and registration does nothing.
 */
using System.Collections.Generic;
using System.Linq;
using SyreVan.Grids.Grid3.Framework.Commands;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.AutoContent;
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Grids.Storage.PlugIns.ComputerControl;
using SyreVan.Grids.Storage.PlugIns.ComputerControl.AutoContentCells;
using SyreVan.Grids.Storage.PlugIns.Framework.SpecialCells;
using SyreVan.Services;
using SyreVan.Symbols;
using SyreVan.Translation;

namespace SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.ComputerControl
{
    class WindowsAutoContentSource : AutoContentSource
    {
        private readonly IWindowCollection _windows;
        /// <summary>
        /// Guards against adding the handler twice, which would cause a double refresh on each
        /// change.
        /// </summary>
        private bool _isApplicationWindowsEventRegistered;

        public override AutoContentInfoDefinitionBase CellInfo
        {
            get { return WindowsAutoContentInfo.Instance; }
        }

        public override IEnumerable<CellContentBase> GetItems(out CellContentBase optionalLastPageItem)
        {
            optionalLastPageItem = null;
            // Items are built lazily from the current window list each time they are enumerated;
            // no last-page item is provided.
            return _windows == null ? Enumerable.Empty<CellContentBase>() : _windows.ApplicationWindows.Select(w => new WindowCellContent(w));
        }

        public WindowsAutoContentSource()
        {
            var cc = ServiceContainer.GlobalInstance.GetService<IComputerControlImplementation>();
            // _windows stays null when the service is missing, which the other members check
            // before use.
            if (cc != null)
                _windows = cc.Windows;
        }

        internal void RegisterApplicationWindowUpdateEvent()
        {
            if (_windows != null && !_isApplicationWindowsEventRegistered)
            {
                _windows.ApplicationWindowsChanged += HandleWindowsChanged;
                _isApplicationWindowsEventRegistered = true;
            }
        }

        /// <summary>
        /// Removing a handler that was never added is a no-op for .NET events, so unregistering
        /// twice is harmless.
        /// </summary>
        internal void UnregisterApplicationWindowUpdateEvent()
        {
            if (_windows != null)
            {
                _windows.ApplicationWindowsChanged -= HandleWindowsChanged;
                _isApplicationWindowsEventRegistered = false;
            }
        }

        private void HandleWindowsChanged(object sender, System.EventArgs e)
        {
            Refresh();
        }

        /// <summary>
        /// Builds placeholder content with a translated label numbered by index and a window
        /// symbol, without any real window.
        /// </summary>
        public static CellContentBase CreateSampleContent(int index)
        {
            return new WindowCellContent(string.Format(StringTranslator.T("Program {0}", "Auto Content"), index), new LibrarySymbol("[GRID3X]window.wmf"));
        }
        
        public override IEnumerable<Command> GetCommands(CellContentBase cellContent)
        {
            var command = new Command(WindowAutoContentCommandDefinition.Instance);
            // The cast expects WindowCellContent and throws for any other content; a window-less
            // cell still yields a command, only without a handle.
            if (((WindowCellContent)cellContent).Window != null)
                WindowAutoContentCommandDefinition.SetWindowHandle(command.Parameters, ((WindowCellContent)cellContent).Window.HWnd);

            yield return command;
        }

        protected override void OnDispose()
        {
            // Unsubscribes before base disposal so the service no longer holds a handler that
            // refreshes a disposed source.
            UnregisterApplicationWindowUpdateEvent();
            base.OnDispose();
        }
    }
}
