/*
 * Licence state reported for a voice, ranging from 0 (not available) to 3.
 */
namespace SyreVan.SpeechLib;

public enum LicenceStateResult : short
{
    NotAvailable = 0,
    Licenced = 1,
    Demo = 2,
    Unlicenced = 3
}
