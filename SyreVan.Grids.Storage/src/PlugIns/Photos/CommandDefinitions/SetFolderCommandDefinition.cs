/*
 * Defines the photos "set folder" command on top of SetFolderCommandDefinitionBase, adding only
 * its ID, translated texts, Photos category and the "photos.wmf" image.
 */
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Translation;

namespace SyreVan.Grids.Storage.PlugIns.Photos.CommandDefinitions;

public class SetFolderCommandDefinition : SetFolderCommandDefinitionBase
{
    private static SetFolderCommandDefinition _instance;

    public static SetFolderCommandDefinition Instance => _instance ?? (_instance = new SetFolderCommandDefinition());

    public override string ID => "Photos.SetFolder";
    public override string DisplayName => StringTranslator.T("Photos folder", "Photos");
    public override string DisplayShortDescription => StringTranslator.T("View photos from a folder on your computer.", "Photos");
    /// <summary>
    /// The long text names both photos auto content and the photo viewer cell as places where the
    /// chosen folder is used.
    /// </summary>
    public override string DisplayDescription => StringTranslator.T("View photos from a folder of your choice in photos auto content and the photo viewer cell.", "Photos");
    public override CommandCategory Category => CommandCategories.Photos;

    private SetFolderCommandDefinition() { }

    protected sealed override IEnumerable<string> GetSymbolReferences(string language)
    {
            yield return "photos.wmf";
        }
    }
