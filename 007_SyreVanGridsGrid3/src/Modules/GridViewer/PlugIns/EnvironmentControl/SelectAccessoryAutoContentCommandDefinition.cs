namespace SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.EnvironmentControl;

using System.Collections.Generic;
using SyreVan.Translation;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.AutoContent;
using SyreVan.Grids.Storage.Grid3;
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Grids.Storage.Grid3.ComputerSettings.EnvironmentControl;

public class SelectAccessoryAutoContentCommandDefinition : AutoContentIndicatorCommandDefinition
{
    private const string AccessoryParameterKey = "receiver";

    private static SelectAccessoryAutoContentCommandDefinition _instance = null;

    public override string ID => "internal.selectreceiver";
    public static SelectAccessoryAutoContentCommandDefinition Instance => _instance ?? (_instance = new SelectAccessoryAutoContentCommandDefinition());

    private SelectAccessoryAutoContentCommandDefinition() { }

    public static AccessorySettings GetAccessory(ParameterDictionary parameters) => (AccessorySettings)parameters[AccessoryParameterKey].Value;
    public static void SetAccessory(ParameterDictionary parameters, AccessorySettings value) => parameters[AccessoryParameterKey].Value = value;

    public override string DisplayIndicatorDescription => StringTranslator.T("Change colour when selected.", "Environment Control");

    protected sealed override IEnumerable<ParameterDefinition> IndicatorParameterDefinitions
    {
        get
        {
            yield return new AccessorySettingsParameterDefinition(AccessoryParameterKey);
        }
    }

    private class AccessorySettingsParameterDefinition : ParameterDefinition<AccessorySettings>
    {
        public AccessorySettingsParameterDefinition(string key) : base(key, null) { }
    }
}
