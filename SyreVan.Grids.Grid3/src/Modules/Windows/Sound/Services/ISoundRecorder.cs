/*
 * Recording contract: StartRecordingAsync yields a bool, StopRecordingAsync yields FileData with
 * isCancelled defaulting to false, and there is also a delete method and an unsaved-recording
 * flag.
 */
using SyreVan.Grids.Storage.Common;
using System.Threading.Tasks;

namespace SyreVan.Grids.Grid3.Modules.Windows.Sound.Services
{
    public interface ISoundRecorder
    {
        bool HasUnsavedRecording { get; }
        Task<bool> StartRecordingAsync();
        Task<FileData> StopRecordingAsync(bool isCancelled = false);
        void DeleteRecording();
    }
}
