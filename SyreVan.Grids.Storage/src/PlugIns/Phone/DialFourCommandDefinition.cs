/*
 * Defines the "4" dialler key as one shared instance; its image falls back to "4.wmf" and its
 * spoken text is the translated "Four".
 */
using SyreVan.Translation;

namespace SyreVan.Grids.Storage.PlugIns.Phone;

public class DialFourCommandDefinition : DialNumberCommandDefinitionBase
{
    private static DialFourCommandDefinition _instance;

    public static DialFourCommandDefinition Instance => _instance ?? (_instance = new DialFourCommandDefinition());

    public override string ID => "Phone.DialFour";

    private DialFourCommandDefinition()
        : base(StringTranslator.T("Four", "Phone"), '4')
    {
    }
}
