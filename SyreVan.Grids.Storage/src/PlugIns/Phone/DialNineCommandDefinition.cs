/*
 * Defines the "9" dialler key as one shared instance; its image falls back to "9.wmf" and its
 * spoken text is the translated "Nine".
 */
using SyreVan.Translation;

namespace SyreVan.Grids.Storage.PlugIns.Phone;

public class DialNineCommandDefinition : DialNumberCommandDefinitionBase
{
    private static DialNineCommandDefinition _instance;

    public static DialNineCommandDefinition Instance => _instance ?? (_instance = new DialNineCommandDefinition());

    public override string ID => "Phone.DialNine";

    private DialNineCommandDefinition() : base(StringTranslator.T("Nine", "Phone"), '9')
    {
    }
}
