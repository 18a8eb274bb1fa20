/*
 * Defines the call-log "next" command as one shared instance; it selects the following call-log
 * entry and belongs to the PhoneLog category.
 */
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Translation;

namespace SyreVan.Grids.Storage.PlugIns.Phone;

public class NextCommandDefinition : PhoneCommandDefinitionsBase
{
    private static NextCommandDefinition _instance;

    public static NextCommandDefinition Instance => _instance ?? (_instance = new NextCommandDefinition());

    public override string ID => "Phone.Next";
    public override CommandCategory Category => CommandCategories.PhoneLog;

    public override string DisplayName => StringTranslator.T("Next", "Phone");

    public override string DisplayShortDescription => StringTranslator.T("Next call log item", "Phone");

    public override string DisplayDescription => StringTranslator.T("Select the next item in the call log.", "Phone");

    /// <summary>
    /// Auto-repeat lets a held press step down the log entry by entry, matching the
    /// "arrow_down.wmf" image.
    /// </summary>
    public override bool IsValidAutoRepeatCommand => true;
        protected sealed override IEnumerable<string> GetSymbolReferences(string language)
        {
            yield return "arrow_down.wmf";
        }

    private NextCommandDefinition() { }
    }
