/*
 * Audio format choice, with Wave as the zero default.
 */
namespace SyreVan.GridPhone.HandsFreeProfileDriver
{
    public enum AudioType
    {
        Wave,
        Mp3,
    };
}
