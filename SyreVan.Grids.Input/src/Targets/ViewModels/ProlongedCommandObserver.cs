using System;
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
                    _highlightable.Highlight(CellHighlightStyles.Background, 0, _highlightable.ProlongedActivationColor, false, false);
                }
                else
                {
                    _highlightable.RemoveHighlight(0, true);
                }
                ExecutingProlongedCommandChanged?.Invoke(_highlightable, EventArgs.Empty);
            }
        }
    }
}
