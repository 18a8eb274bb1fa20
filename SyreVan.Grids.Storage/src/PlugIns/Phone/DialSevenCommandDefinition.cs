/*
 * Defines the "7" dialler key as one shared instance; its image falls back to "7.wmf" and its
 * spoken text is the translated "Seven".
 */
using SyreVan.Translation;

namespace SyreVan.Grids.Storage.PlugIns.Phone;

public class DialSevenCommandDefinition : DialNumberCommandDefinitionBase
{
    private static DialSevenCommandDefinition _instance;

    public static DialSevenCommandDefinition Instance => _instance ?? (_instance = new DialSevenCommandDefinition());

    public override string ID => "Phone.DialSeven";

    private DialSevenCommandDefinition() : base(StringTranslator.T("Seven", "Phone"), '7')
    {
    }
}
