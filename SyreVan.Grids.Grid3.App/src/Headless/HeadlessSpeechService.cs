using System;
using System.Threading;
using SyreVan.Grids.Storage;
using SyreVan.Grids.Grid3.Framework.Speech;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.ComputerControl;
using SyreVan.Grids.Storage.Grid3.UserLanguageSettings;
using SyreVan.Grids.Storage.Services.Telemetry;

namespace SyreVan.Grids.Grid3.App.Headless
{
    /// <summary>
    /// The program's speech service, which also keeps the last speech asked for, so that the headless program, told to
    /// end right after a cell speaks, ends once that is said: ending closes the viewer, and with its command queue the
    /// speech its commands asked for is cancelled.
    /// </summary>
    public sealed class HeadlessSpeechService : SpeechService
    {
        private ManualResetEventSlim _said = new ManualResetEventSlim(true);
        private CancellationToken _cancelled;

        public HeadlessSpeechService(ISpeechEngine speechEngine, IDeviceVolumeMonitor deviceVolumeMonitor, IGridTelemetryService gridTelemetryService,
            IPlatformSettings platformSettings, Func<IUserLanguage> getUILanguage)
            : base(speechEngine, deviceVolumeMonitor, gridTelemetryService, platformSettings, getUILanguage)
        {
        }

        /// <summary>Waits until the last speech asked for is said, stopped or cancelled.</summary>
        public bool WaitUntilSaid(TimeSpan timeout) => SpinWait.SpinUntil(() => _said.IsSet || _cancelled.IsCancellationRequested, timeout);

        protected override void QueueSpeaking(string text, IUserLanguage language, Action<int?, int?> wordStartIndexChangedCallback,
            bool usePrivateVoice, bool usePronunciationDictionary, bool isSpeakAsYouType, ManualResetEventSlim waitEvent, CancellationToken cancellationToken, bool isPreview = false)
        {
            // A speaker that blocks waits on its own event (and disposes it); each other request sets this one when it ends.
            if (waitEvent == null)
            {
                (_said, _cancelled) = (waitEvent = new ManualResetEventSlim(), cancellationToken);
            }
            base.QueueSpeaking(text, language, wordStartIndexChangedCallback, usePrivateVoice, usePronunciationDictionary, isSpeakAsYouType, waitEvent, cancellationToken, isPreview);
        }
    }
}
