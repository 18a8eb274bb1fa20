using System.Windows.Input;
using SyreVan.Grids.Grid3.Framework.UI.Commands;
using SyreVan.Grids.Grid3.Modules.Windows.Framework.ViewModels;
using SyreVan.Grids.Storage.Services.Telemetry;
using SyreVan.Services;

namespace SyreVan.Grids.Grid3.Modules.Windows.TelemetryOptIn.ViewModels
{
    /// <summary>
    /// Asks whether the program may collect anonymous usage data. The answer is given to the telemetry service, which
    /// records that the question has been seen; a window left unanswered closes by itself and asks again next time.
    /// </summary>
    public class TelemetryOptInViewModel : TelemetryOptInViewModelBase
    {
        private ICommand _enableTelemetryCommand;
        private ICommand _disableTelemetryCommand;

        public TelemetryOptInViewModel(BrowserWindowViewModelBase window, bool autoClose)
            : base(window, autoClose)
        {
        }

        public override bool IsOKVisible => false;

        public ICommand EnableTelemetryCommand => _enableTelemetryCommand ??= new DelegateCommand(async () => await ChooseAsync(true));

        public ICommand DisableTelemetryCommand => _disableTelemetryCommand ??= new DelegateCommand(async () => await ChooseAsync(false));

        private async System.Threading.Tasks.Task ChooseAsync(bool optIn)
        {
            StopTimers();
            var telemetry = ServiceContainer.GlobalInstance.GetService<IGridTelemetryService>();
            telemetry.TrackTelemetryOptInChoice(optIn);
            telemetry.ConfirmTelemetryOptInViewed(optIn);
            await Window.SetResult(new DummySearchResultViewModel());
        }

        public override void AutoClose()
        {
            _ = Window.RequestCloseWindow();
        }
    }
}
