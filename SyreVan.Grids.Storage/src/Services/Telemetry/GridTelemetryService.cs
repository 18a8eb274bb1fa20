/*
 * Application telemetry built on TelemetryService: it opens grid, user and grid-set sessions and
 * forwards usage data to helper aggregators that later emit it as events. OpenUserSession creates
 * an ActivitySessionManager and OpenGridSetSession creates an UtteranceManager; until these exist,
 * aggregate calls are logged as warnings and dropped. Closing the user session, or all sessions,
 * first flushes phone connection data and the activity session, then closes the sessions.
 * TrackTelemetryEnabledState drives the opening order from the opt-in state, and the opt-in flag
 * decides whether Enabled or Disabled events are sent.
 */
using System.Linq;
using System.Collections.Concurrent;
using System;
using SyreVan.EyeGaze.Device;
using SyreVan.Services;
using SyreVan.Grids.Storage.Services.Telemetry.Deserializable;
using System.Collections.Generic;
using SyreVan.Grids.Storage.Grid3;
using SyreVan.Grids.Storage.Grid3.UserSettings;
using Newtonsoft.Json;
using System.Threading.Tasks;

namespace SyreVan.Grids.Storage.Services.Telemetry
{
    public class GridTelemetryService : TelemetryService<TelemetrySessionType>, IGridTelemetryService
    {
        private readonly Action<bool> _telemetryEnabledChangedCallback;
        private readonly Action _telemetryOptInChoiceConfirmedCallback;
        /// <summary>
        /// Only the keys matter; they form the set of eye-gaze brands already reported.
        /// </summary>
        private readonly ConcurrentDictionary<string, string> _trackedCameras = new ();
        /// <summary>
        /// Set by ConfirmTelemetryOptInViewed; until then, enabling or disabling telemetry sends no
        /// Enabled or Disabled event.
        /// </summary>
        private bool _telemetryOptInViewed;
        private readonly string _initialInstallVersion;
        private ActivitySessionManager _activityManager;
        private readonly GridPhoneTelemetryService _gridPhoneTelemetryService;
        private UtteranceManager _utteranceManager;
        private SpeechSettings _speechSettings;
        private readonly object _utteranceUpdateLock = new object();
        /// <summary>
        /// Tail of a chain of text updates; each new update is appended, so updates run one at a
        /// time in arrival order on the default scheduler.
        /// </summary>
        private Task _utteranceUpdateTask = Task.CompletedTask;

        public GridTelemetryService(ITelemetryClient client, Action<bool> telemetryEnabledCallback, Action telemetryOptInChoiceConfirmedCallback, string initialInstallVersion, GridPhoneTelemetryService gridPhoneTelemetryService)
            : base(client, false)
        {
            _telemetryEnabledChangedCallback = telemetryEnabledCallback;
            _telemetryOptInChoiceConfirmedCallback = telemetryOptInChoiceConfirmedCallback;
            _initialInstallVersion = initialInstallVersion;
            _gridPhoneTelemetryService = gridPhoneTelemetryService;
        }

        public string GetTelemetrySessionId()
        {
            return _telemetryClient.ApplicationSessionId;
        }

        public void OpenGridSession(Dictionary<string,string> sessionProperties)
        {
            OpenSession(TelemetrySessionType.Grid3Session, sessionProperties);
        }

        public void OnChatwritingAreaTextChanged(string newText)
        {
            lock (_utteranceUpdateLock)
            {
                // The lock makes reading and replacing the tail atomic, so two callers cannot
                // chain onto the same task. With default options a continuation runs even when the
                // step before it faulted.
                _utteranceUpdateTask = _utteranceUpdateTask.ContinueWith(_ =>
                {
                    try
                    {
                        // Exceptions are caught and logged inside each step, so no step in the
                        // chain ends faulted.
                        _utteranceManager.OnTextChanged(newText);
                    }
                    catch (Exception ex)
                    {
                        Logger.Instance.Error($"Telemetry UtteranceManager OnTextChanged update failed: {ex}");
                    }
                }, TaskScheduler.Default);
            }
        }

        public void OnEditModeEntered()
        {
            // Does nothing until a grid set session has created a manager.
            _utteranceManager?.OnEditModeEntered();
        }

        public void UpdateSpeakAsYouTypeSettings(SpeechSettings speechSettings)
        {
            _speechSettings = speechSettings;
        }

        public void AggregateUtteranceActivity(string accessDeviceType, UtteranceCommandType commandType, bool isSpeakCommand)
        {
            DoWithUtteranceSessionCheck(() => _utteranceManager.AddActivation(commandType, accessDeviceType, isSpeakCommand));
        }

        public void AggregateActivityEvent(string accessDeviceType)
        {
            DoWithActivitySessionCheck(() => _activityManager.AddActivation(accessDeviceType));
        }

        public void AggregateSpeechEvent(TelemetryVoiceDto voice, string text, bool isSpeakAsYouType, bool containsRecording)
        {
            DoWithActivitySessionCheck(() => _activityManager.AddSpeech(voice, text, isSpeakAsYouType, containsRecording));
        }

        public void AggregateSymbolLibraryImpressions(IEnumerable<string> libraryIds, int printCopies)
        {
            DoWithActivitySessionCheck(() => _activityManager.AddSymbolLibraryImpressions(libraryIds, printCopies));
        }

        public void AggregatePrintJobs()
        {
            DoWithActivitySessionCheck(() => _activityManager.AddPrintJob());
        }

        public void AggregateDropboxErrors(Exception exception, int retryCount)
        {
            DoWithActivitySessionCheck(() => _activityManager.AggregateDropboxErrors(exception, retryCount));
        }
        public void AggregateGridSetLoadErrors(Exception exception)
        {
            DoWithActivitySessionCheck(() => _activityManager.AggregateGridSetLoadErrors(exception));
        }
        public void AggregateGridSetExceptions(Exception exception)
        {
            DoWithActivitySessionCheck(() => _activityManager.AggregateGridSetExceptions(exception));
        }

        public void TrackUtteranceEvent(string text, string language, string gridSetName)
        {
            _utteranceManager?.SendUtteranceEvent(text, language, gridSetName);
        }

        public void OpenUserSession(string userId, string originalUserId, string userEmail)
        {
            // Without a user id no activity manager is created, so later aggregate calls are
            // dropped with a warning.
            if (string.IsNullOrEmpty(userId))
            {
                return;
            }
            
            // Replaces any earlier manager; events from the earlier one no longer pass the check
            // in the forwarding handler.
            InitiateActivitySession();

            var userSessionProperties = new Dictionary<string, string>
            {
                { "OriginalUserId", originalUserId },
                { "IsMemberOfStaff", IsStaffEmail(userEmail).ToString() }
            };

            // The user id is set on the client before the session opens.
            _telemetryClient.UserId = userId;
            OpenSession(TelemetrySessionType.UserSession, userSessionProperties);
        }

        public void CloseUserSession()
        {
            // Phone and activity data are flushed before the user session closes.
            CloseBluetoothPhoneSession();
            TeardownActivitySession();
            CloseSession(TelemetrySessionType.UserSession);
        }

        private void CloseBluetoothPhoneSession()
        {
            foreach (var dto in _gridPhoneTelemetryService.GetAndClearSessionData())
            {
                TrackEvent("GridPhone.Connection", dto);
            }
        }

        public void TrackCrashEvent(SyreVan.CrashReporting.Contracts.Jira.CrashReporterResponseDto crashResponse)
        {
            TrackSessionEvent("Application.Crash");
        }

        public void CloseAllGridSessions()
        {
            CloseBluetoothPhoneSession();
            TeardownActivitySession();
            CloseAllSessions();
        }

        private void InitiateActivitySession()
        {
            // An activity session ends after five minutes with no activations.
            var activityManager = new ActivitySessionManager(TimeSpan.FromMinutes(5));
            _activityManager = activityManager;
            _activityManager.TrackEventHandler += (sender, telemetryEvent) =>
            {
                // Forwards only while this manager is still current, so a timer firing for a
                // replaced or torn-down manager sends nothing.
                if (_activityManager == activityManager)
                {
                    TrackEvent(telemetryEvent.EventName, telemetryEvent.EventProperties);
                }
            };
        }

        private void InitiateUtteranceSession()
        {
            // Replaces any previous manager; its events are forwarded without a currency check.
            _utteranceManager = new UtteranceManager(TimeSpan.FromMinutes(10));
            _utteranceManager.TrackEventHandler += (sender, telemetryEvent) => TrackEvent(telemetryEvent.EventName, telemetryEvent.EventProperties);
        }

        private void DoWithActivitySessionCheck(Action action)
        {
            if (_activityManager == null)
            {
                Logger.Instance.Warn("Attempted to log telemetry action before user was initialized");
                return;
            }

            action();
        }

        private void DoWithUtteranceSessionCheck(Action action)
        {
            if (_utteranceManager == null)
            {
                Logger.Instance.Warn("Attempted to log telemetry action before user was initialized");
                return;
            }

            if (_speechSettings == null)
            {
                Logger.Instance.Warn("Unable to log telemetry action while speech settings are null");
                return;
            }

            // The action runs only when SpeakSentences, SpeakWords and SpeakLetters are all false.
            if (_speechSettings.SpeakSentences || _speechSettings.SpeakWords ||_speechSettings.SpeakLetters)
            {
                return;
            }

            action();
        }

        private void TeardownActivitySession()
        {
            if (_activityManager == null)
            {
                return;
            }

            _activityManager.TrackEventHandler -= (sender, telemetryEvent) => TrackEvent(telemetryEvent.EventName, telemetryEvent.EventProperties);
            // The flush has to come before the field is cleared, because the forwarding handler
            // sends only while _activityManager still points at this manager.
            _activityManager.TrackActivityEvent();
            _activityManager = null;
        }

        public void OpenGridSetSession(GridSet gridSet)
        {
            // A null grid set creates no utterance manager and opens no session.
            if (gridSet == null)
            {
                return;
            }

            InitiateUtteranceSession();

            var gridSetSessionProperties = new Dictionary<string, string>
            {
                { "GridSetName", gridSet.Name },
                { "GridSetLanguage", gridSet.Settings.Language },
                { "Symbols", gridSet.Settings.ShowSymbols ? "Enabled" : "Disabled" }
            };

            OpenSession(TelemetrySessionType.GridSetSession, gridSetSessionProperties);
        }

        protected override Guid OpenSession(TelemetrySessionType sessionType, Dictionary<string,string> openSessionProperties = null)
        {
            if (openSessionProperties == null)
            {
                openSessionProperties = new Dictionary<string, string>();
            }
            // Adds to the caller's dictionary, and Dictionary.Add throws if
            // InitialTelemetryVersion is already present, so one dictionary cannot pass through
            // here twice. A null or empty install version becomes "NA".
            openSessionProperties.Add("InitialTelemetryVersion", string.IsNullOrEmpty(_initialInstallVersion) ? "NA" : _initialInstallVersion);
            return base.OpenSession(sessionType, openSessionProperties);
        }

        public override void TelemetryEnabledChanged(bool telemetryEnabled)
        {
            _telemetryEnabledChangedCallback?.Invoke(telemetryEnabled);
        }

        public void ConfirmTelemetryOptInViewed(bool userOptInChoice)
        {
            if (TelemetryEnabled != userOptInChoice)
            {
                TelemetryEnabled = userOptInChoice;
            }

            // Once this flag is set, later TrackTelemetryEnabledState calls send Enabled or
            // Disabled events.
            _telemetryOptInViewed = true;
            _telemetryOptInChoiceConfirmedCallback?.Invoke();
        }

        public void TrackTelemetryOptInChoice(bool userOptInChoice)
        {
            if (!userOptInChoice)
            {
                // On opt-out the user id is cleared before the event is tracked.
                _telemetryClient.UserId = string.Empty;
            }

            TrackCriticalEvent($"Telemetry Opt In {userOptInChoice}");
        }

        public void TrackEyeGazeConnectionEvent(EyeGazeDeviceProperties deviceProperties)
        {
            string brand = deviceProperties.Brand.ToString();
            // TryAdd fails for a brand already seen, so each brand is reported once per service
            // instance.
            if (!_trackedCameras.TryAdd(brand, ""))
            {
                return;
            }

            TrackSessionEvent("DeviceConnected.Eyegaze", deviceProperties.ToDictionary());
        }

        public void AggregateGridPhoneEvent(GridPhoneTelemetryEvent phoneTelemetryEvent, GridPhoneSettings settings, string address = null)
        {
            // An explicit address takes precedence over the address in the settings.
            string gridPhoneAddress = address ?? settings.Address;
            _gridPhoneTelemetryService.AggregateGridPhoneEvent(phoneTelemetryEvent, settings, gridPhoneAddress);
        }

        public void TrackTelemetryEnabledState(GridTelemetryProperties gridTelemetryProperties)
        {
            if (TelemetryEnabled)
            {
                if (_telemetryOptInViewed)
                {
                    TrackEvent("TelemetryService.Enabled");
                }

                // Sessions open in the order grid, user, grid set.
                OpenGridSession(gridTelemetryProperties.SessionProperties);
                OpenUserSession(gridTelemetryProperties.TelemetryUserId, gridTelemetryProperties.OriginalTelemetryUserId, gridTelemetryProperties.UserEmailAddress);
                OpenGridSetSession(gridTelemetryProperties.GridSet);
            }
            else
            {
                _telemetryClient.UserId = string.Empty;
                if (_telemetryOptInViewed)
                {
                    TrackCriticalEvent("TelemetryService.Disabled");
                }
            }
        }

        public void InAppPurchaseCompleted(string productId, string appType)
        {
            TrackSessionEvent("InAppPurchase", SeparateAppTypeFromProductId(productId, appType));
        }

        public void TrackExplorerTelemetryEvent(ExplorerStatsDto explorerStats = null)
        {
            // Without stats the event is sent with no properties.
            var dictionary = explorerStats == null ? null : new Dictionary<string, string>
            {
                { "ExplorerStats", JsonConvert.SerializeObject(explorerStats) }
            };
            TrackSessionEvent("OpenGridExplorer", dictionary);
        }

        public static Dictionary<string, string> SeparateAppTypeFromProductId(string productId, string appType)
        {
            // Ordinal comparison. For example, appType "Full." and productId "Full.Pro" give
            // ProductID "Pro" and AppType "FULL"; a productId without the prefix is kept. For any
            // other appType, null or empty gives "SUB", anything else gives "UNKNOWN", and
            // productId is unchanged.
            if (string.Equals(appType, "Full."))
            {
                productId = productId.StartsWith(appType) ? productId.Substring(appType.Length) : productId;
                appType = "FULL";
            }
            else
            {
                appType = string.IsNullOrEmpty(appType) ? "SUB" : "UNKNOWN";
            }

            return new Dictionary<string, string>
            {
                {"InAppPurchase.ProductID", productId},
                {"AppType", appType}
            };
        }

        private static string EmailDomain(string email)
        {
            if (string.IsNullOrEmpty(email))
            {
                return string.Empty;
            }

            int index = email.LastIndexOf('@');
            return index == -1 ? string.Empty : email.Substring(index + 1).ToLower();
        }

        private static bool IsStaffEmail(string emailAddress)
        {
            string domain = EmailDomain(emailAddress);
            // Exact match against three fixed domains; subdomains do not match.
            return domain == "staff-one.example" || domain == "staff-two.example" || domain == "staff-three.example";
        }
    }
}
