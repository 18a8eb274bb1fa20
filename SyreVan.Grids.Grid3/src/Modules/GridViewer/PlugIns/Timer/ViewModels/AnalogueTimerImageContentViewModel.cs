/*
 * Exposes the timer's progress as a bindable value for an analogue timer cell. With a plug-in, it
 * subscribes to TimerChanged through a disposable handler and copies GetProgress on each change.
 * Without one, it shows a fixed value of 0.2.
 */
using SyreVan.Grids.Grid3.Modules.GridViewer.ViewModels.CellContentViewModels.CaptionAndImage;
using SyreVan.Grids.Storage.Grid3.Grids;

namespace SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Timer.ViewModels
{
    public class AnalogueTimerImageContentViewModel : CellEditableCaptionContentViewModel
    {
        private readonly TimerPlugIn _plugIn;
        private double _progress;

        public AnalogueTimerImageContentViewModel(TimerPlugIn plugIn, CaptionAndImageCellContent captionAndImageContent)
            : base(captionAndImageContent)
        {
            _plugIn = plugIn;
            if (plugIn != null)
            {
                AddDisposableEventHandler(h => _plugIn.TimerChanged += h, h => _plugIn.TimerChanged -= h,
                                          HandleTimerChanged);
                // Stays at 0.001 until the first TimerChanged arrives.
                Progress = 0.001;
            }
            else
                Progress = 0.2;
        }

        public double Progress
        {
            get { return _progress; }
            set
            {
                // Notifying only when the value differs avoids a change notification when a tick
                // leaves progress the same.
                if (_progress != value)
                {
                    _progress = value;
                    NotifyOfPropertyChange(nameof(Progress));
                }
            }
        }

        private void HandleTimerChanged(object sender, System.EventArgs e)
        {
            Progress = _plugIn.GetProgress();
        }
    }
}
