/*
 * Defines the "#" dialler key with the translated name "Hash" and the explicit image "hash.wmf"
 * instead of the "#.wmf" fallback the base would build.
 */
using SyreVan.Translation;

namespace SyreVan.Grids.Storage.PlugIns.Phone;

public class DialHashCommandDefinition : DialCommandDefinitionBase
{
    private static DialHashCommandDefinition _instance;

    public static DialHashCommandDefinition Instance => _instance ?? (_instance = new DialHashCommandDefinition());

    public override string ID => "Phone.DialHash";

    private DialHashCommandDefinition() : base(StringTranslator.T("Hash", "Phone"), '#', "hash.wmf")
    {
    }
}
