/*
 * Defines the "2" dialler key as one shared instance; its image falls back to "2.wmf" and its
 * spoken text is the translated "Two".
 */
using SyreVan.Translation;

namespace SyreVan.Grids.Storage.PlugIns.Phone;

public class DialTwoCommandDefinition : DialNumberCommandDefinitionBase
{
    private static DialTwoCommandDefinition _instance;

    public static DialTwoCommandDefinition Instance => _instance ?? (_instance = new DialTwoCommandDefinition());

    public override string ID => "Phone.DialTwo";

    private DialTwoCommandDefinition() : base(StringTranslator.T("Two", "Phone"), '2')
    {
    }
}
