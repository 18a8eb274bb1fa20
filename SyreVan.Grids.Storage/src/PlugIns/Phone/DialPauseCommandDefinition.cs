/*
 * Defines the pause key, which adds ',' to the dialled number and uses the image "comma.wmf"
 * rather than a fallback name.
 */
using SyreVan.Translation;

namespace SyreVan.Grids.Storage.PlugIns.Phone;

public class DialPauseCommandDefinition : DialCommandDefinitionBase
{
    private static DialPauseCommandDefinition _instance;

    public static DialPauseCommandDefinition Instance => _instance ?? (_instance = new DialPauseCommandDefinition());

    public override string ID => "Phone.DialPause";

    /// <summary>
    /// Replaces the base text, which speaks of adding the key character, with one that describes a
    /// two-second pause for extensions.
    /// </summary>
    public override string DisplayDescription => string.Format(StringTranslator.T("Add a 2-second pause to the phone number in the phone dialler, useful for dialling telephone extensions.", "Phone"), KeyCharacter);

    private DialPauseCommandDefinition() : base(StringTranslator.T("Pause", "Phone"), ',', "comma.wmf")
    {
    }
}
