/*
 * Tracks how an utterance is built from the moment text becomes non-empty until it is spoken, then
 * sends one Utterance telemetry event. OnTextChanged opens a construction session when text goes
 * from empty to non-empty and closes it when text empties. Each change in between restarts an
 * inactivity timer, and that timer's expiry also closes the session. AddActivation tallies command
 * and access types into the open session or remembers the last activation for the next session; a
 * speak command snapshots the session's data. SendUtteranceEvent appends speech fields to that
 * snapshot, raises TrackEventHandler and closes the session. The session reference is read and
 * replaced under one lock.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Timers;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using SyreVan.Grids.Storage.Services.Telemetry.Deserializable;

namespace SyreVan.Grids.Storage.Services.Telemetry
{
    public class UtteranceManager
    {
        private readonly object _utteranceManagerLock = new object();
        /// <summary>
        /// Null when no utterance is being built; every session method checks it under the lock.
        /// </summary>
        private UtteranceConstructionSession _utteranceConstructionSession;
        /// <summary>
        /// Called directly by SendUtteranceEvent, so it must be set before an event is sent.
        /// </summary>
        public EventHandler<TelemetryEvent> TrackEventHandler;
        private readonly TimeSpan _inactivityTimeout;
        /// <summary>
        /// The previous text seen by OnTextChanged; when it is empty, the next non-empty text opens
        /// a session.
        /// </summary>
        private string _currentText = "";
        private Timer _inactivityTimer;
        /// <summary>
        /// Snapshot taken at a speak command. Non-null means SendUtteranceEvent has data to send,
        /// and it is cleared after sending.
        /// </summary>
        private Dictionary<string, string> _serializedUtteranceData;
        private string _lastAccessibleType; //If last utterance activation wasn't logged to another session, we need to preserve information about the last accessible type used
        private UtteranceCommandType _lastCommandType;
        /// <summary>
        /// Set when a speak command arrives with no session open, so SendUtteranceEvent takes the
        /// snapshot itself if a session exists by then.
        /// </summary>
        private bool _isSpeechRequestedBeforeSessionStarted;

        public UtteranceManager(TimeSpan inactivityTimeout)
        {
            _inactivityTimeout = inactivityTimeout;
        }

        /// <summary>
        /// Creates a one-shot timer on first use. Later calls stop and restart it, which restarts
        /// the countdown from the full timeout. With AutoReset false, one elapse closes the session
        /// and the timer stays stopped until the next restart.
        /// </summary>
        private void LazyInitializeInactivityTimer(TimeSpan inactivityTimeout)
        {
            if (_inactivityTimer != null)
            {
                _inactivityTimer.Stop();
                _inactivityTimer.Start();
                return;
            }
            _inactivityTimer = new Timer(inactivityTimeout.TotalMilliseconds);
            _inactivityTimer.Elapsed += EndSession;
            _inactivityTimer.AutoReset = false;
            _inactivityTimer.Enabled = true;
        }

        public bool IsSessionActive
        {
            get
            {
                // Read under the lock because the timer thread may be clearing the session at the
                // same time.
                lock (_utteranceManagerLock)
                {
                    return _utteranceConstructionSession != null;
                }
            }
        }

        /// <summary>
        /// Entering edit mode abandons any utterance in progress without sending it.
        /// </summary>
        public void OnEditModeEntered()
        {
            EndSession();
        }

        /// <summary>
        /// Elapsed handler; System.Timers raises it on a thread-pool thread, which is why
        /// EndSession takes the lock.
        /// </summary>
        private void EndSession(object sender, ElapsedEventArgs e)
        {
            EndSession();
        }

        private void EndSession()
        {
            lock (_utteranceManagerLock)
            {
                if (_utteranceConstructionSession == null)
                    return;

                // Stopping the stopwatch freezes the elapsed time, and dropping the reference
                // discards any tallies not yet serialized.
                _utteranceConstructionSession.StopUtteranceStopWatch();
                _utteranceConstructionSession = null;
            }
        }

        private void StartUtteranceConstructionSession() 
        {
            lock (_utteranceManagerLock)
            {
                // A still-open session is replaced and its tallies lost; only a warning is logged.
                if (_utteranceConstructionSession != null)
                    Logger.Instance.Warn("Telemetry: tried to start a new utterance construction session before the previous one had ended. Now overwriting" +
                                           " with a new session.");
                    
                _utteranceConstructionSession = new UtteranceConstructionSession();
            }

            // Runs outside the lock and starts or restarts the countdown for the new session.
            LazyInitializeInactivityTimer(_inactivityTimeout);
        }

        public void OnTextChanged(string newText)
        {
            // Empty text closes the session; the first non-empty text after empty text opens one;
            // any other change only restarts the countdown. For example, "" then "h" opens a
            // session, "h" then "hi" restarts the timer, and "hi" then "" closes it.
            if (string.IsNullOrEmpty(newText))
            {
                EndSession();
            }
            else if (string.IsNullOrEmpty(_currentText))
            {
                StartUtteranceConstructionSession();

                //If last utterance activation wasn't logged to another session, aggregate it to this newly-constructed session
                if (_lastAccessibleType != null)
                {
                    AggregateActivationsInternal(_lastCommandType, _lastAccessibleType);
                    // Cleared so the carried-over activation is counted only once.
                    _lastAccessibleType = null;
                }
            }
            else
            {
                LazyInitializeInactivityTimer(_inactivityTimeout);
            }

            // Stored on every call, including for empty text, so the next non-empty text opens a
            // fresh session.
            _currentText = newText;
        }

        public void AddActivation(UtteranceCommandType commandType, string accessDeviceType, bool isSpeakCommand)
        {
            // Recorded before the session check, so an activation that arrives with no session
            // open can be replayed into the next session by OnTextChanged.
            _lastCommandType = commandType;
            _lastAccessibleType = accessDeviceType;

            lock (_utteranceManagerLock)
            {
                if (_utteranceConstructionSession != null)
                {
                    AggregateActivationsInternal(commandType, accessDeviceType);
                    // Cleared because this activation is already counted in the current session.
                    _lastAccessibleType = null;

                    if (isSpeakCommand)
                    {
                        // The snapshot is taken at the speak command, so later activations reach
                        // the event only if another speak command takes a new snapshot.
                        _serializedUtteranceData = _utteranceConstructionSession.SerializeUtteranceData();
                    }
                }
                else
                {
                    // There is no session to snapshot yet; SendUtteranceEvent takes the snapshot
                    // later if a session has opened by then.
                    if (isSpeakCommand)
                        _isSpeechRequestedBeforeSessionStarted = true;
                }
            }
        }

        /// <summary>
        /// Requires an open session. The lock is re-entrant, so callers that already hold it, such
        /// as AddActivation, don't block.
        /// </summary>
        private void AggregateActivationsInternal(UtteranceCommandType commandType, string accessDeviceType)
        {
            lock (_utteranceManagerLock)
            {
                _utteranceConstructionSession.AggregateActivationEventByCommandType(commandType);
                _utteranceConstructionSession.AggregateActivationEventByAccessType(accessDeviceType);
            }
        }

        public void SendUtteranceEvent(string text, string language, string gridSetName)
        {
            lock (_utteranceManagerLock)
            {
                // Handles a speak command that arrived before the session opened.
                if (_isSpeechRequestedBeforeSessionStarted && _utteranceConstructionSession != null)
                {
                    _serializedUtteranceData = _utteranceConstructionSession.SerializeUtteranceData();
                    _isSpeechRequestedBeforeSessionStarted = false;
                }

                // Nothing is sent without a snapshot or without spoken text; in that case the
                // snapshot is kept for a later call.
                if (_serializedUtteranceData == null || string.IsNullOrEmpty(text))
                    return;

                var speechInfo = CollateSpeechInfo(text, language, gridSetName);
                if (speechInfo == null)
                    return;

                // ToDictionary throws on a duplicate key, so the speech field names must stay
                // distinct from the activation field names.
                _serializedUtteranceData = _serializedUtteranceData
                    .Concat(speechInfo)
                    .ToDictionary(x => x.Key, x => x.Value);

                TrackEventHandler(this,
                    new TelemetryEvent
                    {
                        EventName = "Utterance",
                        EventProperties = _serializedUtteranceData,
                    });

                // Cleared before closing the session so the same snapshot can't be sent twice.
                _serializedUtteranceData = null;

                // Reset utterance construction session for next utterance.
                EndSession();
            }
        }

        /// <summary>
        /// Returns null for null or empty text. Otherwise it returns four string fields, with the
        /// counts taken from SpokenTextUtils and language and grid set name passed through as
        /// given.
        /// </summary>
        public Dictionary<string, string> CollateSpeechInfo(string text, string language, string gridSetName)
        {
            if (string.IsNullOrEmpty(text))
            {
                return null;
            }

            var spokenWords = SpokenTextUtils.GetSpokenWords(text);

            return new Dictionary<string, string>
            {
                { "WordCount", spokenWords.Length.ToString() },
                { "CharacterCount", SpokenTextUtils.GetCharacterCount(text).ToString() },
                { "Language", language },
                { "GridSetName", gridSetName },
            };
        }

        /// <summary>
        /// Holds the tallies and stopwatch for one utterance. It is created when the session opens,
        /// so construction time counts from the first non-empty text.
        /// </summary>
        private class UtteranceConstructionSession
        {
            public UtteranceDto UtteranceDto;
            private readonly System.Diagnostics.Stopwatch _utteranceConstructionStopwatch;

            public UtteranceConstructionSession()
            {
                UtteranceDto = new UtteranceDto
                {
                    ActivationsByCommand = new List<CommandActivationDto>(),
                    ActivationsByAccess = new List<ActivationTypeDto>()
                };

                _utteranceConstructionStopwatch = System.Diagnostics.Stopwatch.StartNew();
            }

            public void StopUtteranceStopWatch()
            {
               _utteranceConstructionStopwatch?.Stop();
            }

            public TimeSpan GetStopwatchElapsed()
            {
                return _utteranceConstructionStopwatch.Elapsed;
            }

            public void AggregateActivationEventByCommandType(UtteranceCommandType commandType)
            {
                // A linear search keeps one entry per command type, and the first activation of a
                // type adds it with count 1. For example, Speak, Speak, Text_Other gives Speak 2
                // and Text_Other 1.
                var command = UtteranceDto.ActivationsByCommand?.FirstOrDefault(a => a.CommandType == commandType);
                if (command == null)
                {
                    UtteranceDto.ActivationsByCommand?.Add(new CommandActivationDto {ActivationCount = 1, CommandType = commandType});
                }
                else
                {
                    command.ActivationCount++;
                }
            }

            public void AggregateActivationEventByAccessType(string accessDeviceType)
            {
                // The same one-entry-per-key rule applies to access types; a null access type is
                // matched and counted like any other value.
                var source = UtteranceDto.ActivationsByAccess?.FirstOrDefault(a => a.ActivationType == accessDeviceType);
                if (source == null)
                {
                    UtteranceDto.ActivationsByAccess?.Add(new ActivationTypeDto {ActivationCount = 1, ActivationType = accessDeviceType});
                }
                else
                {
                    source.ActivationCount++;
                }
            }

            public Dictionary<string, string> SerializeUtteranceData()
            {
                var activationData = SerializeActivationData();
                // TotalActivations sums the per-command counts, so Speak 2 plus Text_Other 1 gives
                // 3. The elapsed time is read live, so a snapshot captures the time up to the
                // moment it is taken.
                activationData.Add("TotalActivations", UtteranceDto.ActivationsByCommand.Sum(a => a.ActivationCount).ToString());
                activationData.Add("UtteranceConstructionTime", GetStopwatchElapsed().ToString());

                return activationData;
            }

            public Dictionary<string, string> SerializeActivationData()
            {
                // StringEnumConverter writes command types by name rather than number, for example
                // [{"CommandType":"Speak","ActivationCount":2}].
                var commandData = JsonConvert.SerializeObject(UtteranceDto.ActivationsByCommand, new StringEnumConverter());
                var accessData = JsonConvert.SerializeObject(UtteranceDto.ActivationsByAccess, new StringEnumConverter());

                var byActionType = new Dictionary<string, string>
                {
                    { "ActivationsByCommandType", commandData }
                };

                var byAccessType = new Dictionary<string, string>
                {
                    { "ActivationsByAccessType", accessData }
                };

                // Merges into one dictionary whose two keys each hold a JSON array string.
                return byActionType.Concat(byAccessType)
                                   .ToDictionary(a => a.Key, a => a.Value);
            }
        } 
    }
}
