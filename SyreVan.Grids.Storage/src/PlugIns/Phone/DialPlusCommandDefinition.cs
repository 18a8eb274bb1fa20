/*
 * Defines the "+" dialler key with the translated name "Plus" and the explicit image "add.wmf"
 * instead of the "+.wmf" fallback.
 */
using SyreVan.Translation;

namespace SyreVan.Grids.Storage.PlugIns.Phone;

public class DialPlusCommandDefinition : DialCommandDefinitionBase
{
    private static DialPlusCommandDefinition _instance;

    public static DialPlusCommandDefinition Instance => _instance ?? (_instance = new DialPlusCommandDefinition());

    public override string ID => "Phone.DialPlus";

    private DialPlusCommandDefinition() : base(StringTranslator.T("Plus", "Phone"), '+', "add.wmf")
    {
    }
}
