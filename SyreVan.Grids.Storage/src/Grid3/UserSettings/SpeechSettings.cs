/*
 * Holds speech feedback options. The constructor turns on a notification sound and spoken words
 * and sentences; letters and computer control stay off at the bool default.
 */
using SyreVan.Grids.Storage.XmlSerialization;

namespace SyreVan.Grids.Storage.Grid3.UserSettings
{
    public class SpeechSettings : KeepsUnknownNodesBase
    {
        public bool SpeakLetters { get; set; }

        public bool SpeakWords { get; set; }

        public bool SpeakSentences { get; set; }

        public bool SpeakComputerControl { get; set; }

        public HighlightAuditoryFeedbackType NotificationAuditoryFeedbackType { get; set; }

        public SpeechSettings()
        {
            NotificationAuditoryFeedbackType = HighlightAuditoryFeedbackType.PlaySound;
            SpeakWords = true;
            SpeakSentences = true;
        }
    }
}
