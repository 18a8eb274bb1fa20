/*
 * Defines the "hang up" command as one shared instance with its ID, translated texts, sort index 3
 * and the "phone_down.wmf" image.
 */
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Translation;

namespace SyreVan.Grids.Storage.PlugIns.Phone;

public class HangUpCommandDefinition : PhoneCommandDefinitionsBase
{
    private static HangUpCommandDefinition _instance;

    public static HangUpCommandDefinition Instance => _instance ?? (_instance = new HangUpCommandDefinition());

    public override string ID => "Phone.HangUp";
    public override string DisplayName => StringTranslator.T("Hang up", "Phone");
    /// <summary>
    /// The short text is the long description itself, so both read "End the current phone
    /// conversation."
    /// </summary>
    public override string DisplayShortDescription => DisplayDescription;
    public override string DisplayDescription => StringTranslator.T("End the current phone conversation.", "Phone");
    public override int SortIndex => 3;

    private HangUpCommandDefinition() { }

    protected sealed override IEnumerable<string> GetSymbolReferences(string language)
    {
            yield return "phone_down.wmf";
        }
    }
