/*
 * A voice is identified by Id and tied to a device list.
 */
using System.Collections.ObjectModel;

namespace SyreVan.Grids.Storage.Grid3.UserLanguageSettings;

public interface IVoiceSettings
{
    string Id { get; }
    Collection<string> Devices { get; }
}
