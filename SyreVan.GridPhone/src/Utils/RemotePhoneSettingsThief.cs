using InTheHand.Net;
using SyreVan.Xml.Serialization;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Serialization;

namespace SyreVan.GridPhone.Utils;

public static class RemotePhoneSettingsThief
{
    public static BluetoothAddress? GetSelectedRemotePhoneAddress()
    {
        try
        {
            var appData = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "JustRemotePhone");
            if (!Directory.Exists(appData)) return null;

            var files = SearchRecursive(appData, "user.config");
            if (!files.Any()) return null;

            return files
                .OrderByDescending(f => File.GetLastWriteTimeUtc(f))
                .Select(f => ExtractSelectedPhoneAddress(f))
                .FirstOrDefault(bt => bt != null);
        }
        catch (Exception ex)
        {
            Logger.Instance.Error($"Failed to get selected remote phone address - {ex}");
        }

        return null;
    }

    private static BluetoothAddress? ExtractSelectedPhoneAddress(string configFilePath)
    {
        try
        {
            using var fs = File.OpenRead(configFilePath);
            var settings = SerializationHelper.Deserialize<configuration>(fs);
            var addressSetting = settings.userSettings.JustRemotePhoneCallCenterPropertiesSettings.FirstOrDefault(s => s.name == "RemotePhoneAddress");
            var addresses = addressSetting?.value?.Split(';');
            foreach (var add in addresses ?? Enumerable.Empty<string>())
            {
                if (BluetoothAddress.TryParse(add, out var btAddress))
                    return btAddress;
            }
        }
        catch (Exception ex)
        {
            Logger.Instance.Error($"Failed to extract selected remote phone bluetooth address from {configFilePath} - {ex}");
        }

        return null;
    }

    private static IEnumerable<string> SearchRecursive(string path, string fileName)
    {
        var files = Directory.GetFiles(path).Where(f => string.Compare(Path.GetFileName(f), fileName, ignoreCase: true) == 0);
        var dirFiles = Directory.GetDirectories(path)
            .SelectMany(d => SearchRecursive(d, fileName));
        return files.Concat(dirFiles);
    }
}

[System.SerializableAttribute()]
[System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
[System.Xml.Serialization.XmlRootAttribute(Namespace = "", IsNullable = false)]
public class configuration
{

    private configurationUserSettings userSettingsField;

    public configurationUserSettings userSettings
    {
        get
        {
            return this.userSettingsField;
        }
        set
        {
            this.userSettingsField = value;
        }
    }
}

[System.SerializableAttribute()]
[System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
public class configurationUserSettings
{

    private configurationUserSettingsSetting[] justRemotePhoneCallCenterPropertiesSettingsField;

    [System.Xml.Serialization.XmlArrayAttribute("JustRemotePhone.CallCenter.Properties.Settings")]
    [System.Xml.Serialization.XmlArrayItemAttribute("setting", IsNullable = false)]
    public configurationUserSettingsSetting[] JustRemotePhoneCallCenterPropertiesSettings
    {
        get
        {
            return this.justRemotePhoneCallCenterPropertiesSettingsField;
        }
        set
        {
            this.justRemotePhoneCallCenterPropertiesSettingsField = value;
        }
    }
}

[System.SerializableAttribute()]
[System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
public class configurationUserSettingsSetting
{

    private string valueField;

    private string nameField;

    private string serializeAsField;

    public string value
    {
        get
        {
            return this.valueField;
        }
        set
        {
            this.valueField = value;
        }
    }

    [System.Xml.Serialization.XmlAttributeAttribute()]
    public string name
    {
        get
        {
            return this.nameField;
        }
        set
        {
            this.nameField = value;
        }
    }

    [System.Xml.Serialization.XmlAttributeAttribute()]
    public string serializeAs
    {
        get
        {
            return this.serializeAsField;
        }
        set
        {
            this.serializeAsField = value;
        }
    }
}
