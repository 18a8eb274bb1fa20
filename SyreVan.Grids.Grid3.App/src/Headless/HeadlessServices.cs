/*
 * The headless program's screen and sound card, which this machine has none of: notifications are written to
 * the log instead of shown, and sounds are logged by name and end at once instead of being played.
 */
using System;
using System.Collections.ObjectModel;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Framework.Services;
using SyreVan.Grids.Grid3.Modules.GridViewer.Services;
using SyreVan.Grids.Input.AuditoryFeedback;
using SyreVan.Logging;

namespace SyreVan.Grids.Grid3.App.Headless
{
    /// <summary>Shows notifications in the log.</summary>
    public sealed class HeadlessNotificationService : INotificationService
    {
        private readonly ILogger _logger;

        public HeadlessNotificationService(ILogger logger)
        {
            _logger = logger;
        }

        public void Enqueue(Notification notification)
        {
            _logger.Info($"Notification: {notification.Description}");
        }
    }

    /// <summary>Makes sound players for the program's one output, which plays nothing here.</summary>
    public sealed class HeadlessSoundPlayerFactory : ISoundPlayerFactory
    {
        private readonly ILogger _logger;

        public HeadlessSoundPlayerFactory(ILogger logger)
        {
            _logger = logger;
        }

        public ISoundPlayer Create(Collection<string> deviceList = null) => new HeadlessSoundPlayer(_logger, null);

        public ISoundPlayer Create(AuditoryFeedbackType feedbackType, int numberOfLoops = 0) => new HeadlessSoundPlayer(_logger, feedbackType.ToString());

        private sealed class HeadlessSoundPlayer : ISoundPlayer
        {
            private readonly ILogger _logger;
            private readonly string _sound;

            public HeadlessSoundPlayer(ILogger logger, string sound)
            {
                _logger = logger;
                _sound = sound;
            }

            public event EventHandler PlaybackStopped;

            public bool UseRightChannelOnly { get; set; }

            public float Volume { get; set; } = 1;

            public void PlaySound(int[] frequencies, int milliseconds)
            {
                _logger.Info($"Sound: tone of {string.Join("/", frequencies)} Hz for {milliseconds} ms");
            }

            public void PlaySoundAsync(bool waitUntilStopped = false) => Played(_sound);

            public void PlaySoundAsync(Func<System.IO.Stream> data, string fileName, bool waitUntilStopped = false) => Played(fileName);

            public void StopSound()
            {
            }

            private void Played(string name)
            {
                _logger.Info($"Sound: {name}");
                PlaybackStopped?.Invoke(this, EventArgs.Empty);
            }

            public void Dispose()
            {
            }
        }
    }
}
