/*
 * Defines the "8" dialler key as one shared instance; its image falls back to "8.wmf" and its
 * spoken text is the translated "Eight".
 */
using SyreVan.Translation;

namespace SyreVan.Grids.Storage.PlugIns.Phone;

public class DialEightCommandDefinition : DialNumberCommandDefinitionBase
{
    private static DialEightCommandDefinition _instance;

    public static DialEightCommandDefinition Instance => _instance ?? (_instance = new DialEightCommandDefinition());

    public override string ID => "Phone.DialEight";

    private DialEightCommandDefinition()
        : base(StringTranslator.T("Eight", "Phone"), '8')
    {
    }
}
