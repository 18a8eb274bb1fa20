/*
 * Defines the call-log "delete" command as one shared instance with its ID, category, translated
 * texts and symbol.
 */
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Translation;

namespace SyreVan.Grids.Storage.PlugIns.Phone;
public class DeleteCommandDefinition : PhoneCommandDefinitionsBase
{
    private static DeleteCommandDefinition _instance;

    public static DeleteCommandDefinition Instance => _instance ?? (_instance = new DeleteCommandDefinition());

    public override string ID => "Phone.Delete";

    /// <summary>
    /// Placed in the PhoneLog category rather than Phone, next to call-log navigation such as
    /// Phone.Next.
    /// </summary>
    public override CommandCategory Category => CommandCategories.PhoneLog;

    /// <summary>
    /// These texts are looked up under the "Sms" context, unlike the "Phone" context of the other
    /// phone commands.
    /// </summary>
    public override string DisplayName => StringTranslator.T("Delete", "Sms");

    public override string DisplayShortDescription => StringTranslator.T("Delete call.", "Sms");

    public override string DisplayDescription => StringTranslator.T("Delete the selected call log entry.", "Sms");

    private DeleteCommandDefinition() { }

    protected sealed override IEnumerable<string> GetSymbolReferences(string language)
    {
            yield return "cross.wmf";
        }
    }
