/*
 * Bindable state for a cancel-scan indicator: whether it is shown and how far its progress has
 * run.
 */
using SyreVan.ComponentModel;
namespace SyreVan.Grids.Input.Targets.ViewModels
{
    public class CancelScanViewModel : ViewModelBase
    {
        private bool _isVisible;
        private double _progress;

        public bool IsVisible
        {
            get => _isVisible;
            // Each setter raises a change notification on every assignment, even when the value is
            // unchanged.
            set
            {
                _isVisible = value;
                NotifyOfPropertyChange(nameof(IsVisible));
            }
        }

        public double Progress
        {
            get => _progress;
            set
            {
                _progress = value;
                NotifyOfPropertyChange(nameof(Progress));
            }
        }
    }
}
