/*
 * Kinds of auditory feedback; AnnounceHighlight and Spoken are aliases that share the values of
 * Highlight and Speech.
 */
namespace SyreVan.Grids.Input.AuditoryFeedback;

public enum AuditoryFeedbackType
{
    None,
    Highlight,
    LongHold,
    Activate,
    Notify,
    Beep,
    Speech,
    Silence,
    KeyboardClick, StartedSpeechRecognition, WordRevised, AnnounceHighlight = Highlight, Spoken = Speech
}
