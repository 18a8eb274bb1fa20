/*
 * Defines the "0" dialler key as one shared instance; its image falls back to "0.wmf" and its
 * spoken text is the translated "Zero".
 */
using SyreVan.Translation;

namespace SyreVan.Grids.Storage.PlugIns.Phone;

public class DialZeroCommandDefinition : DialNumberCommandDefinitionBase
{
    private static DialZeroCommandDefinition _instance;

    public static DialZeroCommandDefinition Instance => _instance ?? (_instance = new DialZeroCommandDefinition());

    public override string ID => "Phone.DialZero";

    private DialZeroCommandDefinition() : base(StringTranslator.T("Zero", "Phone"), '0')
    {
    }
}
