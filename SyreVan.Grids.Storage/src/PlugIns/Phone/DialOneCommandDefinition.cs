/*
 * Defines the "1" dialler key as one shared instance; its image falls back to "1.wmf" and its
 * spoken text is the translated "One".
 */
using SyreVan.Translation;

namespace SyreVan.Grids.Storage.PlugIns.Phone;

public class DialOneCommandDefinition : DialNumberCommandDefinitionBase
{
    private static DialOneCommandDefinition _instance;

    public static DialOneCommandDefinition Instance => _instance ?? (_instance = new DialOneCommandDefinition());

    public override string ID => "Phone.DialOne";

    private DialOneCommandDefinition() : base(StringTranslator.T("One", "Phone"), '1')
    {
    }
}
