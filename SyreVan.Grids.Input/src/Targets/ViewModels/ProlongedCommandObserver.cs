/*
 * Mirrors a prolonged-command flag onto a highlightable cell. Setting it true adds a background
 * highlight in the prolonged activation colour at its reserved priority, and setting it false
 * removes only that priority's colours. Every assignment, even a repeated value, raises
 * ExecutingProlongedCommandChanged with the highlightable as sender.
 */
using System;
using SyreVan.Grids.Input.Util;
using SyreVan.Grids.Storage.Grid3.UserSettings;

namespace SyreVan.Grids.Input.Targets.ViewModels
{
    public class ProlongedCommandObserver
    {
        private readonly IHighlightable _highlightable;
        private bool _isExecutingProlongedCommand;

        public event EventHandler ExecutingProlongedCommandChanged;

        public ProlongedCommandObserver(IHighlightable highlightable)
        {
            _highlightable = highlightable;
        }

        public bool IsExecutingProlongedCommand
        {
            get => _isExecutingProlongedCommand;
            set
            {
                _isExecutingProlongedCommand = value;
                if (value)
                {
                    // Z index is not raised and the call is not marked as multiple.
                    _highlightable.Highlight(CellHighlightStyles.Background, AccessDeviceHighlightPriority.ProlongedActivationPriority, _highlightable.ProlongedActivationColor, false, false);
                }
                else
                {
                    _highlightable.RemoveHighlight(AccessDeviceHighlightPriority.ProlongedActivationPriority, true);
                }
                ExecutingProlongedCommandChanged?.Invoke(_highlightable, EventArgs.Empty);
            }
        }
    }
}
