/*
 * Defines the "6" dialler key as one shared instance; its image falls back to "6.wmf" and its
 * spoken text is the translated "Six".
 */
using SyreVan.Translation;

namespace SyreVan.Grids.Storage.PlugIns.Phone;

public class DialSixCommandDefinition : DialNumberCommandDefinitionBase
{
    private static DialSixCommandDefinition _instance;

    public static DialSixCommandDefinition Instance => _instance ?? (_instance = new DialSixCommandDefinition());

    public override string ID => "Phone.DialSix";

    private DialSixCommandDefinition() : base(StringTranslator.T("Six", "Phone"), '6')
    {
    }
}
