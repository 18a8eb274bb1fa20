/*
 * Describes the SMS command that selects the previous message or conversation in the SMS cell,
 * with sort index 1 and an up-arrow symbol. Its category and execution type come from
 * SmsCommandDefinitionBase. Instance returns one shared definition, created on first read.
 */
using System.Collections.Generic;

using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Symbols;
using SyreVan.Translation;

namespace SyreVan.Grids.Storage.PlugIns.Sms;

public class PreviousCommandDefinition : SmsCommandDefinitionBase
{
    private static PreviousCommandDefinition _instance;

    public static PreviousCommandDefinition Instance => _instance ?? (_instance = new PreviousCommandDefinition());

    private PreviousCommandDefinition() {}

    public override string ID => "Sms.Previous";

    public override string DisplayName => StringTranslator.T("Previous", "Sms");

    public override string DisplayShortDescription => StringTranslator.T("Previous SMS.", "Sms");

    public override string DisplayDescription => StringTranslator.T("Select the previous message or conversation in the SMS cell.", "Sms");

    public override int SortIndex => 1;

    /// <summary>
    /// Allows the command to auto-repeat, as the Speak command also does.
    /// </summary>
    public override bool IsValidAutoRepeatCommand => true;

    protected sealed override IEnumerable<string> GetSymbolReferences(string language)
    {
        yield return "arrow_up.wmf";
    }
}
