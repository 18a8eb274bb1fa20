/*
 * Defines the command that sets a photo as a web attachment for the active website: it is
 * asynchronous and auto-repeating, sits in the Photos category and uses the "copy.wmf" image.
 */
using SyreVan.Grids.PlugIns.Photos;
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Translation;

namespace SyreVan.Grids.Storage.PlugIns.Photos.CommandDefinitions;

public class StoreAsAttachmentCommandDefinition : CommandDefinition
{
    private static StoreAsAttachmentCommandDefinition _instance;

    public static StoreAsAttachmentCommandDefinition Instance => _instance ?? (_instance = new StoreAsAttachmentCommandDefinition());

    public override string ID => "Photos.StoreAsAttachment";
    /// <summary>
    /// Its texts are translated under the "Media Player" context, although the command belongs to
    /// the Photos category.
    /// </summary>
    public override string DisplayName => StringTranslator.T("Web attachment", "Media Player");
    /// <summary>
    /// The short and long descriptions share one text.
    /// </summary>
    public override string DisplayShortDescription => DisplayDescription;
    public override string DisplayDescription => StringTranslator.T("Set this as a web attachment for the active website.", "Media Player");
    public override bool IsValidAutoRepeatCommand => true;
    public override CommandCategory Category => CommandCategories.Photos;

    public override CommandExecutionType GetExecutionType(ParameterDictionary parameters)
    {
        // The same execution type is returned for every parameter set.
        return CommandExecutionType.Asynchronous;
    }

    private StoreAsAttachmentCommandDefinition() { }

    protected sealed override IEnumerable<string> GetSymbolReferences(string language)
    {
            yield return "copy.wmf";
        }
    }
