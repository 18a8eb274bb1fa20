/*
 * Asks the user before an unsaved recording is thrown away and reports whether the caller may go
 * on. It returns true when nothing is unsaved or the user confirmed and the recording was deleted,
 * and false when the user declined.
 */
using System.Threading.Tasks;
using SyreVan.Grids.Grid3.Framework.UI;
using SyreVan.Translation;

namespace SyreVan.Grids.Grid3.Modules.Windows.Sound.Services
{
    public static class SoundRecordingUtility
    {
        public static string LoseUnsavedRecordingMessage => "You will lose your current recording, would you like to continue?".T("Sound Browser Window");

        public static async Task<bool> DeleteUnsavedRecordingAsync(ISoundRecorder soundRecorder)
        {
            if (!soundRecorder.HasUnsavedRecording)
                return true;

            // The recording is deleted only after an explicit Yes.
            if (await MessageBoxUtility.ShowAsync(LoseUnsavedRecordingMessage, messageBoxButton: PlatformMessageBoxButton.YesNo, defaultResult: PlatformMessageBoxResult.No) == PlatformMessageBoxResult.Yes)
            {
                soundRecorder.DeleteRecording();
                return true;
            }

            return false;
        }
    }
}
