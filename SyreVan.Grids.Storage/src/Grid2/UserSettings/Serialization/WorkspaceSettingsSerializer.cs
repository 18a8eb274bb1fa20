/*
 * Handles the "workspace" element as a container for two sections, general and web browser. Each
 * section is read from this element by its own serializer, and written back by building the
 * section element and swapping it in with ReplaceElement.
 */
using SyreVan.Grids.Storage.Grid2.Common.Serialization;
using System.Xml.Linq;

namespace SyreVan.Grids.Storage.Grid2.UserSettings.Serialization;

internal class WorkspaceSettingsSerializer : StorageSerializerBase<WorkspaceSettings>
{
    public override string ElementName => "workspace";

    protected override WorkspaceSettings DeserializeInternal(XElement element)
    {
        return new WorkspaceSettings
        {
            General = new GeneralWorkspaceSettingsSerializer().Deserialize(element),
            WebBrowser = new WebBrowserWorkspaceSettingsSerializer().Deserialize(element)
        };
    }

    protected override void SerializeInternal(WorkspaceSettings value, XElement element)
    {
        element.ReplaceElement(new GeneralWorkspaceSettingsSerializer().Serialize(value.General));
        element.ReplaceElement(new WebBrowserWorkspaceSettingsSerializer().Serialize(value.WebBrowser));
    }
}
