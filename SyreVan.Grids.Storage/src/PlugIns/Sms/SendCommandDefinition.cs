/*
 * Describes the command that sends the message in the SMS writing area, with sort index 2 and a
 * send symbol. It takes its execution type from SmsCommandDefinitionBase. It replaces the base Sms
 * category with SmsWorkspace, the category SmsWorkspaceInfo also uses.
 */
using System.Collections.Generic;

using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Symbols;
using SyreVan.Translation;

namespace SyreVan.Grids.Storage.PlugIns.Sms;

public class SendCommandDefinition : SmsCommandDefinitionBase
{
    private static SendCommandDefinition _instance;

    public static SendCommandDefinition Instance => _instance ?? (_instance = new SendCommandDefinition());

    private SendCommandDefinition() {}

    public override string ID => "Sms.Send";

    public override string DisplayName => StringTranslator.T("Send", "Sms");

    public override CommandCategory Category => CommandCategories.SmsWorkspace;

    public override string DisplayShortDescription => StringTranslator.T("Send SMS.", "Sms");

    public override string DisplayDescription => StringTranslator.T("Send the SMS message in the SMS writing area.", "Sms");

    public override int SortIndex => 2;

    protected sealed override IEnumerable<string> GetSymbolReferences(string language)
    {
        yield return "send.wmf";
    }
}
