namespace SyreVan.Text
{
    public interface IClipboardService
    {
        /// <summary>
        /// Sets the clipboard content to the specified data.
        /// </summary>
        /// <typeparam name="T">Generic type of the object being copied</typeparam>
        /// <param name="data">The data to be copied</param>
        void SetClipboard<T>(T data);

        /// <summary>
        /// Gets the clipboard as the generic type requested.
        /// </summary>
        /// <typeparam name="T">Generic type of the object requested</typeparam>
        /// <returns>The object that is in the clipboard.</returns>
        T GetClipboard<T>();
    }
}
