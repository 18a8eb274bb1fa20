/*
 * Plays the sound for one feedback kind, optionally with an audio description.
 */
namespace SyreVan.Grids.Input.AuditoryFeedback;

public interface IAuditoryFeedback
{
    void PlayFeedback(AuditoryFeedbackType soundFeedbackType, AudioDescription? audioDescription = null);
}
