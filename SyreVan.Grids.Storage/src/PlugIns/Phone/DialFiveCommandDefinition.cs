/*
 * Defines the "5" dialler key as one shared instance; its image falls back to "5.wmf" and its
 * spoken text is the translated "Five".
 */
using SyreVan.Translation;

namespace SyreVan.Grids.Storage.PlugIns.Phone;

public class DialFiveCommandDefinition : DialNumberCommandDefinitionBase
{
    private static DialFiveCommandDefinition _instance;

    public static DialFiveCommandDefinition Instance => _instance ?? (_instance = new DialFiveCommandDefinition());

    public override string ID => "Phone.DialFive";

    private DialFiveCommandDefinition() : base(StringTranslator.T("Five", "Phone"), '5')
    {
    }
}
