/*
 * Describes the SMS command that opens the selected item in the SMS cell, with sort index 3 and a
 * next-chevron symbol. Its category and its synchronous, non-blocking execution type come from
 * SmsCommandDefinitionBase. Instance returns one shared definition, created on first read.
 */
using System.Collections.Generic;

using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Symbols;
using SyreVan.Translation;

namespace SyreVan.Grids.Storage.PlugIns.Sms;

public class OpenCommandDefinition : SmsCommandDefinitionBase
{
    private static OpenCommandDefinition _instance;

    public static OpenCommandDefinition Instance => _instance ?? (_instance = new OpenCommandDefinition());

    private OpenCommandDefinition() {}

    public override string ID => "Sms.Open";

    public override string DisplayName => StringTranslator.T("Open", "Sms");

    public override string DisplayShortDescription => StringTranslator.T("Open SMS.", "Sms");

    public override string DisplayDescription => StringTranslator.T("Open the selected item in the SMS cell.", "Sms");

    public override int SortIndex => 3;

    protected sealed override IEnumerable<string> GetSymbolReferences(string language)
    {
        yield return "chevron_next.wmf";
    }
}
