/*
 * Stand-in for the computer's microphone (the operating system's audio capture). There is none here:
 * what it hears are the MP3 files of a folder, one recording each, in name order and then round again.
 * A recording is the file it heard, named after the time it was taken; with no folder or no files
 * recording cannot start, as with no microphone.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using SyreVan.Grids.Storage.Common;

namespace SyreVan.Grids.Grid3.Modules.Windows.Sound.Services
{
    public class SoundRecorder : ISoundRecorder
    {
        private readonly string _folder;
        private static int _next;
        private string _heard;
        private FileData _recording;

        /// <param name="folder">The folder whose MP3 files are what the microphone hears.</param>
        public SoundRecorder(string folder)
        {
            _folder = folder;
        }

        public bool HasUnsavedRecording => _recording != null;

        public Task<bool> StartRecordingAsync()
        {
            var sounds = !string.IsNullOrEmpty(_folder) && Directory.Exists(_folder)
                ? Directory.GetFiles(_folder, "*.mp3").OrderBy(f => f, StringComparer.Ordinal).ToArray()
                : Array.Empty<string>();
            _heard = sounds.Length == 0 ? null : sounds[_next++ % sounds.Length];
            return Task.FromResult(_heard != null);
        }

        public Task<FileData> StopRecordingAsync(bool isCancelled = false)
        {
            if (_heard != null && !isCancelled)
                _recording = FileData.FromBytes($"Recording {DateTime.Now:yyyyMMdd-HHmmss}.mp3", File.ReadAllBytes(_heard));
            _heard = null;
            return Task.FromResult(isCancelled ? null : _recording);
        }

        public void DeleteRecording()
        {
            _recording = null;
        }
    }
}
