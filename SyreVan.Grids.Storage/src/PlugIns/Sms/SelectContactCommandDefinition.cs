/*
 * Describes the command that sets the phone number used by the SMS cell and the SMS writing area;
 * the number is stored in one string parameter keyed "number". It derives straight from
 * CommandDefinition, so it sets the Sms category itself and runs synchronously and blocking,
 * unlike the non-blocking commands built on SmsCommandDefinitionBase. GetNumber and SetNumber read
 * and write the parameter in a ParameterDictionary.
 */
using System;
using System.Collections.Generic;
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Symbols;
using SyreVan.Translation;

namespace SyreVan.Grids.Storage.PlugIns.Sms;

public class SelectContactCommandDefinition : CommandDefinition
{
    private const string NumberParameterKey = "number";

    private static SelectContactCommandDefinition _instance;

    public static SelectContactCommandDefinition Instance => _instance ?? (_instance = new SelectContactCommandDefinition());

    private SelectContactCommandDefinition() {}

    public override string ID => "Sms.SelectContact";

    public override string DisplayName => StringTranslator.T("Set number", "Sms");

    public override string DisplayShortDescription => StringTranslator.T("Set the phone number for SMS messages.", "Sms");

    public override string DisplayDescription => StringTranslator.T
    (
        "Set the phone number for SMS messages." +
        "\n\n" +
        "The SMS cell will display messages to or from this number, and the SMS writing area can be used to send a message to this number.",
        "Sms"
    );

    public override CommandCategory Category => CommandCategories.Sms;

    /// <summary>
    /// Sort index 0, below the 1 used by Previous.
    /// </summary>
    public override int SortIndex => 0;

    public sealed override IEnumerable<ParameterDefinition> ParameterDefinitions
    {
        get
        {
            // The default is null rather than string.Empty, so callers of GetNumber must cope with
            // a null number.
            yield return new StringParameterDefinition(NumberParameterKey, null);
        }
    }

    protected sealed override IEnumerable<string> GetSymbolReferences(string language)
    {
        yield return "phone-contact.wmf";
    }

    /// <summary>
    /// Casts Value to string; a non-string value throws InvalidCastException.
    /// </summary>
    public static string GetNumber(ParameterDictionary parameters) => (String)parameters[NumberParameterKey].Value;

    public static void SetNumber(ParameterDictionary parameters, string value) => parameters[NumberParameterKey].Value = value;

    public override CommandExecutionType GetExecutionType(ParameterDictionary parameters)
    {
        return(CommandExecutionType.SynchronousSingleActivationBlocking);
    }
}
