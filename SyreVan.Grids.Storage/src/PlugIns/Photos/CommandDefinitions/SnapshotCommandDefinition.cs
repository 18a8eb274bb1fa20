/*
 * Defines the camera "take photo" command: it runs as a blocking, single-activation synchronous
 * command, allows auto-repeat, sits in the Camera category and uses "camera_snapshot.wmf".
 */
using SyreVan.Grids.PlugIns.Photos;
using SyreVan.Grids.Storage.Grid3;
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Translation;

namespace SyreVan.Grids.Storage.PlugIns.Photos.CommandDefinitions;

public class SnapshotCommandDefinition : CommandDefinition
{
    private static SnapshotCommandDefinition _instance;

    public static SnapshotCommandDefinition Instance => _instance ?? (_instance = new SnapshotCommandDefinition());

    public override string ID => "Photos.Snapshot";
    public override string DisplayName => StringTranslator.T("Take photo", "Camera");
    public override string DisplayShortDescription => StringTranslator.T("Take a photo with your camera.", "Camera");
    /// <summary>
    /// The long text points users to the pictures command by inserting
    /// MyPicturesCommandDefinition's display name into {0}, and "\n\n" adds a blank line before
    /// that sentence.
    /// </summary>
    public override string DisplayDescription => string.Format(StringTranslator.T("Take a photo with your camera.\n\nThe photo is saved to a folder in your Pictures folder.  You can use the {0} command to view these photos.", "Camera"), MyPicturesCommandDefinition.Instance.DisplayName);
    public override bool IsValidAutoRepeatCommand => true;
    public override CommandCategory Category => CommandCategories.Camera;

    public override CommandExecutionType GetExecutionType(ParameterDictionary parameters)
    {
        // Returned for all parameters, unlike the asynchronous photo commands here.
        return CommandExecutionType.SynchronousSingleActivationBlocking;
    }

    private SnapshotCommandDefinition() { }

    protected sealed override IEnumerable<string> GetSymbolReferences(string language)
    {
            yield return "camera_snapshot.wmf";
        }
    }
