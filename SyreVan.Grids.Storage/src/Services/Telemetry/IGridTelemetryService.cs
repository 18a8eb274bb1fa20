/*
 * Declares the telemetry contract for the grid app, together with the session-kind and
 * utterance-command enums it uses. It covers opening and closing sessions, aggregating counts of
 * activity, speech, symbol-library, error and print events, tracking one-off events, and recording
 * the opt-in choice. The interface extends ITelemetryService keyed by TelemetrySessionType, so
 * session kinds are told apart by that enum. It has close calls only for the user session and for
 * all grid sessions together, so a single grid or grid-set session cannot be closed on its own
 * through it.
 */
using SyreVan.Grids.Storage.Grid3;
using System.Collections.Generic;
using SyreVan.EyeGaze.Device;
using SyreVan.Grids.Storage.Grid3;
using SyreVan.Grids.Storage.Grid3.UserSettings;
using SyreVan.Services;

namespace SyreVan.Grids.Storage.Services.Telemetry
{
    public interface IGridTelemetryService : ITelemetryService<TelemetrySessionType>
    {
        void OpenUserSession(
            string userId
            , string originalUserId
            , string userEmail
        );
        void CloseUserSession();

        void OpenGridSetSession(GridSet gridSet);
        void OpenGridSession(Dictionary<string, string> sessionProperties);

        void CloseAllGridSessions();

        void AggregateActivityEvent(
            string accessDeviceType
        );

        void AggregateUtteranceActivity(
            string accessDeviceType,
            UtteranceCommandType commandType,
            bool isSpeakCommand
        );

        void AggregateSpeechEvent(
            Deserializable.TelemetryVoiceDto voice,
            string text,
            bool isSpeakAsYouType,
            bool containsRecording
        );

        void TrackUtteranceEvent(
            string text,
            string language,
            string gridSetName
        );


        /// <summary>
        /// printCopies defaults to 0. Optional defaults are compiled into each call site, so a
        /// changed default reaches a caller only when that caller is rebuilt.
        /// </summary>
        void AggregateSymbolLibraryImpressions(
            IEnumerable<string> libraryIds,
            int printCopies = 0
        );

        void AggregateDropboxErrors(
            System.Exception exception,
            int retryCount
        );

        void AggregateGridSetLoadErrors(
            System.Exception exception
        );

        void AggregateGridSetExceptions(
            System.Exception exception
        );

        void AggregatePrintJobs();

        void TrackTelemetryEnabledState(
            GridTelemetryProperties gridTelemetryProperties
        );

        void ConfirmTelemetryOptInViewed(
            bool userOptInChoice
        );

        void TrackTelemetryOptInChoice(
            bool userOptInChoice
        );

        void TrackEyeGazeConnectionEvent(
            EyeGazeDeviceProperties deviceProperties
        );

        /// <summary>
        /// bluetoothAddress defaults to null, so callers can leave it out.
        /// </summary>
        void AggregateGridPhoneEvent(
            GridPhoneTelemetryEvent gridPhoneEvent,
            GridPhoneSettings phoneSettings,
            string bluetoothAddress = null
        );

        void InAppPurchaseCompleted(
            string productID,
            string appType
        );

        void TrackExplorerTelemetryEvent(
            Deserializable.ExplorerStatsDto explorerStats = null
        );

        string GetTelemetrySessionId();
        void TrackCrashEvent(SyreVan.CrashReporting.Contracts.Jira.CrashReporterResponseDto crashResponse);
        void OnChatwritingAreaTextChanged(string newText);
        void OnEditModeEntered();
        void UpdateSpeakAsYouTypeSettings(SpeechSettings speechSettings);
    }

    /// <summary>
    /// App is an alias for Grid3Session, so both names have the value 0 and compare equal;
    /// UserSession is 1 and GridSetSession is 2.
    /// </summary>
    public enum TelemetrySessionType
    {
        Grid3Session,
        UserSession,
        GridSetSession,
        App = Grid3Session
    }

    /// <summary>
    /// Values are serialised as names rather than numbers. The aliases on the last member line
    /// share values with earlier members, so reading "ChatHistory" gives the
    /// AutoContent_ChatHistory value. Writing that value emits one name, so an alias name is not
    /// kept on a round trip.
    /// </summary>
    [System.Text.Json.Serialization.JsonConverter(typeof(System.Text.Json.Serialization.JsonStringEnumConverter))]
    public enum UtteranceCommandType
    {
        AutoContent_Spinnaker,
        AutoContent_Swiftkey,
        AutoContent_WordList,
        AutoContent_ChatHistory,
        Text_Other,
        Speak,
        Deletion_DeleteWord,
        Deletion_DeleteLetter,
        Deletion_UndoWriting,
        Deletion_Other,
        Generate_SpinnakerSuggestions,
        Generate_Predictions,
        Other,
        Unknown,
        ChatHistory = AutoContent_ChatHistory, Prediction = AutoContent_Swiftkey, UtteranceInsertPrediction = AutoContent_Swiftkey, DictionaryExactWord = AutoContent_WordList, UtteranceInsertWordListItem = AutoContent_WordList
    }
}
