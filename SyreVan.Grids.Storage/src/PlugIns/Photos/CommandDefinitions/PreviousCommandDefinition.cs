/*
 * Defines the "previous photo" command for the photo viewer cell: it is asynchronous and
 * auto-repeating, sits in the Photos category and uses the image "previous.wmf".
 */
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Translation;

namespace SyreVan.Grids.Storage.PlugIns.Photos.CommandDefinitions;

public class PreviousCommandDefinition : CommandDefinition
{
    private static PreviousCommandDefinition _instance;

    public static PreviousCommandDefinition Instance => _instance ?? (_instance = new PreviousCommandDefinition());

    public override string ID => "Photos.Previous";
    public override string DisplayName => StringTranslator.T("Previous photo", "Photos");
    /// <summary>
    /// The short and long texts are the same translated sentence.
    /// </summary>
    public override string DisplayShortDescription => DisplayDescription;
    public override string DisplayDescription => StringTranslator.T("Show the previous photo in the photo viewer cell.", "Photos");
    /// <summary>
    /// A held press can repeat the command to step back through several photos.
    /// </summary>
    public override bool IsValidAutoRepeatCommand => true;
    public override CommandCategory Category => CommandCategories.Photos;

    public override CommandExecutionType GetExecutionType(ParameterDictionary parameters)
    {
        // Returned for every parameter set.
        return CommandExecutionType.Asynchronous;
    }

    private PreviousCommandDefinition() { }

    protected sealed override IEnumerable<string> GetSymbolReferences(string language)
    {
            yield return "previous.wmf";
        }
    }
