/*
 * Settings file path in a fixed folder under the current user's roaming application-data
 * directory, computed once when the type is first used.
 */
namespace SyreVan.LakeLib.Utils;

public static class LakeSettingsDefaults
{
    public static string DefaultFilePath { get; } =
        Path.Combine(Environment.
            GetFolderPath(Environment.SpecialFolder.ApplicationData),
            "Lorladex", "Lorladex Link", "Settings.json");
}
