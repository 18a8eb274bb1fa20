/*
 * Camera kinds for duplicated eye gaze, with None at 0.
 */
namespace SyreVan.Grids.Storage.Grid3.UserSettings;

public enum DuplicatedEyeGazeCameraType
{
    None,
    Vida,
    SmartEye
}
