/*
 * Defines the phone "answer" command as one shared instance holding its ID, translated captions,
 * sort position and symbol image.
 */
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Translation;

namespace SyreVan.Grids.Storage.PlugIns.Phone;

public class AcceptCallCommandDefinition : PhoneCommandDefinitionsBase
{
    private static AcceptCallCommandDefinition _instance;

    /// <summary>
    /// Built on first read and returned from the field on every later read; the private constructor
    /// leaves this as the only way to get an instance.
    /// </summary>
    public static AcceptCallCommandDefinition Instance => _instance ?? (_instance = new AcceptCallCommandDefinition());

    public override string ID => "Phone.AcceptCall";
    public override string DisplayName => StringTranslator.T("Answer", "Phone");
    public override string DisplayShortDescription => StringTranslator.T("Answer incoming call", "Phone");
    public override string DisplayDescription => StringTranslator.T("Answer an incoming call.  If the phone is not ringing, this will have no effect.", "Phone");
    public override int SortIndex => 2;

    private AcceptCallCommandDefinition() { }

    protected sealed override IEnumerable<string> GetSymbolReferences(string language)
    {
            yield return "phone_ring.wmf";
        }
    }
