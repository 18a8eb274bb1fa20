/*
 * Describes the SMS command that speaks the selected SMS message, with sort index 5 and a speak
 * symbol; it is allowed to auto-repeat. Its category and execution type come from
 * SmsCommandDefinitionBase. Instance returns one shared definition, created on first read.
 */
using System.Collections.Generic;

using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Symbols;
using SyreVan.Translation;

namespace SyreVan.Grids.Storage.PlugIns.Sms;

public class SpeakCommandDefinition : SmsCommandDefinitionBase
{
    private static SpeakCommandDefinition _instance;

    public static SpeakCommandDefinition Instance => _instance ?? (_instance = new SpeakCommandDefinition());

    private SpeakCommandDefinition() {}

    public override string ID => "Sms.Speak";

    public override string DisplayName => StringTranslator.T("Speak", "Sms");

    public override string DisplayShortDescription => StringTranslator.T("Speak SMS.", "Sms");

    public override string DisplayDescription => StringTranslator.T("Speak the selected SMS message.", "Sms");

    public override bool IsValidAutoRepeatCommand => true;

    public override int SortIndex => 5;
    protected sealed override IEnumerable<string> GetSymbolReferences(string language)
    {
        yield return "speak_all.wmf";
    }
}
