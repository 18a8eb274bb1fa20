/*
 * Kinds of external files; Image, Sound and Video alias the plural members.
 */
using System.Xml.Serialization;

namespace SyreVan.Grids.Storage.PlugIns;

public enum ExternalFileType
{
    Photos,
    Videos,
    Sounds,
    Messages,
    AllFiles,
    MessageBankExternalSound,
    Image = Photos, Sound = Sounds, Video = Videos
}
