/*
 * Sound given as a cell is highlighted: nothing, a sound, or a spoken description, values 0 to 2;
 * each alias maps onto one of these.
 */
using SyreVan.Translation;

namespace SyreVan.Grids.Storage.Grid3.UserSettings;

public enum HighlightAuditoryFeedbackType
{
    [Translate("None", "Auditory Feedback Type")]
    DoNotPlaySound,
    [Translate("Play sound", "Auditory Feedback Type")]
    PlaySound,
    [Translate("Speak description", "Auditory Feedback Type")]
    SpeakDescription,
    // Names the input code uses.
    NoAuditoryFeedback = DoNotPlaySound,
    SameFeedbackForAllCells = PlaySound,
    DifferentFeedbackForEachCell = SpeakDescription,
    Audio = PlaySound, None = DoNotPlaySound, Speech = SpeakDescription
}
