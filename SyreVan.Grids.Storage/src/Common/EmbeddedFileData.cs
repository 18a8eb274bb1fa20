namespace SyreVan.Grids.Storage.Common
{
    /// <summary>A file embedded in a grid, with a description of where it is used (for the grid set report).</summary>
    public class EmbeddedFileData
    {
        public EmbeddedFileData(FileData fileData, string description = null)
        {
            FileData = fileData;
            Description = description;
        }

        public FileData FileData { get; }

        public string Description { get; }

        /// <summary>The same file, described within the given owner, e.g. "Cell (1, 2) - Speak command".</summary>
        public static EmbeddedFileData Combine(EmbeddedFileData file, string description)
        {
            return new EmbeddedFileData(file.FileData, string.IsNullOrEmpty(file.Description) ? description : description + " - " + file.Description);
        }
    }
}
