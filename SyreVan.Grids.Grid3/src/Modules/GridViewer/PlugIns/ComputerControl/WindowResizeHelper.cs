/*
 * Places windows for the computer control plug-in: moving and resizing by offset or to absolute
 * values, docking beside the grid window, aligning within a screen and moving to the next screen.
 * Each operation builds a target rectangle and hands it to SetWindowPosition. That step restores a
 * maximized window, enforces a 20-unit minimum size, clamps into a screen's bounds and applies the
 * result. Screens and windows come from the computer control service, and looking it up throws
 * InvalidOperationException when the service or the grid window is missing. The per-window helpers
 * do nothing for null, for the grid window and for the desktop.
 */
using System;
using System.Linq;
using SyreVan.Common;
using SyreVan.Grids.Grid3.Modules.GridViewer.ViewModels;
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Services;
using SyreVan.Grids.Grid3.Framework.Services;
using SyreVan.Utils;
using SyreVan.Grids.Storage.Common;
using HorizontalAlignment = SyreVan.Grids.Storage.Common.HorizontalAlignment;
using VerticalAlignment = SyreVan.Grids.Storage.Common.VerticalAlignment;

namespace SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.ComputerControl
{
    /// <summary>
    /// This is a Windows platform specific class.
    /// </summary>
    public static class WindowResizeHelper
    {
        public const int AuditoryDescriptionColumnWidth = 200;
        public const int AuditoryDescriptionRowHeight = 110;
        
        /// <summary>
        /// Offsets are relative, for example Position.X 100 with x -30 gives 70; the window is
        /// restored first so the offsets apply to its restored bounds rather than the maximized
        /// ones.
        /// </summary>
        internal static void MoveWindow(IWindow window, int x, int y)
        {
            if (window == null || window.IsGridWindow || window.IsDesktop)
                return;

            if (window.WindowState == WindowState.Maximized)
                window.Restore();

            var position = window.Position;
            position.X += x;
            position.Y += y;

            SetWindowPosition(window, position);
        }

        /// <summary>
        /// Sets an absolute top-left corner and keeps the current width and height.
        /// </summary>
        internal static void SetWindowPosition(IWindow window, int x, int y)
        {
            if (window == null || window.IsGridWindow || window.IsDesktop)
                return;

            if (window.WindowState == WindowState.Maximized)
                window.Restore();

            var position = window.Position;
            position.X = x;
            position.Y = y;

            SetWindowPosition(window, position);
        }

        /// <summary>
        /// Deltas grow or shrink the window from its top-left corner; a negative delta shrinking
        /// below 20 is raised back to 20 by SetWindowPosition.
        /// </summary>
        internal static void ResizeWindow(IWindow window, int width, int height)
        {
            if (window == null || window.IsGridWindow || window.IsDesktop)
                return;

            if (window.WindowState == WindowState.Maximized)
                window.Restore();

            var position = window.Position;
            position.Width += width;
            position.Height += height;

            SetWindowPosition(window, position);
        }

        /// <summary>
        /// Sets an absolute size and keeps the top-left corner, so clamping may then shift it to
        /// stay on screen.
        /// </summary>
        internal static void SetWindowSize(IWindow window, int width, int height)
        {
            if (window == null || window.IsGridWindow || window.IsDesktop)
                return;

            if (window.WindowState == WindowState.Maximized)
                window.Restore();

            var position = window.Position;
            position.Width = width;
            position.Height = height;

            SetWindowPosition(window, position);
        }

        /// <summary>
        /// Gets a new position for a window in the "next" screen.
        /// </summary>
        /// <param name="window">The window that does to the next screen.</param>
        /// <returns>The new position or Int32Rect.Empty.</returns>
        private static Int32Rect GetNextScreenPosition(IWindow window)
        {
            var screens = GetComputerControl().Screens.All.ToList();
            // With a single screen there is nowhere to go, so Empty signals the callers to do
            // nothing.
            if (screens.Count() < 2)
                return Int32Rect.Empty;

            var currentScreen = GetScreen(window.Position);
            // Takes the screen after the current one in Screens.All order; if the current screen
            // is last or not found, SkipWhile leaves nothing and it wraps to the first.
            var nextScreen = screens.SkipWhile(s => !s.Equals(currentScreen)).Skip(1).FirstOrDefault() ?? screens.First();
            var position = window.Position;
            // Centres the window on the next screen and keeps its size, for example a screen at X
            // 1920 and 1920 wide with an 800-wide window gives X = 1920 + 560 = 2480.
            position.X = nextScreen.Bounds.X + ((nextScreen.Bounds.Width - position.Width) / 2);
            position.Y = nextScreen.Bounds.Y + ((nextScreen.Bounds.Height - position.Height) / 2);

            return position;
        }

        /// <summary>
        /// Moves the grid window itself and then aligns it within the new screen's full bounds
        /// (useWorkArea false) as the requested alignment says.
        /// </summary>
        internal static void MoveComputerControlWindowToNextScreen(WindowAlignment windowAlignment)
        {
            var gridWindow = GetGridWindow();
            var position = GetNextScreenPosition(gridWindow);

            if (position != Int32Rect.Empty)
                SetWindowPosition(gridWindow,
                                  AlignWindow(position, windowAlignment.HorizontalAlignment, windowAlignment.VerticalAlignment, false));
        }

        internal static void MoveWindowToNextScreen(IWindow window)
        {
            var position = GetNextScreenPosition(window);

            if (position != Int32Rect.Empty)
                SetWindowPosition(window, position);
        }

        /// <summary>
        /// Docks a window into the largest free strip of the work area beside the grid window, on
        /// the screen the grid window is on.
        /// </summary>
        internal static void DockWindow(IWindow window)
        {
            if (window == null || window.IsGridWindow || window.IsDesktop)
                return;

            if (window.WindowState == WindowState.Maximized)
                window.Restore();

            var gridWindowBounds = GetGridWindow().Position;
            var workArea = GetScreen(gridWindowBounds).WorkArea;

            // Each strip spans the full work area in the other direction, for example a work area
            // from X 0 and 1920 wide with the grid at X 1200 gives a left strip 1200 wide at full
            // height.
            var leftArea = workArea;
            if (gridWindowBounds.X > workArea.X)
                leftArea.Width = gridWindowBounds.X - workArea.X;
            else
                leftArea = Int32Rect.Empty;

            var rightArea = workArea;
            if (gridWindowBounds.Right < workArea.Right)
            {
                rightArea.X = gridWindowBounds.Right;
                rightArea.Width = workArea.Right - gridWindowBounds.Right;
            }
            else
                rightArea = Int32Rect.Empty;

            var topArea = workArea;
            if (gridWindowBounds.Y > workArea.Y)
                topArea.Height = gridWindowBounds.Y - workArea.Y;
            else
                topArea = Int32Rect.Empty;

            var bottomArea = workArea;
            if (gridWindowBounds.Bottom < workArea.Bottom)
            {
                bottomArea.Y = gridWindowBounds.Bottom;
                bottomArea.Height = workArea.Bottom - gridWindowBounds.Bottom;
            }
            else
                bottomArea = Int32Rect.Empty;

            // Comparisons are strict, so on equal areas the earlier strip wins, in the order left,
            // right, top, bottom.
            var bestArea = leftArea;
            if (rightArea.Area > bestArea.Area)
                bestArea = rightArea;
            if (topArea.Area > bestArea.Area)
                bestArea = topArea;
            if (bottomArea.Area > bestArea.Area)
                bestArea = bottomArea;

            // When the grid window covers the whole work area, every strip is Empty and the window
            // is left where it is.
            if (bestArea.Area <= 0)
                return;

            SetWindowPosition(window, bestArea);
        }

        /// <summary>
        /// Clamps into the work area of the screen the target rectangle falls on, so the taskbar
        /// area is avoided.
        /// </summary>
        public static Int32Rect SetWindowPosition(IWindow window, Int32Rect position)
        {
            return SetWindowPosition(window, position, GetScreen(position).WorkArea);
        }

        public static Int32Rect SetWindowPosition(IWindow window, Int32Rect position, Int32Rect bounds)
        {
            // A null window returns the requested position without the size minimum or clamping.
            if (window == null)
                return position;

            if (window.WindowState == WindowState.Maximized)
                window.Restore();

            // The minimum of 20 keeps a window from collapsing to nothing after relative
            // shrinking.
            position.Width = Math.Max(position.Width, 20);
            position.Height = Math.Max(position.Height, 20);
            position = ForceWindowToScreen(position, bounds);

            window.Position = position;
            return position;
        }

        /// <summary>
        /// Shrinks the window to fit the screen first, so the shift below can always bring it fully
        /// inside; for example a screen from 0 to 1920 with X 1800 and width 300 gives Right 2100
        /// and moves X to 1620.
        /// </summary>
        public static Int32Rect ForceWindowToScreen(Int32Rect windowBounds, Int32Rect screenBounds)
        {
            windowBounds.Width = Math.Min(windowBounds.Width, screenBounds.Width);
            windowBounds.Height = Math.Min(windowBounds.Height, screenBounds.Height);

            // A left overflow is checked first, but after the shrink a window cannot overflow both
            // sides at once.
            if (windowBounds.X < screenBounds.Left)
                windowBounds.X = screenBounds.Left;
            else if (windowBounds.Right > screenBounds.Right)
                windowBounds.X = screenBounds.Right - windowBounds.Width;

            if (windowBounds.Y < screenBounds.Top)
                windowBounds.Y = screenBounds.Top;
            else if (windowBounds.Bottom > screenBounds.Bottom)
                windowBounds.Y = screenBounds.Bottom - windowBounds.Height;

            return windowBounds;
        }

        /// <summary>
        /// Aligns a rectangle within the screen it lies on, using the work area or the full bounds.
        /// toVirtualRect can convert those bounds to another coordinate space first. Alignment
        /// values not handled by the switches leave that coordinate as it was.
        /// </summary>
        public static Int32Rect AlignWindow(Int32Rect windowRect, HorizontalAlignment horizontalAlignment, VerticalAlignment verticalAlignment, bool useWorkArea, Func<Int32Rect, Int32Rect> toVirtualRect = null)
        {
            // The original size is always used to find the containing screen.
            var screen = GetScreen(windowRect, false);
            // Screen is null only when no screens are listed; the rectangle is then returned
            // unchanged.
            if (screen != null)
            {
                var bounds = useWorkArea ? screen.WorkArea : screen.Bounds;
                if (toVirtualRect != null)
                    bounds = toVirtualRect(bounds);

                switch (horizontalAlignment)
                {
                    case HorizontalAlignment.Left:
                        windowRect.X = bounds.X;
                        break;
                    case HorizontalAlignment.Centre:
                        // Centring example: bounds at X 0 and 1920 wide with a 600-wide window
                        // gives X = 0 + 660 = 660.
                        windowRect.X = bounds.X + ((bounds.Width - windowRect.Width) / 2);
                        break;
                    case HorizontalAlignment.Right:
                        windowRect.X = bounds.Right - windowRect.Width;
                        break;
                }

                switch (verticalAlignment)
                {
                    case VerticalAlignment.Top:
                        windowRect.Y = bounds.Top;
                        break;
                    case VerticalAlignment.Middle:
                        windowRect.Y = bounds.Top + ((bounds.Height - windowRect.Height) / 2);
                        break;
                    case VerticalAlignment.Bottom:
                        windowRect.Y = bounds.Bottom - windowRect.Height;
                        break;
                }
            }
            return windowRect;
        }

        /// <summary>
        /// Picks the screen for a rectangle by intersecting it with each screen's Bounds or
        /// Resolution. If none intersect it falls back to the first screen, which is null with no
        /// screens. If several intersect it picks the one whose centre is nearest to the
        /// rectangle's centre.
        /// </summary>
        public static MonitorInfo GetScreen(Int32Rect rect, bool useVirtualWindowBounds = true)
        {
            var computerControl = GetComputerControl();
            Func<Int32Point, Int32Point, double> distanceSquared = (p1, p2) => MathEx.DistanceSqrd(p1.X, p2.X, p1.Y, p2.Y);
            var monitors = computerControl.Screens.All
                                          .Where(s => useVirtualWindowBounds
                                                      ? s.Bounds.IntersectsWith(rect)
                                                      : s.Resolution.IntersectsWith(rect))
                                          .ToList();
            if (monitors.Count == 0)
                return computerControl.Screens.All.FirstOrDefault();
            if (monitors.Count == 1)
                return monitors.Single();

            // If the top, left corner is not on any monitor select the monitor where the majority of the window resides
            return monitors.OrderBy(s => distanceSquared(s.Bounds.GetCenter(), rect.GetCenter())).First();
        }

        /// <summary>
        /// Every screen and window query goes through here, so callers throw
        /// InvalidOperationException rather than returning quietly when the service is absent.
        /// </summary>
        private static IComputerControlImplementation GetComputerControl()
        {
            var computerControlImplementation = ServiceContainer.GlobalInstance.GetServiceOrDefault<IComputerControlImplementation>();

            if (computerControlImplementation == null)
                throw new InvalidOperationException("Computer Control not available.");
            
            return computerControlImplementation;
        }

        /// <summary>
        /// Docking and next-screen moves for the grid window depend on this, and it throws when the
        /// service has no grid window.
        /// </summary>
        internal static IWindow GetGridWindow()
        {
            var gridWindow = GetComputerControl().Windows.GridWindow;
            if (gridWindow == null)
                throw new InvalidOperationException("Grid Window not available.");
            
            return gridWindow;
        }
    }
}
