/*
 * Capability query outcome; Available is -1, while NotAvailable is 0.
 */
namespace SyreVan.SpeechLib;

public enum GetCapsResult : short
{
    NotAvailable = 0,
    Available = -1,
    UnknownParameter = -2,
    InvalidVoiceIndex = -3
}
