/*
 * Converts web workspace settings to and from children of a "web" element: home page, address bar
 * and filter mode flags, a list of URL filters, and display and speech options. The filter list is
 * kept flat, as a count in nFilters plus one child per entry named lstURLFilter1, lstURLFilter2
 * and so on. The private helper rebuilds the list from that count. The child names are the stored
 * format and differ in style from the property names, so they must stay as written.
 */
using SyreVan.Grids.Storage.Grid2.Common.Serialization;
using System.Xml.Linq;

namespace SyreVan.Grids.Storage.Grid2.UserSettings.Serialization;

internal class WebBrowserWorkspaceSettingsSerializer : StorageSerializerBase<WebBrowserWorkspaceSettings>
{
    public override string ElementName => "web";

    protected override WebBrowserWorkspaceSettings DeserializeInternal(XElement element)
    {
        return new WebBrowserWorkspaceSettings
        {
            HomePage = element.GetElementStringValue(XmlConstants.HomePage, string.Empty),
            ShowAddressBar = element.GetElementBoolValue(XmlConstants.ShowAddressBar, true),
            FilterNone = element.GetElementBoolValue(XmlConstants.FilterNone, true),
            FilterBlacklist = element.GetElementBoolValue(XmlConstants.FilterBlacklist, false),
            FilterWhitelist = element.GetElementBoolValue(XmlConstants.FilterWhitelist, false),
            UrlFilters = DeserializeUrlFilters(element),
            UseTextFont = element.GetElementBoolValue(XmlConstants.UseFont, false),
            UseTextColor = element.GetElementBoolValue(XmlConstants.UseColorScheme, false),
            UseHighlightFocus = element.GetElementBoolValue(XmlConstants.UseHighlightFocus, true),
            SpeakLinks = element.GetElementBoolValue(XmlConstants.SpeakLinks, true),
            SpeakInput = element.GetElementBoolValue(XmlConstants.SpeakInput, true)
        };
    }

    /// <summary>
    /// Reads nFilters first, then looks only at that many numbered children, so extra lstURLFilterN
    /// children beyond the count are ignored. A count of 0, the default here, gives an empty list.
    /// Null or empty entries are skipped, which closes up the list: nFilters 3 with lstURLFilter2
    /// empty yields two items, from lstURLFilter1 and lstURLFilter3.
    /// </summary>
    private static List<string> DeserializeUrlFilters(XElement element)
    {
        var result = new List<string>();
        var count = element.GetElementIntValue(XmlConstants.NumFilters, 0);

        for (var i = 0; i < count; i++)
        {
            var name = XmlConstants.FilterPrefix + (i + 1);
            var value = element.GetElementStringValue(name, null);

            if (!string.IsNullOrEmpty(value))
            {
                result.Add(value);
            }
        }

        return result;
    }

    protected override void SerializeInternal(WebBrowserWorkspaceSettings value, XElement element)
    {
        element.ReplaceElementValue(XmlConstants.HomePage, value.HomePage);
        element.ReplaceElementValue(XmlConstants.ShowAddressBar, value.ShowAddressBar, false);
        element.ReplaceElementValue(XmlConstants.FilterNone, value.FilterNone, false);
        element.ReplaceElementValue(XmlConstants.FilterBlacklist, value.FilterBlacklist, false);
        element.ReplaceElementValue(XmlConstants.FilterWhitelist, value.FilterWhitelist, false);

        // The count is written before the entries so the reader knows how many numbered children
        // to look for. Entries are numbered from 1, so index 0 goes to lstURLFilter1.
        element.ReplaceElementValue(XmlConstants.NumFilters, value.UrlFilters.Count, false);

        for (var i = 0; i < value.UrlFilters.Count; i++)
        {
            element.ReplaceElementValue(XmlConstants.FilterPrefix + (i + 1), value.UrlFilters[i]);
        }

        element.ReplaceElementValue(XmlConstants.UseFont, value.UseTextFont, false);
        element.ReplaceElementValue(XmlConstants.UseColorScheme, value.UseTextColor, false);
        element.ReplaceElementValue(XmlConstants.UseHighlightFocus, value.UseHighlightFocus, false);
        element.ReplaceElementValue(XmlConstants.SpeakLinks, value.SpeakLinks, false);
        element.ReplaceElementValue(XmlConstants.SpeakInput, value.SpeakInput, false);
    }

    private static class XmlConstants
    {
        public const string HomePage = "txtHomePage";

        public const string ShowAddressBar = "chkShowAddressBar";

        public const string FilterNone = "optFilterNone";
        public const string FilterBlacklist = "optFilterBlacklist";
        public const string FilterWhitelist = "optFilterWhiteList";

        public const string NumFilters = "nFilters";
        public const string FilterPrefix = "lstURLFilter";

        public const string UseFont = "chkUseFont";
        public const string UseColorScheme = "chkUseColorScheme";
        public const string UseHighlightFocus = "chkUseHighlightFocus";
        public const string SpeakLinks = "chkSpeakLinks";
        public const string SpeakInput = "chkSpeakInput";
    }
}
