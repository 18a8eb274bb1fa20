/*
 * Reads and writes a user's settings under a "user" element by delegating each of eight sections,
 * from startup through favourites, to its own serializer. Reading passes the user element to every
 * section serializer. Writing has each serializer build its section element, then swaps that
 * element into the user element with ReplaceElement.
 */
using SyreVan.Grids.Storage.Grid2.Common.Serialization;
using System.Xml.Linq;

namespace SyreVan.Grids.Storage.Grid2.UserSettings.Serialization;

internal class UserSettingsSerializer : StorageSerializerBase<UserSettings>
{
    public override string ElementName => "user";

    protected override UserSettings DeserializeInternal(XElement userElement)
    {
        return new UserSettings
        {
            Startup = new StartupSettingsSerializer().Deserialize(userElement),
            Speech = new SpeechSettingsSerializer().Deserialize(userElement),
            Dictionary = new DictionarySettingsSerializer().Deserialize(userElement),
            Workspace = new WorkspaceSettingsSerializer().Deserialize(userElement),
            PictureSearch = new PictureSearchSettingsSerializer().Deserialize(userElement),
            Appearance = new AppearanceSettingsSerializer().Deserialize(userElement),
            Input = new InputSettingsSerializer().Deserialize(userElement),
            Favourites = new FavouriteSettingsCollectionSerializer().Deserialize(userElement),
        };
    }

    /// <summary>
    /// Each section is rebuilt from its current object and replaced as a whole, in the same order
    /// the sections are read.
    /// </summary>
    protected override void SerializeInternal(UserSettings userSettings, XElement element)
    {
        element.ReplaceElement(new StartupSettingsSerializer().Serialize(userSettings.Startup));
        element.ReplaceElement(new SpeechSettingsSerializer().Serialize(userSettings.Speech));
        element.ReplaceElement(new DictionarySettingsSerializer().Serialize(userSettings.Dictionary));
        element.ReplaceElement(new WorkspaceSettingsSerializer().Serialize(userSettings.Workspace));
        element.ReplaceElement(new PictureSearchSettingsSerializer().Serialize(userSettings.PictureSearch));
        element.ReplaceElement(new AppearanceSettingsSerializer().Serialize(userSettings.Appearance));
        element.ReplaceElement(new InputSettingsSerializer().Serialize(userSettings.Input));
        element.ReplaceElement(new FavouriteSettingsCollectionSerializer().Serialize(userSettings.Favourites));
    }
}
