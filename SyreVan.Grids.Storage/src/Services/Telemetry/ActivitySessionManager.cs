/*
 * Collects per-user activity telemetry in memory and emits it as one "ActivitySession" event
 * through TrackEventHandler. Callers feed in activations, speech, symbol impressions, print jobs
 * and errors. Each call takes _activityManagerLock and forwards to the private ActivitySession,
 * which counts and groups the data. A session is sent in three ways: the one-shot inactivity timer
 * fires after a quiet period, an activation arrives after the timeout has passed, or the owner
 * calls TrackActivityEvent directly. Sending swaps in a fresh session under the lock and
 * serializes the old one outside it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using SyreVan.Grids.Storage.Services.Telemetry.Deserializable;
using Timer = System.Timers.Timer;

namespace SyreVan.Grids.Storage.Services.Telemetry
{
    public class ActivitySessionManager
    {
        /// <summary>
        /// Created on the first activation rather than in the constructor, so no timer runs until
        /// there is activity to time.
        /// </summary>
        private Timer _inactivityTimer;
        private readonly TimeSpan _inactivityTimeout;
        /// <summary>
        /// Guards every read and write of _activitySession; the timer's Elapsed callback runs on a
        /// thread-pool thread and races with callers.
        /// </summary>
        private readonly object _activityManagerLock = new ();
        /// <summary>
        /// Replaced whenever a session is sent; writers add to it only under the lock, so nothing
        /// is added to a session after it has been swapped out.
        /// </summary>
        private ActivitySession _activitySession;
        /// <summary>
        /// Invoked once for each sent session, with a fixed event name and the serialized sections
        /// as properties.
        /// </summary>
        public EventHandler<TelemetryEvent> TrackEventHandler;

        public ActivitySessionManager(TimeSpan inactivityTimeout)
        {
            _inactivityTimeout = inactivityTimeout;
            _activitySession = new ActivitySession();
        }

        /// <summary>
        ///     Adds an activation to the activity session
        ///     This will stop and restart the inactivity timer and add the
        ///     activation to the current activity session
        /// </summary>
        /// <param name="activationType"></param>
        public void AddActivation(string activationType)
        {
            // Stop followed by Start restarts the countdown, so the timer fires only after a full
            // timeout with no activations; with AutoReset off it fires once per idle period.
            LazyInitializeTimer();
            _inactivityTimer.Stop();
            _inactivityTimer.Start();
            // One timestamp serves both the expiry check and the aggregation, so a new session's
            // start and end use the same instant as the check.
            DateTime now = DateTime.UtcNow;
            lock (_activityManagerLock)
            {
                // This must run before aggregating: if the gap since the last activation exceeds
                // the timeout, the old session is sent and replaced. Example: timeout 5 min, last
                // activation 10:00, this one 10:06; the gap of 6 min is over 5, so the 10:00
                // session goes out and the new one starts at 10:06.
                TrackActivityIfSessionExpired(now);
                _activitySession.AggregateActivityEvent(now, activationType);
            }
        }

        // If the user goes idle without closing the application, we need to send the telemetry of
        // the last activity. This check is only necessary when the timer interval chosen for telemetry is shorter than the inactivity timeout.
        private void TrackActivityIfSessionExpired(DateTime activationTime)
        {
            // A session with no activation yet has no start time, so it never expires; speech or
            // error data alone cannot reach this path.
            if (!_activitySession.HasExpired(activationTime, _inactivityTimeout))
            {
                return;
            }

            Logger.Instance.Info("Activity session manager: activity session has expired without being closed by the inactivity timer. Tracking the event.");
            TrackActivityEvent();
        }

        /// <summary>
        ///     Add voice and speech
        /// </summary>
        /// <param name="voiceDto"></param>
        /// <param name="text"></param>
        /// <param name="isSpeakAsYouType"></param>
        /// <param name="containsRecording"></param>
        public void AddSpeech(TelemetryVoiceDto voiceDto, string text, bool isSpeakAsYouType, bool containsRecording)
        {
            lock (_activityManagerLock)
            {
                _activitySession.AggregateSpeechEvent(voiceDto, text, isSpeakAsYouType, containsRecording);
            }
        }

        /// <summary>
        /// A positive printCopies counts print impressions, while zero or a negative value counts
        /// screen impressions.
        /// </summary>
        public void AddSymbolLibraryImpressions(IEnumerable<string> libraryIds, int printCopies = 0)
        {
            lock (_activityManagerLock)
            {
                _activitySession.AggregateSymbolLibraryImpressions(libraryIds, printCopies);
            }
        }

        public void AddPrintJob()
        {
            lock (_activityManagerLock)
            {
                _activitySession.AddPrintJob();
            }
        }

        public void AggregateDropboxErrors(Exception exception, int retryCount)
        {
            lock (_activityManagerLock)
            {
                _activitySession.AggregateDropboxErrors(exception, retryCount);
            }
        }

        public void AggregateGridSetLoadErrors(Exception exception)
        {
            lock (_activityManagerLock)
            {
                _activitySession.AggregateGridSetLoadErrors(exception);
            }
        }

        public void AggregateGridSetExceptions(Exception exception)
        {
            lock (_activityManagerLock)
            {
                _activitySession.AggregateGridSetExceptions(exception);
            }
        }

        private void LazyInitializeTimer()
        {
            if (_inactivityTimer != null)
            {
                return;
            }

            // The interval is the inactivity timeout in milliseconds; 5 minutes gives 300000.
            _inactivityTimer = new Timer(_inactivityTimeout.TotalMilliseconds);
            // Elapsed goes to the two-argument overload, which ignores the timer arguments and
            // sends the session.
            _inactivityTimer.Elapsed += TrackActivityEvent;
            _inactivityTimer.AutoReset = false;
            // Enabling starts the countdown, and AddActivation restarts it straight away.
            _inactivityTimer.Enabled = true;
        }

        private void TrackActivityEvent(object sender, System.Timers.ElapsedEventArgs e)
        {
            TrackActivityEvent();
        }

        /// <summary>
        /// Called by the timer, by the expiry check and by the owner on teardown. The lock is
        /// re-entrant, so the call from AddActivation, which already holds it, does not block.
        /// </summary>
        public void TrackActivityEvent()
        {
            ActivitySession activitySessionBeforeReset;
            lock (_activityManagerLock)
            {
                // Do not send the data if there has been no activity during this session.
                if (!_activitySession.HasData())
                {
                    // Nothing is swapped here, so impressions, print jobs and errors already
                    // gathered stay in this session and go out with a later send that has
                    // activations or voices.
                    return;
                }

                // After the swap no other thread can reach the old session, so it is serialized
                // below without holding the lock.
                activitySessionBeforeReset = _activitySession;
                _activitySession = new ActivitySession();
            }

            Dictionary<string, string> sessionProperties = activitySessionBeforeReset.SerializeSessionData();

            TrackEventHandler.Invoke(this,
                new TelemetryEvent { EventName = "ActivitySession", EventProperties = sessionProperties });
        }

        /// <summary>
        /// Holds the accumulators for one session; it does no locking of its own and is touched
        /// only under the manager's lock or after being swapped out.
        /// </summary>
        private class ActivitySession
        {
            private readonly ActivityTimeDto _activityTime;
            private readonly List<ActivationTypeDto> _activations;
            private readonly HashSet<TelemetryVoiceDto> _voices;
            private readonly TelemetrySpeechDto _speechData;
            private readonly SymbolLibraryImpressionsDto _symbolLibraryImpressions;
            private readonly PrintJobsDto _printJobs;
            private readonly GridSetErrorsDto _gridSetErrors;

            private bool ActivitySessionHasStarted()
            {
                // A StartDateTime of DateTime.MinValue means no activation has been aggregated
                // yet.
                return _activityTime.StartDateTime != DateTime.MinValue;
            }

            public bool HasExpired(DateTime activationTime, TimeSpan timeout)
            {
                // Expiry is measured from EndDateTime, the last activation, not from the start, so
                // a long session stays open while activations keep arriving within the timeout.
                return ActivitySessionHasStarted() && activationTime - _activityTime.EndDateTime > timeout;
            }

            public bool HasData()
            {
                // Only activations and voices make a session sendable; impressions, print jobs and
                // errors on their own do not.
                return _activations.Any()
                       || _voices.Any();
            }

            public ActivitySession()
            {
                _activityTime = new ActivityTimeDto();
                _activations = new List<ActivationTypeDto>();
                _voices = new HashSet<TelemetryVoiceDto>();
                _speechData = new TelemetrySpeechDto();
                _symbolLibraryImpressions = new SymbolLibraryImpressionsDto();
                _printJobs = new PrintJobsDto();
                _gridSetErrors = new GridSetErrorsDto();
            }

            public void AggregateActivityEvent(DateTime activationTime, string activationType)
            {
                // The first activation sets Start once, and every activation moves End, giving the
                // span from first to last.
                if (!ActivitySessionHasStarted())
                {
                    _activityTime.StartDateTime = activationTime;
                }

                _activityTime.EndDateTime = activationTime;
                // Counts per activation type with a linear search; Touch, Touch, Switch yields
                // Touch 2 and Switch 1, in first-seen order.
                ActivationTypeDto activationTypeDto =
                    _activations.FirstOrDefault(a => a.ActivationType == activationType);
                if (activationTypeDto == null)
                {
                    _activations.Add(new ActivationTypeDto { ActivationCount = 1, ActivationType = activationType });
                }
                else
                {
                    activationTypeDto.ActivationCount += 1;
                }
            }

            public void AggregateSpeechEvent(TelemetryVoiceDto voiceDto, string text, bool isSpeakAsYouType, bool containsRecording)
            {
                string[] words = SpokenTextUtils.GetSpokenWords(text);
                // Text with no words, such as null, empty or punctuation only, records neither
                // speech nor voice, so it cannot make a session sendable.
                if (!words.Any())
                {
                    return;
                }
                
                _speechData.AddSpeechEvent(words, isSpeakAsYouType, containsRecording);
                // A set, so a voice used for many utterances is listed once under
                // TelemetryVoiceDto's equality.
                _voices.Add(voiceDto);
            }

            public void AggregateSymbolLibraryImpressions(IEnumerable<string> libraryIds, int printCopies = 0)
            {
                int countIncrement = 1;
                bool isPrinting = false;
                // For example, ids A and B with printCopies 3 add 3 to each in
                // SymbolPrintImpressions; the same ids with 0 add 1 to each in
                // SymbolScreenImpressions.
                if (printCopies > 0)
                {
                    countIncrement = printCopies;
                    isPrinting = true;
                }
                var dictionary = isPrinting ? _symbolLibraryImpressions.SymbolPrintImpressions : _symbolLibraryImpressions.SymbolScreenImpressions;
                foreach (string key in libraryIds)
                {
                    // A missing key starts at the increment and an existing one grows by it; an id
                    // repeated in libraryIds is counted once per occurrence.
                    dictionary.AddOrUpdate(key, countIncrement, (k, v) => v + countIncrement);
                }
            }

            public void AddPrintJob()
            {
                _printJobs.NumberOfPrintJobs++;
            }

            public void AggregateDropboxErrors(Exception exception, int retryCount)
            {
                _gridSetErrors.AddDropboxError(exception, retryCount);
            }

            public void AggregateGridSetLoadErrors(Exception exception)
            {
                _gridSetErrors.AddGridSetLoadError(exception);
            }

            public void AggregateGridSetExceptions(Exception exception)
            {
                _gridSetErrors.AddGridSetException(exception);
            }

            public Dictionary<string, string> SerializeSessionData()
            {
                // Voices and speech become null when empty, so those keys carry null values; the
                // other sections are always serialized, even when empty.
                string telemetryVoiceDtos = _voices.Any() ? JsonConvert.SerializeObject(_voices) : null;
                string telemetrySpeechDto = _speechData.AllSpeech.TotalWordCount > 0
                    ? JsonConvert.SerializeObject(_speechData)
                    : null;
                string activationTypeDtos = JsonConvert.SerializeObject(_activations);
                string activityTimeDto = JsonConvert.SerializeObject(_activityTime);
                string symbolLibraryImpressions = JsonConvert.SerializeObject(_symbolLibraryImpressions);
                string printJobs = JsonConvert.SerializeObject(_printJobs);
                string gridSetErrors = JsonConvert.SerializeObject(_gridSetErrors);

                return new Dictionary<string, string>
                {
                    {"Activations", activationTypeDtos},
                    {"ActivityTime", activityTimeDto},
                    {"Voices", telemetryVoiceDtos},
                    {"Speech", telemetrySpeechDto},
                    {"SymbolImpressions", symbolLibraryImpressions},
                    {"PrintJobs", printJobs},
                    {"GridSetErrors", gridSetErrors}
                };
            }
        }
    }
}
