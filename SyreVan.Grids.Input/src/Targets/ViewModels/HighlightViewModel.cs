/*
 * Holds the highlight state of one cell as several layers keyed by integer priority, so different
 * sources such as access devices, flashes and prolonged commands can highlight and clear
 * independently. Each exposed property takes the layer value chosen by PriorityValue, or reports
 * whether any entry is set, and each change raises a property notification. Highlight adds entries
 * for the requested styles, RemoveHighlight drops one priority's entries, and IsSuspended blocks
 * colour highlighting and all removal. Magnified cells, and cells whose border changes with Z
 * updating, take a Z index from a counter shared by all instances, so the latest raised cell is
 * above earlier ones.
 */
using System;
using System.Linq;
using SyreVan.Common;
using SyreVan.ComponentModel;
using SyreVan.Grids.Input.Util;
using SyreVan.Grids.Storage.Grid3;
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Grids.Storage.Grid3.ComputerSettings;
using SyreVan.Grids.Storage.Grid3.UserSettings;
using SyreVan.Services;
using SyreVan.Threading;
using Color = SyreVan.Common.Color;

namespace SyreVan.Grids.Input.Targets.ViewModels
{
    public class HighlightViewModel : ViewModelBase, IHighlightable
    {
        public event EventHandler<bool> Highlighted;
        public event EventHandler HighlightDotColorChanged;

        // These fields get updated on the UI thread and read on the input thread that
        // monitors eyegaze events.
        //
        private readonly ConcurrentSortedDictionary<Color?> _highlightBackgroundColors = new ConcurrentSortedDictionary<Color?>();
        private readonly ConcurrentSortedDictionary<Color?> _highlightBorderColors = new ConcurrentSortedDictionary<Color?>();
        private readonly ConcurrentSortedDictionary<Color?> _highlightDotColors = new ConcurrentSortedDictionary<Color?>();
        private readonly ConcurrentSortedDictionary<bool> _unHighlights = new ConcurrentSortedDictionary<bool>();
        private readonly ConcurrentSortedDictionary<bool> _magnifies = new ConcurrentSortedDictionary<bool>();
        /// <summary>
        /// Shared by every instance, so each newly raised cell gets a Z index higher than any cell
        /// raised before it.
        /// </summary>
        private static int _zIncrement;

        private int _zIndex;

        public Color ProlongedActivationColor => CommandColors.Cinnabar;

        /// <summary>
        /// The border falls back to transparent when no layer is set, while background and dot stay
        /// null.
        /// </summary>
        public Color HighlightBorderColor => _highlightBorderColors.PriorityValue() ?? Colors.Transparent;

        public Color? HighlightBackgroundColor => _highlightBackgroundColors.PriorityValue();

        public Color? HighlightDotColor => _highlightDotColors.PriorityValue();

        public bool IsUnHighlighted => _unHighlights.Any();
        public bool IsMagnified => _magnifies.Any();

        public bool IsHighlightBackgroundDisabled { get; set; }
        public bool IsSuspended { get; set; }

        /// <summary>
        /// Each style flag is handled separately, so one call can set several layers at the same
        /// priority. Magnify is skipped when multiple is true, and Highlighted fires even when
        /// suspension blocked the colour changes. Example: Background plus Border with background
        /// disabled writes the same priority into the border layer twice.
        /// </summary>
        public void Highlight(CellHighlightStyles highlightStyle, int priority, Color color, bool canUpdateZ, bool multiple)
        {
            if (highlightStyle.HasFlag(CellHighlightStyles.Background))
            {
                ColourHighlight(true, canUpdateZ, color, priority);
            }

            if (highlightStyle.HasFlag(CellHighlightStyles.Border))
            {
                ColourHighlight(false, canUpdateZ, color, priority);
            }

            if (!multiple && highlightStyle.HasFlag(CellHighlightStyles.Magnify))
            {
                ZIndex = _zIncrement += 1;
                _magnifies.SetValue(priority, true);
                NotifyOfPropertyChange(() => IsMagnified);
            }

            if (highlightStyle.HasFlag(CellHighlightStyles.Dot))
            {
                _highlightDotColors.SetValue(priority, color);
                NotifyOfPropertyChange(() => HighlightDotColor);
                InvokeHighlightDotColorChangedEventOnUIThread();
            }

            Highlighted?.Invoke(this, multiple);
        }

        public int ZIndex
        {
            get => _zIndex;
            set
            {
                _zIndex = value;
                NotifyOfPropertyChange(() => ZIndex);
            }
        }

        /// <summary>
        /// True if any layer holds an entry at this priority, including an unhighlight entry.
        /// </summary>
        public bool IsHighlighted(int priority)
        {
            return _highlightBackgroundColors.Contains(priority)
                   || _highlightBorderColors.Contains(priority)
                   || _magnifies.Contains(priority)
                   || _unHighlights.Contains(priority)
                   || _highlightDotColors.Contains(priority);
        }

        /// <summary>
        /// While background highlighting is disabled, a background request lands in the border
        /// layer. Z rises only for border changes, and only when updateZ is set. A null colour is
        /// still stored as an entry, so it claims the priority.
        /// </summary>
        private void ColourHighlight(bool preferBackground, bool updateZ, Color? color, int priority)
        {
            if (IsSuspended)
            {
                return;
            }

            if (IsHighlightBackgroundDisabled || !preferBackground)
            {
                if (updateZ)
                {
                    ZIndex = _zIncrement += 1;
                }
                _highlightBorderColors.SetValue(priority, color);
                NotifyOfPropertyChange(() => HighlightBorderColor);
            }
            else
            {
                _highlightBackgroundColors.SetValue(priority, color);
                NotifyOfPropertyChange(() => HighlightBackgroundColor);
            }
        }

        /// <summary>
        /// Setting true always notifies; clearing notifies only when an entry was actually removed.
        /// </summary>
        public void SetUnHighlight(int priority, bool value)
        {
            if (value)
            {
                _unHighlights.SetValue(priority, true);
            }
            else if (!_unHighlights.Remove(priority))
            {
                return; // Not Changed
            }

            NotifyOfPropertyChange(() => IsUnHighlighted);
        }

        /// <summary>
        /// Clears only the priorities that ToPriority gives for these five device types; any other
        /// priority keeps its entries.
        /// </summary>
        public void RemoveAllHighlights()
        {
            RemoveHighlight(AccessDeviceType.Keyboard);
            RemoveHighlight(AccessDeviceType.EyeGazeAccessDevice);
            RemoveHighlight(AccessDeviceType.TrackPad);
            RemoveHighlight(AccessDeviceType.TouchScreen);
            RemoveHighlight(AccessDeviceType.PointingDevice);
        }

        public void RemoveHighlight(AccessDeviceType deviceType, bool colorsOnly = false)
        {
            RemoveHighlight(AccessDeviceHighlightPriority.ToPriority(deviceType), colorsOnly);
        }

        /// <summary>
        /// With colorsOnly, only the border and background entries at this priority go, and
        /// magnify, unhighlight and dot entries stay. Each notification fires only if that layer
        /// had an entry.
        /// </summary>
        public void RemoveHighlight(int priority, bool colorsOnly = false)
        {
            if (IsSuspended)
            {
                return;
            }

            if (_highlightBorderColors.Remove(priority))
            {
                NotifyOfPropertyChange(() => HighlightBorderColor);
            }

            if (_highlightBackgroundColors.Remove(priority))
            {
                NotifyOfPropertyChange(() => HighlightBackgroundColor);
            }

            if (colorsOnly)
            {
                return;
            }

            if (_magnifies.Remove(priority))
            {
                NotifyOfPropertyChange(() => IsMagnified);
            }

            if (_unHighlights.Remove(priority))
            {
                NotifyOfPropertyChange(() => IsUnHighlighted);
            }

            if (_highlightDotColors.Remove(priority))
            {
                NotifyOfPropertyChange(() => HighlightDotColor);
                InvokeHighlightDotColorChangedEventOnUIThread();
            }
        }

        /// <summary>
        /// Magnify styles get no flash. With the Background flag the flash entry uses a null
        /// colour, otherwise the given colour, and both go to the background layer unless it is
        /// disabled. The calling thread blocks for 150 ms between setting and removing the flash.
        /// </summary>
        public void FlashCellBackground(CellHighlightStyles highlightStyle, Color color)
        {
            if (highlightStyle.HasFlag(CellHighlightStyles.Magnify))
            {
                return;
            }
            var dispatcher = ServiceContainer.GlobalInstance.GetService<IDispatcher>();
            if (highlightStyle.HasFlag(CellHighlightStyles.Background))
            {
                dispatcher.InvokeOnUIThread(() => ColourHighlight(true, false, null, AccessDeviceHighlightPriority.HighlightFlashPriority), true);
            }
            else
            {
                dispatcher.InvokeOnUIThread(() => ColourHighlight(true, false, color, AccessDeviceHighlightPriority.HighlightFlashPriority), true);
            }
            System.Threading.Tasks.Task.Delay(150).Wait();
            // Removes only colours at the flash priority, matching the single entry set above.
            dispatcher.InvokeOnUIThread(() => RemoveHighlight(AccessDeviceHighlightPriority.HighlightFlashPriority, true), true);
        }

        /// <summary>
        /// Copies the handler before the null check so an unsubscribe in between cannot make the
        /// call fail, then raises the event through the UI dispatcher.
        /// </summary>
        private void InvokeHighlightDotColorChangedEventOnUIThread()
        {
            var handler = HighlightDotColorChanged;

            if (handler is not null)
            {
                ServiceContainer.GlobalInstance.GetService<IDispatcher>().InvokeOnUIThread(() => handler(this, EventArgs.Empty));
            }
        }
    }
}
