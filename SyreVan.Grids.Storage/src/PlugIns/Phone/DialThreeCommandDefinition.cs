/*
 * Defines the "3" dialler key as one shared instance; its image falls back to "3.wmf" and its
 * spoken text is the translated "Three".
 */
using SyreVan.Translation;

namespace SyreVan.Grids.Storage.PlugIns.Phone;

public class DialThreeCommandDefinition : DialNumberCommandDefinitionBase
{
    private static DialThreeCommandDefinition _instance;

    public static DialThreeCommandDefinition Instance => _instance ?? (_instance = new DialThreeCommandDefinition());

    public override string ID => "Phone.DialThree";

    private DialThreeCommandDefinition() : base(StringTranslator.T("Three", "Phone"), '3')
    {
    }
}
