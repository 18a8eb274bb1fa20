namespace SyreVan.EyeGaze.Util
{
    /// <summary>Makes a folder the current directory until disposed (a null or missing folder changes nothing).</summary>
    internal sealed class TempCurrentDirectory : IDisposable
    {
        private readonly string _previous;

        public TempCurrentDirectory(string directory)
        {
            if (!string.IsNullOrEmpty(directory) && Directory.Exists(directory))
            {
                _previous = Directory.GetCurrentDirectory();
                Directory.SetCurrentDirectory(directory);
            }
        }

        public void Dispose()
        {
            if (_previous != null)
            {
                Directory.SetCurrentDirectory(_previous);
            }
        }
    }
}
