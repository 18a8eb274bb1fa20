/*
 * Pairs a message-bank recording with optional file data. SoundStream asks the data for a stream
 * on each read and is null when no data was given.
 */
using System.IO;
using SyreVan.Grids.Storage.Common;
using SyreVan.Text.MessageBanking;

namespace SyreVan.Grids.Grid3.Modules.UserSettings.ViewModels.MessageBanking;

public class RecordingStreamItem
{
    private FileData _data;

    public RecordingItem Item { get; }

    public Stream SoundStream => _data?.GetStream();

    public RecordingStreamItem(RecordingItem item, FileData data = null)
    {
        Item = item;
        _data = data;
    }
}
