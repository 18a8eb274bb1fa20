/*
 * Defines the star key for the dialler, passing the '*' character, the translated name "Star" and
 * an explicit image, since the base would otherwise build "*.wmf".
 */
using SyreVan.Translation;

namespace SyreVan.Grids.Storage.PlugIns.Phone;

public class DialAsteriskCommandDefinition : DialCommandDefinitionBase
{
    private static DialAsteriskCommandDefinition _instance;

    public static DialAsteriskCommandDefinition Instance => _instance ?? (_instance = new DialAsteriskCommandDefinition());

    public override string ID => "Phone.DialAsterisk";

    private DialAsteriskCommandDefinition() : base(StringTranslator.T("Star", "Phone"), '*', "asterisk.wmf")
    {

    }
}
